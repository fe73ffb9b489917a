/*
 * Runs a conveyor-belt matching level in which the player drags items off a moving belt onto a
 * target, and a drop matches only if the item is in the front person's items list. LoadLevel
 * builds fresh queue and belt lists, applies the level table, restarts the SEC_Spawn timer that
 * calls TriggerSpawn every spawnTime seconds, and fills a queue of up to four persons.
 * OnTargetDrop, called by SEC_Item, either sends the front person out and advances the queue
 * through fillLine, or costs a life. itemBelt holds the names of items now on the belt so
 * SpawnObject never places one twice, and Reset tears everything down when the level ends either
 * way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SEC_Game : Game
{
    /// <summary>
    /// Number of matches needed to finish the level; OnTargetDrop completes the level when
    /// personsDone reaches it.
    /// </summary>
    private int personCount;
    /// <summary>
    /// Chance, once a non-fun item has been chosen, that SpawnObject takes it from the active
    /// person's own items rather than from otherItems.
    /// </summary>
    private float ownedUtils;
    /// <summary>
    /// Chance that SpawnObject draws from funItems; SetParams shows the combined odds.
    /// </summary>
    private float funUtils;

    public AF2DCharacter Monitor;
    public AF2DCharacter GateLight;
    public AF2DCharacter RollerBand;

    private float rnd;

    /// <summary>
    /// Largest number of persons standing in line at once; fill tops the queue up to this count.
    /// </summary>
    public const int MAX_VISIBLE_PERSON = 4;
    public SEC_Person activePerson { get; private set; }
    public List<SEC_Person> person;

    /// <summary>
    /// Persons now in line, in slot order; index 0 is the person being served and becomes
    /// activePerson.
    /// </summary>
    private List<SEC_Person> queue;
    /// <summary>
    /// Matches made this level; fill also uses it to decide whether enough persons remain to refill
    /// a slot.
    /// </summary>
    private int personsDone;
    /// <summary>
    /// Names of the items on the belt, not references, so duplicate checks and removal go by name
    /// equality.
    /// </summary>
    private List<string> itemBelt;
    public List<SEC_Item> funItems, otherItems;
    /// <summary>
    /// Copied into each item's speed, which SEC_Item.Moving uses as the seconds an item takes to
    /// cross the belt, so a smaller value means faster items.
    /// </summary>
    private float itemSpeed;
    private float spawnTime;

    private const float SPEED = 75;
    private int position;

    /// <summary>
    /// One flag per level, true when that level has been finished without a wrong drop in some run;
    /// OnLevelComplete checks them all together for SEC_ALL_PERFECT.
    /// </summary>
    private bool[] achievLevelPerfect = new bool[LEVEL_MAX];
    private const string PREF_ACHIEVEMENT_ALL_PERFECT_PREFIX = "pref.achievement.SEC.all.perfect.";

    public override GameType GetGameType()
    {
        return GameType.SEC;
    }

    public override void Start()
    {
        for (int i = 0; i < achievLevelPerfect.Length; ++i)
        {
            // Loads which levels were already finished perfectly in earlier sessions, so
            // SEC_ALL_PERFECT can span several sessions; read before base.Start() starts the level.
            achievLevelPerfect[i] = PlayerPrefs.GetInt(PREF_ACHIEVEMENT_ALL_PERFECT_PREFIX + i, 0) == 1;
        }
        base.Start();
        // Restarts the belt loop sound whenever sound is switched back on; OnDestroy removes the
        // handler again.
        Singleton<SoundManager>.instance.OnSoundEnabled += OnSoundEnabled;
    }

    public override void OnDestroy()
    {
        // Skips the unsubscribe when no SoundManager instance exists.
        if (Singleton<SoundManager>.instance != null)
        {
            Singleton<SoundManager>.instance.OnSoundEnabled -= OnSoundEnabled;
        }
        base.OnDestroy();
    }

    public override void LoadLevel(int level)
    {
        RollerBand.animator.SetTrigger("start");
        // CreateScene and SetParams come first, because the spawner takes spawnTime from SetParams
        // and spawning needs the new belt list.
        CreateScene();
        SetParams(level);
        SEC_Spawn spawn = FindObjectOfType<SEC_Spawn>();
        // The spawner keeps its own copy of the interval, so a later change to spawnTime reaches
        // it only at the next LoadLevel.
        spawn.spawnTime = this.spawnTime;
        personsDone = 0;

        CreateLifeCounter(3);
        // Must run before SpawnObject, which reads activePerson.items; fill runs synchronously up
        // to its first yield, so the front person is normally set by then.
        FillQueue();
        base.LoadLevel(level);
        // Calls Start by hand to restart the spawner after Reset stopped it, resetting its timer
        // and setting keepSpawning again.
        FindObjectOfType<SEC_Spawn>().Start();
        // Puts the first item on the belt at once instead of after one interval.
        SpawnObject();
    }

    public override void OnStart()
    {
        base.OnStart();
        // Each level starts out perfect; a wrong drop in OnTargetDrop clears it unless an earlier
        // run stored the level perfect.
        achievLevelPerfect[currentLevel] = true;
        // Seeds the running count from the stored value so SEC_100_ITEMS_MATCHED accumulates
        // across sessions.
        achievementLocalValues[Achievement.SEC_100_ITEMS_MATCHED] = AchievementHelper.GetAchievementValue(Achievement.SEC_100_ITEMS_MATCHED);
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public override void OnPause()
    {
        // pause game
        base.OnPause();
    }

    public override void OnInactivity(float seconds)
    {
        // user inactivity for number of seconds
        base.OnInactivity(seconds);
    }


    public override void OnLevelComplete()
    {
        // Reset runs first so coroutines, the spawner, items and persons all stop before the base
        // completion logic.
        Reset();
        // Level 4 is the last entry in SetParams, so finishing it unlocks SEC_ALL_LEVEL.
        if (!achievementMap[Achievement.SEC_ALL_LEVEL] && currentLevel == 4)
        {
            OnAchieve(Achievement.SEC_ALL_LEVEL);
        }
        if (!achievementMap[Achievement.SEC_ALL_PERFECT])
        {
            if (achievLevelPerfect[currentLevel])
            {
                // Persists this level's perfect flag so Start can restore it in later sessions.
                PlayerPrefs.SetInt(PREF_ACHIEVEMENT_ALL_PERFECT_PREFIX + currentLevel, 1);
            }
            // The combined check runs only on finishing level 4 and needs every flag set, each
            // from this run or from a stored one.
            if (currentLevel == 4)
            {
                bool alldone = true;
                foreach (bool val in achievLevelPerfect)
                {
                    if (!val)
                    {
                        alldone = false;
                        break;
                    }
                }
                if (alldone)
                {
                    OnAchieve(Achievement.SEC_ALL_PERFECT);
                }
            }
        }
        base.OnLevelComplete();
    }

    public override void OnLevelFailed()
    {
        Reset();
        base.OnLevelFailed();

    }

    private void OnSoundEnabled(bool enabled)
    {
        if (enabled)
        {
            Singleton<SoundManager>.instance.Play("RollingBand");
        }
    }

    /// <summary>
    /// For a match, the item leaves play, the front person walks out, the achievement counters
    /// move, and then either the level completes or the queue advances; for a mismatch, the item
    /// snaps back and a life is lost.
    /// </summary>
    public void OnTargetDrop(SEC_Item item)
    {
        if (activePerson.items.Contains(item))
        {
            PlaySound(SOUND_POSITIVE);
            // Each match serves one person, so personsDone counts both; at level 0, five matches
            // finish the level.
            personsDone++;
            // kill parks the item at the vanishpoint; the lines after move it again, to
            // Animatedspawn, which is where it ends up.
            item.kill();
            item.StopAllCoroutines();

            if (item.parent != null)
            {
                item.parent.position = GameObject.Find("Animatedspawn").transform.position;
            }
            else
            {
                item.transform.position = GameObject.Find("Animatedspawn").transform.position;
            }
            DeleteFromBelt(item.name);
            // Slot 6 sends the person out to the right; SEC_Person clears isInLine once they
            // arrive, so fill can reuse them.
            activePerson.setPosition(6);
            activePerson.startMove();

            if (!achievementMap[Achievement.SEC_10_IN_ONE_GO])
            {
                // Counts consecutive matches; a wrong drop sets it back to 0, and the achievement
                // fires exactly at the tenth in a row.
                achievementLocalValues[Achievement.SEC_10_IN_ONE_GO]++;
                if (achievementLocalValues[Achievement.SEC_10_IN_ONE_GO] == 10)
                {
                    OnAchieve(Achievement.SEC_10_IN_ONE_GO);
                }
            }
            if (!achievementMap[Achievement.SEC_100_ITEMS_MATCHED])
            {
                achievementLocalValues[Achievement.SEC_100_ITEMS_MATCHED]++;
                // Saved after every match so the count survives the session; OnStart reads it
                // back.
                AchievementHelper.SetAchievementValue(Achievement.SEC_100_ITEMS_MATCHED, achievementLocalValues[Achievement.SEC_100_ITEMS_MATCHED]);
                if (achievementLocalValues[Achievement.SEC_100_ITEMS_MATCHED] >= 100)
                {
                    OnAchieve(Achievement.SEC_100_ITEMS_MATCHED);
                }
            }

            if (personsDone == personCount)
            {
                OnLevelComplete();
            }
            else
            {
                Monitor.GetComponent<Animator>().SetTrigger("right");
                GateLight.GetComponent<Animator>().SetTrigger("right");
                activePerson.GetComponent<Animator>().SetTrigger("right");
            }

            // Also runs on the final match; fillLine drops the served person from the front and
            // moves the rest up.
            StartCoroutine(fillLine());
        }
        else
        {
            PlaySound(SOUND_NEGATIVE);
            if (!achievementMap[Achievement.SEC_10_IN_ONE_GO])
            {
                achievementLocalValues[Achievement.SEC_10_IN_ONE_GO] = 0;
            }
            // One wrong drop loses this run's perfect flag; the stored flag of an earlier perfect run
            // still counts.
            achievLevelPerfect[currentLevel] = PlayerPrefs.GetInt(PREF_ACHIEVEMENT_ALL_PERFECT_PREFIX + currentLevel, 0) == 1;
            Monitor.GetComponent<Animator>().SetTrigger("wrong");
            GateLight.GetComponent<Animator>().SetTrigger("wrong");
            activePerson.GetComponent<Animator>().SetTrigger("wrong");
            // SnapBack returns the item to posOrigin, its current point on the belt, not to the
            // spawn.
            item.SnapBack();
            OnLoseLife();
        }
    }

    /// <summary>
    /// Called here on a match and by SEC_Item when an item reaches the vanishpoint; removes the
    /// first entry with that name.
    /// </summary>
    public void DeleteFromBelt(string item)
    {
        itemBelt.Remove(item);
    }

    /// <summary>
    /// Entry point for SEC_Spawn's timer.
    /// </summary>
    public void TriggerSpawn()
    {
        SpawnObject();
    }

    private void Reset()
    {
        // Stops this component's fill, fillLine and PlayWalking coroutines so no refill runs after
        // the level ends.
        StopAllCoroutines();
        if (queue != null)
        {
            queue.Clear();
        }
        // Removes the lives display; LoadLevel calls CreateLifeCounter(3) again for the next
        // level.
        Destroy(GameObject.Find("LifeCounter"));
        GameObject spawn = GameObject.Find("spawn");
        Singleton<SoundManager>.instance.Stop("RollingBand");
        RollerBand.GetComponent<Animator>().SetTrigger("stop");
        // Pending right and wrong triggers are cleared so they cannot fire after the kill trigger.
        Monitor.GetComponent<Animator>().ResetTrigger("wrong");
        Monitor.GetComponent<Animator>().ResetTrigger("right");
        Monitor.GetComponent<Animator>().SetTrigger("kill");
        GateLight.GetComponent<Animator>().ResetTrigger("wrong");
        GateLight.GetComponent<Animator>().ResetTrigger("right");
        GateLight.GetComponent<Animator>().SetTrigger("kill");


        if (spawn != null)
        {
            // The spawner is found through the scene object named "spawn"; its kill only clears
            // keepSpawning, so its loop ends on its next pass.
            SEC_Spawn mySpawn = spawn.GetComponent("SEC_Spawn") as SEC_Spawn;
            if (mySpawn != null)
            {
                mySpawn.kill();
            }
        }

        // Parks every item and person and frees persons for the next level's queue.
        otherItems.ForEach(deactivate);
        funItems.ForEach(deactivate);
        person.ForEach(deactivate);
    }

    void deactivate(SEC_Item item)
    {
        item.kill();
    }

    void deactivate(SEC_Person person)
    {
        person.kill();
    }

    private void SetParams(int level)
    {
        // Levels outside 0–4 keep the previous values. Worked odds for level 4: funUtils 0.33
        // gives a fun item 33% of the time; otherwise ownedUtils 0.35 picks the person's own item,
        // so about 0.67 × 0.35 ≈ 23.5% owned and ≈ 43.5% from otherItems.
        switch (level)
        {
            case 0:
                personCount = 5;
                ownedUtils = 0.5f;
                funUtils = 0.1f;
                itemSpeed = 13.0f;
                spawnTime = 2.5f;
                break;
            case 1:
                personCount = 8;
                ownedUtils = 0.5f;
                funUtils = 0.1f;
                itemSpeed = 13.0f;
                spawnTime = 2.5f;
                break;
            case 2:
                personCount = 10;
                ownedUtils = 0.5f;
                funUtils = 0.25f;
                itemSpeed = 12.0f;
                spawnTime = 2.0f;
                break;
            case 3:
                personCount = 12;
                ownedUtils = 0.35f;
                funUtils = 0.25f;
                itemSpeed = 12.0f;
                spawnTime = 2.0f;

                break;
            case 4:
                personCount = 20;
                ownedUtils = 0.35f;
                funUtils = 0.33f;
                itemSpeed = 11.0f;
                spawnTime = 1.5f;

                break;
        }
        // Speeds go to every item now; an item reads speed only when Moving starts, so the value
        // applies from its next Init.
        otherItems.ForEach(SetItemSpeed);
        funItems.ForEach(SetItemSpeed);
    }

    void SetItemSpeed(SEC_Item item)
    {
        item.speed = itemSpeed;
    }

    private void FillQueue()
    {
        StartCoroutine(fill());
    }

    /// <summary>
    /// Example at level 0 (personCount 5): at the start, 0 + 4 ≤ 5 fills four slots; after the
    /// first match, 1 + 4 ≤ 5 adds one more; after the second, 2 + 4 &gt; 5, so the queue shrinks
    /// to three, two and one, and the fifth match completes the level.
    /// </summary>
    private IEnumerator fill()
    {
        int i = 0;
        if (personsDone + MAX_VISIBLE_PERSON <= personCount)
        {
            if (queue.Count < MAX_VISIBLE_PERSON)
            {
                StartCoroutine(PlayWalking());
                while (queue.Count < MAX_VISIBLE_PERSON)
                {
                    // Draws from the whole pool and skips anyone already in line; a new person
                    // gets the slot index equal to the queue's current length.
                    SEC_Person traveller = person[Random.Range(0, person.Count)];
                    if (!traveller.isInLine)
                    {
                        traveller.init(queue.Count);
                        queue.Add(traveller);
                        i = 0;
                    }
                    // i counts draws since the last person was added; after ten misses the
                    // coroutine waits two seconds, while leaving persons can finish walking out
                    // and clear isInLine.
                    if (i == 10)
                    {
                        yield return new WaitForSeconds(2);
                        i = 0;
                    }
                    i++;
                }
            }
        }
        // activePerson is re-pointed even when nobody was added, so after fillLine the new front
        // person is served.
        if (queue.Count > 0)
        {
            activePerson = queue[0];
        }
        yield return null;
    }

    private IEnumerator PlayWalking()
    {
        // The walking sound starts half a second after a refill begins, and only when a slot was
        // empty.
        yield return new WaitForSeconds(0.5f);
        Singleton<SoundManager>.instance.Play("Walking");
        yield return null;
    }

    private void CreateScene()
    {
        queue = new List<SEC_Person>();
        itemBelt = new List<string>();
    }

    /// <summary>
    /// First roll: a value below 1 − funUtils takes a non-fun item, otherwise a fun item. Second
    /// roll: a value below ownedUtils takes one of the active person's items, otherwise an item
    /// from otherItems that the person does not own, so decoys never match.
    /// </summary>
    private void SpawnObject()
    {
        rnd = Random.value;
        bool done = false;
        if (rnd < 1 - funUtils)
        {
            // Item is owned
            rnd = Random.value;
            if (rnd < ownedUtils)
            {
                while (!done)
                {
                    SEC_Item obj = activePerson.items[Random.Range(0, activePerson.items.Count)];
                    if (!itemBelt.Contains(obj.name))
                    {
                        done = true;
                        obj.Init();
                        itemBelt.Add(obj.name);
                    }
                    else
                    {
                        done = true;
                        // Each while loop runs once; on a clash with the belt, the method calls
                        // itself and re-rolls both the category and the item.
                        SpawnObject();
                    }
                }
            }
            else
            {
                while (!done)
                {
                    SEC_Item obj = otherItems[Random.Range(0, otherItems.Count)];
                    if (!activePerson.items.Contains(obj) && !itemBelt.Contains(obj.name))
                    {
                        done = true;
                        obj.Init();
                        itemBelt.Add(obj.name);
                    }
                    else
                    {
                        done = true;
                        SpawnObject();
                    }
                }
            }
        }
        else
        {
            while (!done)
            {
                SEC_Item obj = funItems[Random.Range(0, funItems.Count)];
                if (!itemBelt.Contains(obj.name))
                {
                    done = true;
                    obj.Init();
                    itemBelt.Add(obj.name);
                }
                else
                {
                    done = true;
                    SpawnObject();
                }
            }
        }
    }

    /// <summary>
    /// Moves a queued person one slot forward and starts their walk; fillLine applies it to
    /// everyone left after the front is removed.
    /// </summary>
    private void Move(SEC_Person person)
    {
        person.decreasePosition();
        person.startMove();
    }

    private void kill(string name)
    {
        GameObject obj = GameObject.Find(name);
        if (obj != null)
        {
            obj.GetComponent<SEC_Item>().kill();
        }
    }

    private IEnumerator fillLine()
    {
        // On the last match Reset has already cleared the queue before this runs, so the guard
        // skips the removal.
        if (queue.Count >= 1)
        {
            queue.RemoveAt(0);
        }
        queue.ForEach(Move);
        FillQueue();
        yield return null;
    }
}
