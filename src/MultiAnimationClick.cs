/*
 * When resetAfterTime is set, each release (UP) on the attached character restarts a six-second
 * countdown. When the countdown ends, it fires the animator's reset trigger, so only six seconds
 * without a release cause a reset. The component subscribes in Start and unsubscribes on destroy.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AF2DCharacter))]
public class MultiAnimationClick : MonoBehaviour {
    private AF2DCharacter character;
    private const string TRIGGER_RESET = "reset";
    private const float CLICK_COUNTER_RESET_DELAY_SECONDS = 6f;
    public bool resetAfterTime = false;

	// Use this for initialization
	void Start () {
        character = GetComponent<AF2DCharacter>();
        character.OnClickEvent += OnClickEvent;
    }

    void OnDestroy() {
        if (character != null) {
            character.OnClickEvent -= OnClickEvent;
        }
    }

    void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e) {
        if (this.character == character && e == TouchEvent.UP && resetAfterTime) {
            // The coroutine is stopped and started by name because StopCoroutine with a string
            // only stops coroutines that were started with that same string.
            StopCoroutine("ResetClickCount");
            StartCoroutine("ResetClickCount");
        }
    }

    IEnumerator ResetClickCount() {
        yield return new WaitForSeconds(CLICK_COUNTER_RESET_DELAY_SECONDS);
        character.SetTrigger(TRIGGER_RESET);
    }
}
