/*
 * Runs a repeat-the-pattern memory game: each level draws a random sequence of indices into
 * buttons, 3, 4, 5, 6 or 8 long by level, and reveals one more step of it per round for the player
 * to tap back. Playback blinks and tap blinks both end in a button's blink animation, and CBP_Play
 * reports each end to OnAnimationSequence. That method advances playback, reopens input, or runs a
 * pending level complete or failure. The flags isPlayingSequence and isPlayingClick block taps
 * while anything blinks, and per-level perfect runs kept in PlayerPrefs feed the achievements
 * checked on completion and failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CBP_Game : Game
{
	#region Fields	

	/// <summary>
	/// Count of correct taps made so far in the current round.
	/// </summary>
	private int seqStatus;
	/// <summary>
	/// Index of the last sequence step revealed this round; round n reveals steps 0 to n and
	/// expects n+1 taps.
	/// </summary>
	private int levelStatus;

	private int sequenceLength;

	/// <summary>
	/// Index of the step the next startBlink call plays; reset to 0 before each replay.
	/// </summary>
	private int animationNumber;

	/// <summary>
	/// True while playback still has steps to show; taps are ignored meanwhile.
	/// </summary>
	private bool isPlayingSequence;
	/// <summary>
	/// True from a tap's blink, or the first blink of a level, until its animation ends; taps are
	/// ignored meanwhile.
	/// </summary>
	private bool isPlayingClick;
	
	/// <summary>
	/// Set by a round-finishing tap so the replay starts only after that tap's blink animation has
	/// ended.
	/// </summary>
	private bool nextSequence;

	/// <summary>
	/// Holds up to 12 steps; the longest level uses 8.
	/// </summary>
	private int[] seq = new int[12]; //make seq array for sequences with length 12

	private const float WAIT = 1f;
	
	public List<string> buttons;

	/// <summary>
	/// Per level index, whether the level is still perfect in this run or was stored as perfect
	/// before.
	/// </summary>
	private bool[] achievLevelPerfect = new bool [LEVEL_MAX];

	private const string PREF_ACHIEVEMENT_ALL_PERFECT_PREFIX = "pref.achievement.CPB.all.perfect.";
	#endregion

	#region Unity Methods

	public bool blockInput
	{
		get; set;
	}
	public override GameType GetGameType()
	{
		return GameType.CBP;
	}
	public override void Start()
	{
		if(Singleton<InputManager>.instance != null)
		{
			Singleton<InputManager>.instance.OnClickEvent += OnButtonClickEvent;
		}
		
		// achievement init
		for (int i = 0; i < achievLevelPerfect.Length; i++) {
			// Loaded before base.Start, because base.Start calls LoadLevel and then OnStart, which
			// overwrites the current level's entry with true.
			achievLevelPerfect[i] = PlayerPrefs.GetInt(PREF_ACHIEVEMENT_ALL_PERFECT_PREFIX+i, 0) == 1;
		}

		seqStatus = 0;
		levelStatus = 0;
		animationNumber = 0;
		// currentLevel is still 0 here because base.Start reads the saved level afterwards;
		// LoadLevel recomputes the length for that level.
		SetSequenceLenth();

		base.Start();
	}

	public override void OnDestroy()
	{
		if(Singleton<InputManager>.instance != null)
		{
			Singleton<InputManager>.instance.OnClickEvent -= OnButtonClickEvent;
		}
		
		base.OnDestroy();
	}
	
	public override void LoadLevel(int level)
	{
		// base.LoadLevel runs OnStart, which sets isRunning; createSequence comes last so it finds
		// isRunning true and starts playback.
		base.LoadLevel(level);
		SetSequenceLenth();

		seqStatus = 0;
		levelStatus = 0;
		animationNumber = 0;
		createSequence(level);
	}

	public override void OnStart()
	{
		base.OnStart();
		// Assume perfect at level start; any failure on this level clears it again, unless an
		// earlier run stored the level perfect.
		achievLevelPerfect[currentLevel] = true;
		// Reloaded at every level start, so the increment in OnLevelComplete continues from the
		// value AchievementHelper returns.
		achievementLocalValues[Achievement.CBP_25_TIMES_FULL_COMBI] = AchievementHelper.GetAchievementValue(Achievement.CBP_25_TIMES_FULL_COMBI);
	}
	
	public override void OnResume()
	{
		base.OnResume();
	}
	
	public override void OnPause()
	{
		base.OnPause();
	}
	
	public override void OnInactivity(float seconds)
	{
		base.OnInactivity(seconds);
	}
	
	public override void OnLevelComplete()
	{
		// Stops any startBlink still waiting, so no blink plays after the level ends.
		this.StopAllCoroutines();
		
		// Counts every completed level from the value loaded in OnStart; the achievement is
		// awarded once the count reaches 25.
		if(!achievementMap[Achievement.CBP_25_TIMES_FULL_COMBI])
		{
			achievementLocalValues[Achievement.CBP_25_TIMES_FULL_COMBI]++;
			AchievementHelper.SetAchievementValue(Achievement.CBP_25_TIMES_FULL_COMBI, achievementLocalValues[Achievement.CBP_25_TIMES_FULL_COMBI]);
			if(achievementLocalValues[Achievement.CBP_25_TIMES_FULL_COMBI] >= 25)
			{
				OnAchieve(Achievement.CBP_25_TIMES_FULL_COMBI);
			}
		}

		// currentLevel still names the level just finished here; base.OnLevelComplete, called
		// last, increments it.
		if(achievLevelPerfect[currentLevel]) {
			PlayerPrefs.SetInt(PREF_ACHIEVEMENT_ALL_PERFECT_PREFIX+currentLevel, 1);
		}
		// Finishing level index 3 awards this only if indices 0 to 2 are all marked perfect,
		// either from PlayerPrefs or from this run.
		if(!achievementMap[Achievement.CBP_PERFECT_LEVEL_4] && currentLevel == 3) {
			bool isAllPerfect = true;
			for (int i = 0; i < 3; i++) {
				if(!achievLevelPerfect[i]) {
					isAllPerfect = false;
				}
			}
			if(isAllPerfect) {
				OnAchieve(Achievement.CBP_PERFECT_LEVEL_4);
			}
		}
		// Index 4 is the last of the LEVEL_MAX levels.
		if(!achievementMap[Achievement.CBP_ALL_LEVEL] && currentLevel == 4) {
			OnAchieve(Achievement.CBP_ALL_LEVEL);
		}


		base.OnLevelComplete();
	}
	
	public override void OnLevelFailed()
	{
		// Failures on the last level are counted only in achievementLocalValues, which Game.Start
		// fills with 0, so the count starts over each time the game starts; the third one awards
		// it.
		if(currentLevel == LEVEL_MAX - 1 && !achievementMap[Achievement.CBP_MISS_LAST_3_TIMES]) {
			achievementLocalValues[Achievement.CBP_MISS_LAST_3_TIMES] ++;
			if(achievementLocalValues[Achievement.CBP_MISS_LAST_3_TIMES] == 3) {
				OnAchieve(Achievement.CBP_MISS_LAST_3_TIMES);
			}
		}
		// A failure cancels this run's perfect mark unless PlayerPrefs already records the level
		// as perfect.
		achievLevelPerfect[currentLevel] = PlayerPrefs.GetInt(PREF_ACHIEVEMENT_ALL_PERFECT_PREFIX+currentLevel, 0) == 1;

		this.StopAllCoroutines();
		
		// Keeps taps blocked while the result dialog is up; the first blink after LoadLevel clears
		// it.
		isPlayingSequence = true;
		seqStatus = 0;
		levelStatus = 0;
		animationNumber = 0;
		base.OnLevelFailed();
		
		// base.OnLevelFailed cleared isRunning, so this only draws a sequence and starts no
		// playback; the dialog's play button calls LoadLevel, which draws another.
		createSequence(currentLevel);
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// Maps level index to sequence length: 0→3, 1→4, 2→5, 3→6, 4→8; any other index keeps the
	/// previous length.
	/// </summary>
	private void SetSequenceLenth() {
		switch (currentLevel)
		{
		case 0:
			sequenceLength = 3;
			break;
			
		case 1:
			sequenceLength = 4;
			break;
			
		case 2:
			sequenceLength = 5;
			break;
			
		case 3:
			sequenceLength = 6;
			break;
			
		case 4:
			sequenceLength = 8;
			break;
			
		default:
			break;
		}	
	}

	private void createSequence(int level)
	{
		//make random sequence according to level
		for(int i = 0; i <= sequenceLength-1; i++)
		{
			// With int arguments Random.Range excludes the upper bound, so each value is a valid
			// index into buttons; only the first sequenceLength entries are written.
			int randomItem = Random.Range(0,buttons.Count);
			seq[i] = randomItem;
		}

		//start blink(level change)
		if (this.isRunning)
		{
			// Blocks taps until the first blink's animation ends and OnAnimationSequence clears
			// this flag.
			isPlayingClick = true;
			StartCoroutine(startBlink());
		}

	}

	/// <summary>
	/// Waits WAIT seconds, blinks the button for step animationNumber and advances it; reaching
	/// levelStatus ends playback for the round. The following step is started by
	/// OnAnimationSequence when this blink's animation ends, not here.
	/// </summary>
	private  IEnumerator startBlink()
	{
		yield return new WaitForSeconds(WAIT); //wait 1 sec

		// The lookup is by the name stored in buttons, so each entry must match a scene object
		// that carries CBP_Play.
		GameObject obj = GameObject.Find(buttons[seq[animationNumber]]); //find gameobject
		obj.GetComponent<CBP_Play>().Play();
		if (animationNumber == levelStatus)
		{
			isPlayingSequence = false;
			yield return null;
		}
		animationNumber++;

		yield return null;
	}

	/// <summary>
	/// Called by CBP_Play whenever a blink animation ends. Pending results are handled first and
	/// return early, so a final tap's blink finishes before the level ends. Example after the first
	/// correct tap: nextSequence is set, so this call clears isPlayingClick and restarts playback
	/// with step 0, and the next call blinks step 1 and ends playback.
	/// </summary>
	public void OnAnimationSequence() {
		if(isPendingLevelComplete) {
			isPendingLevelComplete = false;
			OnLevelComplete();
			return;
		}
		if(isPendingLevelFailed) {
			isPendingLevelFailed = false;
			OnLevelFailed();
			return;
		}

		if (isPlayingSequence)
		{
			StartCoroutine(startBlink());
		}

		if (isPlayingClick)
		{
			isPlayingClick = false;
		}

		if (nextSequence)
		{
			isPlayingSequence = true;
			nextSequence = false;
			StartCoroutine(startBlink());
		}

	}
	
	/// <summary>
	/// Set in OnButtonClickEvent and consumed in OnAnimationSequence, so a result waits until the
	/// tap's blink has played.
	/// </summary>
	private bool isPendingLevelComplete;
	private bool isPendingLevelFailed;

	private void OnButtonClickEvent(GameObject obj, TouchEvent e)
	{
		// Taps are ignored during playback, while a tap's blink is running, and on objects whose
		// name contains Positive.
		if(obj != null && !obj.name.Contains("Positive") && !isPlayingSequence && !isPlayingClick)
		{
			// The button name is the part before the first underscore, e.g. A_x gives A; with no
			// underscore IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
			string name = obj.name.Substring(0, obj.name.IndexOf("_")); // remove "_Positive_clone" string, because When I Instantiate Particle System in this game's CBP_Play
			if(buttons.Contains(name) && e == TouchEvent.DOWN)
			{
				CBP_Play cbp = GameObject.Find(name).GetComponent<CBP_Play>();
				
				// Taps must match the steps in order; e.g. with levelStatus 2 they must match
				// seq[0], seq[1] and seq[2].
				if(name == buttons[seq[seqStatus]]  && seqStatus <= sequenceLength)
				{
					seqStatus++;
					isPlayingClick = true;
					cbp.Play();

					// Tapping the whole sequence ends the level; seqStatus is reset to 0 here, so
					// the round check below cannot also fire.
					if(seqStatus == sequenceLength)
					{
						seqStatus = 0;
						isPendingLevelComplete = true;
					}
					
					// Finishing a round shorter than the full sequence reveals one more step:
					// levelStatus grows and playback restarts once this blink ends.
					if(seqStatus == (levelStatus+1)) //next sequence
					{
						levelStatus++;
						
						seqStatus = 0;
						animationNumber = 0;
						
						nextSequence = true;
					}
				}
				else
				{
					// A wrong tap still blinks the tapped button; the failure runs only after its
					// animation ends.
					isPlayingClick = true;
					cbp.Play();
					isPendingLevelFailed = true;
				}
			}
		}
	}
	
	#endregion
}
