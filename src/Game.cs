/*
 * Shared base for the mini-games: it loads the saved level for the game type, prepares achievement
 * state and runs a level cycle of LoadLevel, OnStart, then OnLevelComplete or OnLevelFailed, which
 * subclasses extend by override. isRunning is cleared while loading and after a result, and set
 * again by OnStart and OnResume. A result plays a sound and opens a two-button dialog whose play
 * button reloads currentLevel and whose cancel button returns to the previous scene. The level is
 * saved to PlayerPrefs, and an optional life counter fails the level when lives run out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public abstract class Game : MonoBehaviour {
	
#region Fields
	
	/// <summary>
	/// Which of this game type's achievements are earned; OnAchieve sets entries to true.
	/// </summary>
	protected Dictionary<Achievement, bool> achievementMap { get; private set; }
	/// <summary>
	/// Counters for subclasses, one per key of achievementMap, each starting at 0.
	/// </summary>
	protected Dictionary<Achievement, int> achievementLocalValues { get; private set; }

	private LifeCounter lifeCounter;

	private const string PLAYER_PREFS_CURRENT_LEVEL_SUFFIX = ".current.level";
	
	public const string SOUND_WIN = "GameWin";
	public const string SOUND_LOSE = "GameLose";
	public const string SOUND_NEGATIVE = "GamePositive";
	public const string SOUND_POSITIVE = "GameNegative";
	
	public const float INACTIVITY_SECONDS = 10f;

	public const int LEVEL_MAX = 5;

#endregion
	
	public abstract GameType GetGameType ();

	public bool isRunning
	{
		get; private set;
	}

	protected GameType gameType
	{
		get; private set;
	}

	protected int currentLevel
	{
		get; private set;
	}
	
	protected int numberOfLives
	{
		get; private set;
	}

	public virtual void Start()
	{
		Singleton<DialogManager>.instance.Init();
		
		gameType = GetGameType();
		// The key is the lowercased game type plus .current.level; a missing key starts at level
		// 0.
		currentLevel = PlayerPrefs.GetInt(gameType.ToString().ToLower() + PLAYER_PREFS_CURRENT_LEVEL_SUFFIX, 0);

		achievementMap = AchievementHelper.GetMap(gameType);
		achievementLocalValues = new Dictionary<Achievement, int>();
		// Filled before LoadLevel, because subclass OnStart overrides such as CBP_Game's write to
		// these counters.
		achievementMap.Keys.ToList().ForEach(k => achievementLocalValues.Add(k, 0));

		Singleton<InputManager>.instance.OnInactivityEvent += OnInactivity;

		LoadLevel(currentLevel);
	}
	
	public virtual void OnDestroy()
	{
		if(Singleton<InputManager>.instance != null)
		{
			Singleton<InputManager>.instance.OnInactivityEvent -= OnInactivity;
		}
		
		if(Singleton<InputManager>.instance != null)
		{
			// Leaving the game turns input back on in the shared InputManager.
			Singleton<InputManager>.instance.isInputEnabled = true;
		}
	}

	public virtual void LoadLevel(int level)
	{
		// isRunning is false while loading; OnStart sets it back.
		isRunning = false;
		
		OnStart();
	}

	public virtual void OnStart()
	{
		isRunning = true;
	}
	
	public virtual void OnResume()
	{
		isRunning = true;
	}
	
	public virtual void OnPause()
	{
		isRunning = false;
	}
	
	public virtual void OnInactivity(float seconds)
	{			
	}	
	
	public virtual void OnLevelComplete()
	{
		Singleton<SoundManager>.instance.Play(SOUND_WIN);
		
		isRunning = false;
		
		// Advanced before the dialog opens, so the play button's LoadLevel starts the next level.
		currentLevel++;
		
		// After the last of LEVEL_MAX levels, index 4, the game wraps to level 0 and shows the
		// final dialog instead.
		if(currentLevel < LEVEL_MAX)
		{
			// The dialog name joins the game type's number plus one with the result, e.g. type
			// value 0 gives Game_01_success.
			Singleton<DialogManager>.instance.CreateDualDialog(
				Singleton<LanguageManager>.instance.GetString("dia_game_success_title"), 
				Singleton<LanguageManager>.instance.GetString("dia_game_success_message"), 
				Singleton<LanguageManager>.instance.GetString("dia_button_play"), 
				Singleton<LanguageManager>.instance.GetString("dia_button_cancel"),
				"Game_0" + ((int)gameType+1) + "_success",
				OnResultDialogPositiveButtonClickEvent, 
				OnResultDialogNegativeButtonClickEvent);
		}
		else
		{
			currentLevel = 0;
			Singleton<DialogManager>.instance.CreateDualDialog(
				Singleton<LanguageManager>.instance.GetString("dia_game_0"+ ((int)gameType+1) +"_final_title"), 
				Singleton<LanguageManager>.instance.GetString("dia_game_final_message"), 
				Singleton<LanguageManager>.instance.GetString("dia_button_play"), 
				Singleton<LanguageManager>.instance.GetString("dia_button_cancel"),
				"Game_0" + ((int)gameType+1) + "_success",
				OnResultDialogPositiveButtonClickEvent, 
				OnResultDialogNegativeButtonClickEvent);
		}
		
		// Saved after the wrap, so finishing the last level stores 0.
		PlayerPrefs.SetInt(gameType.ToString().ToLower() + PLAYER_PREFS_CURRENT_LEVEL_SUFFIX, currentLevel);
	}
	
	public virtual void OnLevelFailed()
	{	
		Singleton<SoundManager>.instance.Play(SOUND_LOSE);
		
		isRunning = false;
		
		// The level is not advanced, so the play button retries the same level.
		Singleton<DialogManager>.instance.CreateDualDialog(
			Singleton<LanguageManager>.instance.GetString("dia_game_fail_title"), 
			Singleton<LanguageManager>.instance.GetString("dia_game_fail_message"), 
			Singleton<LanguageManager>.instance.GetString("dia_button_play"), 
			Singleton<LanguageManager>.instance.GetString("dia_button_cancel"),
			"Game_0" + ((int)gameType+1) + "_fail",
			OnResultDialogPositiveButtonClickEvent, 
			OnResultDialogNegativeButtonClickEvent);
	}
	
	public void PlaySound(string soundName)
	{
		Singleton<SoundManager>.instance.Play(soundName);
	}

	/// <summary>
	/// Replaces any existing counter object, so calling this again starts the lives over.
	/// </summary>
	protected void CreateLifeCounter(int lifeCount)
	{
		numberOfLives = lifeCount;
		if(lifeCounter != null)
		{
			Destroy(lifeCounter.gameObject);
		}
		
		lifeCounter = GameHelper.CreateLifeCounter(lifeCount, transform);
	}
	
	protected void OnLoseLife()
	{
		// With no lives left or no counter this only logs, so the failure at zero lives fires just
		// once.
		if(numberOfLives == 0 || lifeCounter == null)
		{
			Debug.LogWarning("Life counter does not exist. Have you missed to create it?");
			return;
		}
		
		numberOfLives--;
		
		lifeCounter.SetLife(numberOfLives);
		
		// Losing the last life fails the level; e.g. with 3 lives, the third call fails it.
		if(numberOfLives == 0)
		{
			OnLevelFailed();
		}
	}

	protected ActionIndicator CreateActionIndicator(int index, Vector3 position, Vector3 direction, int loopCount = 3, ActionIndicator.OnClickListener onClickListener = null)
	{
		return GameHelper.CreateActionIndicator(index, position, direction, loopCount, onClickListener, transform);
	}

	/// <summary>
	/// Subclasses check the map before awarding, so a marked achievement is not awarded again in
	/// this game.
	/// </summary>
	protected void OnAchieve(Achievement achievement)
	{
		achievementMap[achievement] = true;
		GameHelper.CreateAchievement(achievement);
	}
	
	private void OnResultDialogPositiveButtonClickEvent(DialogButton button)
	{
		// currentLevel was advanced, wrapped or kept by the result handler, so this starts the
		// next level, the first one, or a retry.
		LoadLevel(currentLevel);
	}
	
	private void OnResultDialogNegativeButtonClickEvent(DialogButton button)
	{
		Singleton<GameManager>.instance.PreviousScene();
	}
}
