/*
 * Plays SoundManager sounds for an AF2DCharacter. Each StateSound pairs an animator state name
 * with a sound, which plays when the character enters that state. A tap-down on a character with
 * no animator controller plays the sound of the first entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class CharacterSound : MonoBehaviour
{
	[Serializable]
	public class StateSound
	{
		public string soundName;
		public string stateName;
	}

	private AF2DCharacter character;
	public List<StateSound> sounds = new List<StateSound>();

	void Start()
	{
		character = GetComponent<AF2DCharacter>();
		character.OnClickEvent += OnCharacterClick;
		character.OnStateChangedEvent += OnStateChangedEvent;
	}

	void OnDestroy()
	{
		if (character != null)
		{
			character.OnClickEvent -= OnCharacterClick;
			character.OnStateChangedEvent -= OnStateChangedEvent;
		}
	}

	private void OnCharacterClick(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e)
	{
		// This reads sounds[0], so the list needs at least one entry for controller-less
		// characters.
		if (character.animator.runtimeAnimatorController == null &&
			e == TouchEvent.DOWN)
			PlaySound(sounds[0].soundName);
	}

	private void OnStateChangedEvent(AF2DCharacter character, int layer, AnimatorStateInfo previousState, AnimatorStateInfo currentState)
	{
		// Events from other characters are ignored, and every matching entry plays, so two entries
		// for one state play two sounds.
		if (this.character == character)
			foreach (StateSound stateSound in sounds)
				if (currentState.IsName(stateSound.stateName))
					PlaySound(stateSound.soundName);
	}

	public void PlaySound(string soundName)
	{
		Singleton<SoundManager>.instance.Play(soundName);
	}
}
