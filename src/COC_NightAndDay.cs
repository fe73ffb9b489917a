/*
 * Coordinates a day/night button with a skies animator, a balloon and a UFO. One handler receives
 * state changes from both the button's character and the skies character. Every change first makes
 * the button unclickable. Entering the day-to-night tap state fades the balloon out and the UFO in
 * and swaps their clickability, and the night-to-day tap state does the reverse. Clicks return
 * only when the skies reach their day or night idle state.
 */
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class COC_NightAndDay : MonoBehaviour {
  private const string STATE_IDLE_DAY = "DaylightButtons_DayOn_idle";
  private const string STATE_IDLE_NIGHT = "DaylightButtons_DayOff_idle";
  private const string STATE_DAY_TO_NIGHT = "DaylightButtons_DayOff_tap";
  private const string STATE_NIGHT_TO_DAY = "DaylightButtons_DayOn_tap";

	private const string SKIES_STATE_IDLE_DAY = "Skies_idleday";
	private const string SKIES_STATE_IDLE_NIGHT = "Skies_idlenight";
	
	private const string TRIGGER_FADE_IN = "fade_in";
	private const string TRIGGER_FADE_OUT = "fade_out";

	public AF2DCharacter characterBallon;
	public AF2DCharacter characterUFO;
	public AF2DCharacter characterSkies;
	
	private AF2DCharacter character;

	private void Start() {
    character = GetComponent<AF2DCharacter>();
    character.OnStateChangedEvent += OnStateChangedEvent;
		characterSkies.OnStateChangedEvent += OnStateChangedEvent;
	}

  private void OnDestroy() {
    if (character != null) {
      character.OnStateChangedEvent -= OnStateChangedEvent;
    }

		if (characterSkies != null) {
      characterSkies.OnStateChangedEvent -= OnStateChangedEvent;
    }
  }

	/// <summary>
	/// The character parameter is the sender and is not used; this.character is always the button.
	/// Only the reported state name selects the branch.
	/// </summary>
	private void OnStateChangedEvent(AF2DCharacter character, int layer, AnimatorStateInfo previousState, AnimatorStateInfo currentState) {
		// Each event clears the flag, and only the skies-idle branch sets it again, so the last
		// event received decides whether the button accepts taps.
		this.character.isClickable = false;

		if (currentState.IsName(STATE_DAY_TO_NIGHT)) {
			characterBallon.SetTrigger(TRIGGER_FADE_OUT);
			characterBallon.SetClickability(false);
      characterUFO.SetTrigger(TRIGGER_FADE_IN);
			characterUFO.SetClickability(true);


		} else if (currentState.IsName(STATE_NIGHT_TO_DAY)) {
	    characterBallon.SetTrigger(TRIGGER_FADE_IN);
			characterBallon.SetClickability(true);
      characterUFO.SetTrigger(TRIGGER_FADE_OUT);
			characterUFO.SetClickability(false);
		
		} else if (currentState.IsName(SKIES_STATE_IDLE_DAY) || currentState.IsName(SKIES_STATE_IDLE_NIGHT)) {
			this.character.isClickable = true;
		}
	}
}
