/*
 * Moves the player along a fixed chain of story scenes, their mini-game scenes and a journal
 * scene, tracking the current and previous scene names. Each load stops all sounds and shows a
 * loading overlay. On the async path it then passes through a dedicated loading scene and unloads
 * unused assets before loading the target. OnLevelWasLoaded updates the current and previous names
 * but skips the intermediate loading scene, so Journal can go back to the scene it was opened
 * from. It also keeps the sound on/off preference and pushes it to the sound and music managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    #region [ Private Fields ]
    /// <summary>
    /// Story scenes and games pair up by their leading number: game "03_Game_MAC" belongs to scene
    /// "03_Scene_Gate".
    /// </summary>
    private static string[] SCENE_NAMES = { "00_Home", "01_Scene_Departure", "02_Scene_Security", "03_Scene_Gate", "04_Scene_OnBoard", "05_Scene_Cockpit", "06_Scene_Destination" };
    private static string[] GAME_NAMES = { "01_Game_PYB", "02_Game_SEC", "03_Game_MAC", "04_Game_SRU", "05_Game_CBP", "06_Game_BLK" };
    private static string LOADING_SCENE = "00_Loading";
    private static string PREF_SOUND_ENABLED = "pref.sound.enabled";
    private static string JOURNAL = "07_Journal";

    private string levelCurrent;
    private string levelPrevious;
    private AsyncOperation async;
    private Loading loading;
    private bool loadAsync = true;
    private string loadingPath = "Prefabs/Loading";
    #endregion

    #region [ Getters & Setters ]

    /// <summary>
    /// True in any game scene, and in every other scene except home and departure, which have
    /// nothing before them.
    /// </summary>
    public bool hasPreviousScene { get { return isGameScene || (levelCurrent != SCENE_NAMES[0] && levelCurrent != SCENE_NAMES[1]); } }
    public bool hasNextScene { get { return !isGameScene && levelCurrent != JOURNAL && levelCurrent != SCENE_NAMES[SCENE_NAMES.Length - 1]; } }
    /// <summary>
    /// Any scene whose name contains "game", in any letter case, counts as a game scene.
    /// </summary>
    public bool isGameScene { get { return levelCurrent.ToLower().Contains("game"); } }
    public bool isHome { get { return levelCurrent == SCENE_NAMES[0]; } }
    public bool isShowingAchievement { get; set; }
    public bool isShowingDialog { get; set; }
    public bool soundEnabled { get; private set; }

    public List<Achievement> openAchiements { get; set; }
    #endregion

    #region [ Unity Methods ]

    public override void Awake()
    {
        base.Awake();

        levelCurrent = Application.loadedLevelName;
        levelPrevious = levelCurrent;
        openAchiements = AchievementHelper.GetOpen();
        // A missing preference reads as 1, so sound is on by default.
        this.soundEnabled = PlayerPrefs.GetInt(PREF_SOUND_ENABLED, 1) == 1;
    }

    private void OnLevelWasLoaded(int level)
    {
        // The intermediate loading scene is not recorded, so levelPrevious stays the scene the
        // player left.
        if (Application.loadedLevelName != LOADING_SCENE)
        {
            levelPrevious = levelCurrent;
            levelCurrent = Application.loadedLevelName;

            // On the synchronous path this hides the overlay; the async coroutine hides it itself.
            if (!loadAsync)
            {
                OnLoadingDone();
            }
        }
    }

    #endregion

    #region [ Load Levels ]
    public void Home()
    {
        if (levelCurrent != SCENE_NAMES[0])
        {
            LoadScene(SCENE_NAMES[0]);
        }
    }

    public void Journal()
    {
        if (levelCurrent != JOURNAL)
        {
            LoadScene(JOURNAL);
        }
    }

    public void LoadScene(int sceneNumber)
    {
        if (levelCurrent != SCENE_NAMES[sceneNumber])
        {
            LoadScene(SCENE_NAMES[sceneNumber]);
        }
    }

    public void PreviousScene()
    {
        if (hasPreviousScene)
        {
            if (isGameScene)
            {
                QuitGameScene();
            }
            else if (levelCurrent == JOURNAL) // IS IN JOURNAL SCENE
            {
                LoadScene(levelPrevious);
            }
            else
            {
                // Steps back by position in SCENE_NAMES: from "03_Scene_Gate" at index 3 this
                // loads "02_Scene_Security".
                LoadScene(SCENE_NAMES[SCENE_NAMES.ToList().IndexOf(levelCurrent) - 1]);
            }
        }
    }

    public void NextScene()
    {
        if (hasNextScene) LoadScene(SCENE_NAMES[SCENE_NAMES.ToList().IndexOf(levelCurrent) + 1]);
    }

    public void QuitGameScene()
    {
        if (isGameScene)
        {
            // The numeric prefix finds the story scene: "03_Game_MAC" splits to "03", parses to 3
            // and matches the first name containing "3_", which is "03_Scene_Gate".
            var number = int.Parse(levelCurrent.Split('_')[0]);
            var scene = SCENE_NAMES.Where(s => s.Contains(number + "_")).FirstOrDefault();

            LoadScene(scene);
        }
    }

    public void StarGameScene()
    {
        if (!isGameScene)
        {
            var number = int.Parse(levelCurrent.Split('_')[0]);
            var scene = GAME_NAMES.Where(g => g.Contains(number + "_")).FirstOrDefault();

            LoadScene(scene);
        }
    }
    #endregion

    #region [ Load Async ]

    private void LoadScene(string sceneName)
    {
        StopAllSounds();

        // The overlay prefab is created on first use, parented under this object and reused for
        // later loads.
        if (loading == null)
        {
            var obj = Resources.Load<GameObject>(loadingPath);
            var clone = Instantiate(obj) as GameObject;
            clone.transform.parent = transform;

            loading = clone.GetComponent<Loading>();
        }

        if (loadAsync)
        {
            StartCoroutine(LoadAsyncCoroutine(sceneName));
        }
        else
        {
            loading.SetVisible(true);
            Application.LoadLevel(sceneName);
        }
    }

    private IEnumerator LoadAsyncCoroutine(string sceneName)
    {
        loading.SetVisible(true);

        yield return new WaitForSeconds(0.2f);

        // Loading the loading scene first replaces the old scene, so UnloadUnusedAssets can free
        // its assets before the target loads.
        async = Application.LoadLevelAsync(LOADING_SCENE);
        while (!async.isDone)
        {
            yield return 0;
        }

        async = Resources.UnloadUnusedAssets();
        while (!async.isDone)
        {
            yield return 0;
        }

        async = Application.LoadLevelAsync(sceneName);
        async.allowSceneActivation = true;
        while (!async.isDone)
        {
            yield return 0;
        }

        OnLoadingDone();
        yield return new WaitForSeconds(0.3f);
    }

    private void OnLoadingDone()
    {
        if (loading != null)
        {
            loading.SetVisible(false);
        }
    }
    #endregion

    #region [ Sound ]

    /// <summary>
    /// Saves the choice as 1 or 0 under the key read in Awake and applies it to both the sound and
    /// the music manager.
    /// </summary>
    public void SetSoundEnabled(bool enabled)
    {
        this.soundEnabled = enabled;
        PlayerPrefs.SetInt(PREF_SOUND_ENABLED, enabled ? 1 : 0);

        SoundManager.instance.SetSoundEnabled(enabled);
        MusicManager.instance.SetSoundEnabled(enabled);
    }

    public void StopAllSounds()
    {
        SoundManager.instance.StopAll();
        MusicManager.instance.StopAll();
    }
    #endregion
}
