/*
 * Loads a scene when its character is released. The character first plays its "click" animation,
 * and the scene number is loaded after a 0.33-second delay.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (AF2DCharacter))]
public class SceneTrigger : MonoBehaviour {

	public int sceneNumber;

	private AF2DCharacter character;
	private const float CLICK_DELAY_SECONDS = 0.33f;

	void Start() {
		character = GetComponent<AF2DCharacter>();
		character.OnClickEvent += OnClickEvent;
	}
	void OnDestroy() {
		if (character != null) {
			character.OnClickEvent -= OnClickEvent;
		}
	}

	void OnClickEvent( AF2DCharacter character, SpriteRenderer sprite, TouchEvent e) {
		// The character check filters out events from other characters, and only a release counts.
		if (this.character == character && e == TouchEvent.UP) {
			OnPreClickEvent();
		}
	}

	private void OnPreClickEvent() {
		character.animator.SetTrigger("click");
		StartCoroutine(ClickDelay());
	}

	/// <summary>
	/// Public, so it can also be called directly to load the scene without the delay.
	/// </summary>
	public void OnPostClickEvent() {
		Singleton<GameManager>.instance.LoadScene(sceneNumber);
	}

	private IEnumerator ClickDelay() {
		yield return new WaitForSeconds( CLICK_DELAY_SECONDS );
		OnPostClickEvent();
	}

}
