/*
 * Acts on tap release. A sprite whose lowercased name contains "_nose" fires the "nose" trigger.
 * Any other tapped sprite plays the sound and flips its own enabled state, so the next tap on it
 * flips it back.
 */
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class GAT_BigPlane : MonoBehaviour
{
	/// <summary>Триггер носа</summary>
	private const string TRIGGER_NOSE = "nose";

	/// <summary>Персонаж</summary>
	private AF2DCharacter character;
	/// <summary>Имя звука</summary>
	public string soundName = "BigPlaneFront";

	#region Mono

	void Start()
	{
		character = GetComponent<AF2DCharacter>();
		character.OnClickEvent += OnClickEvent;
	}

	void OnDestroy()
	{
		if (character != null)
			character.OnClickEvent -= OnClickEvent;
	}

	#endregion

	#region Callback

	private void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e)
	{
		if (e != TouchEvent.UP)
			return;

		if (sprite.name.ToLower().Contains("_nose"))
		{
			character.SetTrigger(TRIGGER_NOSE);
		}
		else
		{
			Singleton<SoundManager>.instance.Play(soundName);
			sprite.enabled = !sprite.enabled;
		}
	}

	#endregion
}
