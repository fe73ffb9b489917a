/*
 * Controls the stewardess. An up swipe jumps and a down swipe crouches, but only while she is in
 * the idle run state. Her trigger tells from the other collider's name whether she hit a flap or a
 * bag, then plays the matching animation and sound and reports the crash to SRU_Game. On her state
 * changes, she plays the new state's sound and stops the walking loop when she leaves idle. Start
 * subscribes to the swipe and state events, and OnDestroy removes both.
 */
using UnityEngine;

public class SRU_Character : MonoBehaviour
{
	private const string CHARACTER_STATE_IDLE = "Stewardess_run_idle";
	private const string CHARACTER_STATE_JUMP = "Stewardess_jump";
	private const string CHARACTER_STATE_CROUCH = "Stewardess_crouch";
	private const string CHARACTER_STATE_WIN = "Stewardess_win";
	private const string CHARACTER_STATE_LOSE = "Stewardess_loose";

	private SRU_Game mother;
	private AF2DCharacter character;
	private Animator animator;
	private float swipeDirection;
	private bool hasTriggerEntered;

	private void Start()
	{
		mother = FindObjectOfType<SRU_Game>();
		character = GetComponent<AF2DCharacter>();
		animator = transform.GetComponent<Animator>();

		Singleton<InputManager>.instance.OnSwipeEvent += OnSwipeEvent;
		character.OnStateChangedEvent += OnStateChangedEvent;
		Singleton<SoundManager>.instance.Play( "walking" );
	}

	private void OnDestroy()
	{
		if( Singleton<InputManager>.instance != null )
		{
			Singleton<InputManager>.instance.OnSwipeEvent -= OnSwipeEvent;
		}

		if( character != null )
		{
			character.OnStateChangedEvent -= OnStateChangedEvent;
		}
	}

	/// <summary>
	/// The flag makes IsIdle false from a crash until her next state change, so a swipe before the
	/// crash animation starts cannot jump or crouch.
	/// </summary>
	void OnTriggerEnter( Collider other )
	{
		hasTriggerEntered = true;

		// The lowercased enum names match the suffix SRU_Barrier appends. A collider whose name
		// holds neither suffix only sets the flag.
		if( other.name.Contains( SRU_Barrier.Type.FLAP.ToString().ToLower() ) )
		{
			animator.SetTrigger( "bump" );
			Singleton<SoundManager>.instance.Play( "bump" );
			mother.OnCrash( SRU_Barrier.Type.FLAP );
		}
		else if( other.name.Contains( SRU_Barrier.Type.BAG.ToString().ToLower() ) )
		{
			animator.SetTrigger( "stumble" );
			Singleton<SoundManager>.instance.Play( "stumble" );
			mother.OnCrash( SRU_Barrier.Type.BAG );
		}
	}

	private void OnSwipeEvent( Vector3 posStart, Vector3 posEnd, float velocity )
	{
		if( !IsIdle() ) return;

		// Only the vertical difference counts: a swipe with equal start and end y does nothing,
		// and the velocity is ignored.
		swipeDirection = posEnd.y - posStart.y;
		if( swipeDirection > 0 )
		{
			Jump();
		}
		else if( swipeDirection < 0 )
		{
			Crouch();
		}
	}

	private void OnStateChangedEvent( AF2DCharacter character, int layer, AnimatorStateInfo previousState, AnimatorStateInfo currentState )
	{
		if( character == this.character )
		{
			// Any state change of her own clears the crash flag, including the change into the
			// bump or stumble state itself.
			hasTriggerEntered = false;

			if( currentState.IsName( CHARACTER_STATE_IDLE ) )
				Singleton<SoundManager>.instance.Play( "walking" );
			else if( currentState.IsName( CHARACTER_STATE_JUMP ) )
				Singleton<SoundManager>.instance.Play( "jump" );
			else if( currentState.IsName( CHARACTER_STATE_CROUCH ) )
				Singleton<SoundManager>.instance.Play( "crouch" );
			else if( currentState.IsName( CHARACTER_STATE_WIN ) )
				Singleton<SoundManager>.instance.Play( "win" );
			else if( currentState.IsName( CHARACTER_STATE_LOSE ) )
				Singleton<SoundManager>.instance.Play( "lose" );

			if( previousState.IsName( CHARACTER_STATE_IDLE ) ) Singleton<SoundManager>.instance.Stop( "walking" );
		}
	}

	public bool IsIdle()
	{
		// Only animator layer 0 is checked.
		return !hasTriggerEntered && animator.GetCurrentAnimatorStateInfo( 0 ).IsName( CHARACTER_STATE_IDLE );
	}

	public void Play()
	{
		// The trigger is sent only when she is not already idle, which resumes the run after Stop.
		if( animator != null && !IsIdle() )
			animator.SetTrigger( "play" );
	}

	public void Stop()
	{
		if( animator != null )
			animator.SetTrigger( "stop" );
	}

	public void Jump()
	{
		if( IsIdle() )
		{
			animator.SetTrigger( "jump" );
			Singleton<SoundManager>.instance.Stop( "walking" );
		}
	}

	public void Crouch()
	{
		if( IsIdle() )
			animator.SetTrigger( "crouch" );
	}

	public void Serve( SRU_Item.Type type )
	{
		// The item type is not used, so every serve fires the same trigger.
		if( IsIdle() )
			animator.SetTrigger( "serve" );
	}

	public void Win()
	{
		if( IsIdle() )
			animator.SetTrigger( "win" );
	}

	public void Loose()
	{
		// Unlike the other actions, this trigger fires from any state.
		animator.SetTrigger( "loose" );
	}
}
