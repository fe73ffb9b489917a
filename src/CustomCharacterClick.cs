/*
 * Turns click releases on a character into animator triggers. The trigger name is chosen by which
 * sprite was clicked, and it can be passed on to other characters. Start subscribes to the
 * character's click event. On each release, when the animator is not in a transition on layer 0,
 * it sets the trigger and raises OnCustomEvent for listeners such as the timeout script.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(AF2DCharacter))]
public class CustomCharacterClick : MonoBehaviour {

	// Delegate.
	public delegate void OnCustomDelegate();

	// Events.
	public event OnCustomDelegate OnCustomEvent;

	// Custom lists.
	public List<AF2DCharacter> otherCharacters;
	[System.Serializable]
	public class SpriteTrigger {
		public string triggerName;
		public bool triggerOther;
		public List<SpriteRenderer> sprites;

		public SpriteTrigger() {
			this.triggerName = "click";
			this.triggerOther = false;
			this.sprites = new List<SpriteRenderer>();
		}
	}
	public List<SpriteTrigger> spriteTriggerList = new List<SpriteTrigger>();

	// Internal.
	private AF2DCharacter character;

	// Customizing.
	public string defaultTriggerName = "click";
	public bool triggerOther = true;

	private void Start () {
		this.character = GetComponent<AF2DCharacter>();
		this.character.OnClickEvent += OnClickEvent;
	}

	private void OnDestroy() {
		if (this.character != null) {
			this.character.OnClickEvent -= OnClickEvent;
		}
	}

	private void OnClickEvent (AF2DCharacter character, SpriteRenderer sprite, TouchEvent e)
	{
		if (e == TouchEvent.UP && this.character.animator.runtimeAnimatorController != null && !this.character.animator.IsInTransition(0)) {

			// Picks the first entry whose sprites list has a renderer with the same name as the
			// clicked sprite; the inner FirstOrDefault yields a renderer that Unity converts to
			// bool. A null sprite or an empty list gives null, which falls back to
			// defaultTriggerName.
			SpriteTrigger st = spriteTriggerList.Count > 0 ? spriteTriggerList
				.Where(t => t.sprites.Where(s => (sprite != null && s.name == sprite.name)).FirstOrDefault()).FirstOrDefault() : null;
			this.character.triggerName = st == null ? defaultTriggerName : st.triggerName;

			foreach (AF2DCharacter c in otherCharacters) {
				// Without a matching entry, the component-level triggerOther decides; with a
				// match, the entry's own flag decides.
				if ((st == null && triggerOther) || (st != null && st.triggerOther)) {
					c.SetTrigger(st == null ? defaultTriggerName : st.triggerName);
				}
			}

			if (OnCustomEvent != null) {
				OnCustomEvent();
			}
		}
	}
}
