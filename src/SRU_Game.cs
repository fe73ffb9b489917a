/*
 * Runs the stewardess minigame. Each level builds a fresh airplane, sets how many orders must be
 * served, and counts served items until that number is reached. Clicks on items pass the
 * stewardess's idle check before the airplane throws them. A crash costs a life and clears the
 * level's perfect flag. Completion and failure work in two steps. OnLevelComplete and
 * OnLevelFailed disable barrier colliders and start the win or lose animation. Only when that
 * animation state is left does OnStateChangedEvent hand over to the base class. The class also
 * tracks serve, knockout, all-level and all-perfect achievements.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SRU_Game : Game
{

	private const string CHARACTER_STATE_BUMP = "Stewardess_bump";
	private const string CHARACTER_STATE_CROUCH = "Stewardess_crouch";
	private const string CHARACTER_STATE_WIN = "Stewardess_win";
	private const string CHARACTER_STATE_LOOSE = "Stewardess_loose";
	private const string PREF_ACHIEVEMENT_ALL_PERFECT_PREFIX = "pref.achievement.sru.all.perfect.";

	public SRU_Character stewardess;
	public List<AF2DCharacter> passengers;
	public Sprite[] spriteAirplane;
	public Sprite[] spriteItems;
	public TextMesh textMeshServicesCounter;

	[HideInInspector]
	public Queue<string> lastPassengerNames = new Queue<string>();

	private SRU_Airplane airplane;
	private AF2DCharacter character;
	private int numberOfServices;
	private bool isPendingLevelComplete;
	private bool isPendingLevelFailed;

	public int servicesCounter { get; private set; }

	/// <summary>
	/// One flag per level 0–4; currentLevel indexes it.
	/// </summary>
	private bool[] achievLevelPerfect = new bool[LEVEL_MAX];

	public override GameType GetGameType()
	{
		return GameType.SRU;
	}

	public override void Start()
	{
		// The stewardess's parent is placed 20% of the scene width in from its left edge and 50
		// units below the vertical center.
		stewardess.transform.parent.position = new Vector3( Singleton<ScreenManager>.instance.sceneRect.xMin + Singleton<ScreenManager>.instance.sceneSize.x * 0.2f, Singleton<ScreenManager>.instance.sceneCenter.y - 50f, 0 );
		for( int i = 0; i < achievLevelPerfect.Length; i++ )
			achievLevelPerfect[i] = PlayerPrefs.GetInt( PREF_ACHIEVEMENT_ALL_PERFECT_PREFIX + i, 0 ) == 1;
		character = stewardess.transform.GetComponent<AF2DCharacter>();
		character.OnStateChangedEvent += OnStateChangedEvent;
		base.Start();

		achievementLocalValues[Achievement.SRU_KNOCKOUT_10_TIMES] = AchievementHelper.GetAchievementValue( Achievement.SRU_KNOCKOUT_10_TIMES );
		achievementLocalValues[Achievement.SRU_SERVE_100_TIMES] = AchievementHelper.GetAchievementValue( Achievement.SRU_SERVE_100_TIMES );
	}

	public override void OnDestroy()
	{
		character.OnStateChangedEvent -= OnStateChangedEvent;
		base.OnDestroy();
	}

	public override void LoadLevel( int level )
	{
		// Reset must come first. It destroys every child, and CreateLevel then adds the new
		// airplane as a child after that loop.
		Reset();
		CreateLevel( level );
		base.LoadLevel( level );
	}

	public override void OnStart()
	{
		// A level starts perfect and any crash while running clears it, unless an earlier run
		// stored the level perfect.
		achievLevelPerfect[currentLevel] = true;
		stewardess.Play();
		base.OnStart();
	}

	public override void OnResume()
	{
		stewardess.Play();
		airplane.enabled = true;
		base.OnResume();
	}

	public override void OnPause()
	{
		stewardess.Stop();
		airplane.enabled = false;
		base.OnPause();
	}

	public override void OnInactivity( float seconds )
	{
		base.OnInactivity( seconds );
	}

	public override void OnLevelComplete()
	{
		// The flag blocks repeat calls until Reset clears it for the next level.
		if( isPendingLevelComplete ) return;
		isPendingLevelComplete = true;
		airplane.barriers.ForEach( b => b.boxCollider.enabled = false );
		stewardess.Win();

		// Level 4 is the last of the five indexed by achievLevelPerfect.
		if (!achievementMap[Achievement.SRU_ALL_LEVEL] && currentLevel == 4) {
			OnAchieve (Achievement.SRU_ALL_LEVEL);
		}

		if (!achievementMap[Achievement.SRU_ALL_PERFECT]) {
			if (achievLevelPerfect [currentLevel]) {
				// Only a true flag is written, so a level once stored as perfect stays stored.
				PlayerPrefs.SetInt (PREF_ACHIEVEMENT_ALL_PERFECT_PREFIX + currentLevel, 1);
			}

			if (currentLevel == 4) {
				bool check = true;
				// This checks all five flags. Flags for other levels come from PlayerPrefs at
				// Start or from completions earlier in this session.
				foreach (bool b in achievLevelPerfect) {
					if (!b) {
						check = false;
						break;
					}
				}
				if (check) {
					OnAchieve (Achievement.SRU_ALL_PERFECT);
				}
			}
		}
	}

	public override void OnLevelFailed()
	{
		if( isPendingLevelFailed ) return;
		isPendingLevelFailed = true;
		airplane.barriers.ForEach( b => b.boxCollider.enabled = false );
		stewardess.Loose();
	}

	public void OnItemClicked( SRU_Item item )
	{
		if( !isRunning || !stewardess.IsIdle() ) return;
		item.clickable = false;
		stewardess.Serve( item.type );
		airplane.ThrowItem( item, stewardess );
	}

	public void OnServed( SRU_Item.Type type )
	{
		PlaySound( SOUND_POSITIVE );
		servicesCounter += 1;
		RefreshServicesCounter();

		if (!achievementMap[Achievement.SRU_SERVE_100_TIMES]) {
			achievementLocalValues [Achievement.SRU_SERVE_100_TIMES]++;
			AchievementHelper.SetAchievementValue (Achievement.SRU_SERVE_100_TIMES, achievementLocalValues[Achievement.SRU_SERVE_100_TIMES]);
			if (achievementLocalValues[Achievement.SRU_SERVE_100_TIMES] >= 100) {
				OnAchieve (Achievement.SRU_SERVE_100_TIMES);
			}
		}

		// This uses an exact match, so it fires once per level. With 3 services on level 0, the
		// third serve completes it.
		if( servicesCounter == numberOfServices )
		{
			OnLevelComplete();
		}
	}

	public void OnCrash( SRU_Barrier.Type type )
	{
		// Flap hits count toward the knockout achievement even when the game is not running. Bag
		// hits never count.
		if (type == SRU_Barrier.Type.FLAP && !achievementMap[Achievement.SRU_KNOCKOUT_10_TIMES]) {
			achievementLocalValues [Achievement.SRU_KNOCKOUT_10_TIMES]++;
			AchievementHelper.SetAchievementValue (Achievement.SRU_KNOCKOUT_10_TIMES, achievementLocalValues[Achievement.SRU_KNOCKOUT_10_TIMES]);
			if (achievementLocalValues[Achievement.SRU_KNOCKOUT_10_TIMES] >= 10) {
				OnAchieve (Achievement.SRU_KNOCKOUT_10_TIMES);
			}
		}

		if( isRunning )
		{
			// This restores the stored value instead of forcing false. A level stored with 0
			// becomes imperfect, while one already stored as perfect stays true.
			achievLevelPerfect[currentLevel] = PlayerPrefs.GetInt( PREF_ACHIEVEMENT_ALL_PERFECT_PREFIX + currentLevel, 0 ) == 1;
			OnLoseLife();
		}
	}

	public void OnActionIndicatorClicked( Vector3 direction )
	{
		if( direction == Vector3.up )
			stewardess.Jump();
		else
			stewardess.Crouch();
	}

	public void OnBarrierInRange( SRU_Barrier barrier )
	{
		// A flap shows a down hint and a bag shows an up hint, matching the crouch and jump that
		// OnActionIndicatorClicked picks from the direction.
		CreateActionIndicator( airplane.barrierCounter, Vector3.zero, barrier.type == SRU_Barrier.Type.FLAP ? Vector3.down : Vector3.up, 1, OnActionIndicatorClicked );
	}

	private void OnStateChangedEvent( AF2DCharacter character, int layer, AnimatorStateInfo previousState, AnimatorStateInfo currentState )
	{
		// The branches are tried in order. Entering bump freezes the airplane and leaving it
		// restarts the airplane. Entering win or lose freezes it, and leaving win or lose finishes
		// the level in the base class.
		if( currentState.IsName( CHARACTER_STATE_BUMP ) ) {
			airplane.enabled = false;
		} else if( previousState.IsName( CHARACTER_STATE_BUMP ) ) {
			airplane.enabled = true;
		} else if( currentState.IsName( CHARACTER_STATE_WIN ) ||
			currentState.IsName( CHARACTER_STATE_LOOSE ) ) {
			airplane.enabled = false;
		} else if( previousState.IsName( CHARACTER_STATE_WIN ) ) {
			base.OnLevelComplete();
		} else if( previousState.IsName( CHARACTER_STATE_LOOSE ) ) {
			base.OnLevelFailed();
		}
	}

	private void Reset()
	{
		StopAllCoroutines();

		servicesCounter = 0;
		isPendingLevelComplete = false;
		isPendingLevelFailed = false;
		// Unity's Destroy takes effect at the end of the frame, so the old airplane and items are
		// still present for the rest of this frame.
		foreach( Transform t in transform ) Destroy( t.gameObject );
	}

	private void RefreshServicesCounter()
	{
		textMeshServicesCounter.text = servicesCounter + "/" + numberOfServices;
	}

	private void CreateAirplane()
	{
		GameObject gobj = new GameObject();
		gobj.name = "Airplane";
		gobj.transform.parent = transform;

		airplane = gobj.AddComponent<SRU_Airplane>();
		airplane.Init();
	}

	private void CreateLevel( int level )
	{
		CreateAirplane();

		switch( level )
		{
			// Any level outside 0–4 needs a single service.
			default:
				numberOfServices = 1;
				break;
			case 0:
				numberOfServices = 3;
				break;
			case 1:
				numberOfServices = 6;
				break;
			case 2:
				numberOfServices = 10;
				break;
			case 3:
				numberOfServices = 15;
				break;
			case 4:
				numberOfServices = 20;
				break;
		}

		airplane.barrierFrequency = 0.6f;
		// Barrier and item frequencies are set to sum to 1, here 0.6 and 0.4.
		airplane.itemFrequency = 1f - airplane.barrierFrequency;
		airplane.itemDistance = 3;
		airplane.barrierDistance = 6;

		RefreshServicesCounter();
		CreateLifeCounter( 3 );
	}
}
