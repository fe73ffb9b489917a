/*
 * Blocks clicks on the character for timeout seconds after each custom click event. It needs
 * CustomCharacterClick and AF2DCharacter on the same object; both are fetched in Start.
 */
using UnityEngine;
using System.Collections;

public class CustomCharacterClickTimeout : MonoBehaviour {

	public float timeout = 5f;
	
	private AF2DCharacter character;
	private CustomCharacterClick customCharacterScript;
	private bool inTimeout;

	private void Start () {
		this.character = GetComponent<AF2DCharacter>();
		this.customCharacterScript = GetComponent<CustomCharacterClick>();
		this.customCharacterScript.OnCustomEvent += OnCustomEvent;
	}

	private void OnDestroy () {
		if (this.customCharacterScript != null) {
			this.customCharacterScript.OnCustomEvent -= OnCustomEvent;
		}
	}

	private void OnCustomEvent() {
		// inTimeout stops an event that arrives during the wait from starting another coroutine.
		// Clickability is restored once, timeout seconds after the first event.
		if (!this.inTimeout) {
			StartCoroutine (TmeoutCoroutine ());
		}
	}

	private IEnumerator TmeoutCoroutine() {
		this.inTimeout = true;
		this.character.SetClickability(false);

		yield return new WaitForSeconds(this.timeout);

		this.character.SetClickability(true);
		this.inTimeout = false;
	}
}
