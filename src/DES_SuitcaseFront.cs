/*
 * Sticks stickers onto a suitcase one tap at a time. Child sprites whose lowercased name contains
 * "_s" are hidden at start. Each tap release on the character reveals one sticker not yet shown
 * and plays a sound, until every sticker is visible.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class DES_SuitcaseFront : MonoBehaviour
{
	/// <summary>Персонаж</summary>
	private AF2DCharacter character;

	/// <summary>Все наклейки</summary>
	private List<SpriteRenderer> spritesAll;
	/// <summary>Видимые наклейки</summary>
	private List<SpriteRenderer> spritesVisible;

	#region Mono

	void Start()
	{
		character = GetComponent<AF2DCharacter>();
		character.OnClickEvent += OnClickEvent;

		spritesAll = GetComponentsInChildren<SpriteRenderer>().ToList();
		spritesAll = spritesAll.Where(s => s.name.ToLower().Contains("_s")).ToList();
		spritesAll.ForEach(s => s.enabled = false);
		spritesVisible = new List<SpriteRenderer>();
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
		// Taps on sprites whose name contains "_t" are ignored. Once all stickers show, taps stop
		// here, which keeps StickOn's search loop from running with nothing left to find.
		if (this.character != character ||
			e != TouchEvent.UP ||
			sprite.name.ToLower().Contains("_t") ||
			spritesVisible.Count == spritesAll.Count)
			return;

		StickOn();
	}

	#endregion

	#region Private

	/// <summary> Приклеить спрайт </summary>
	private void StickOn()
	{
		// The first sticker shown is always spritesAll[0]. After that the starting candidate is
		// already visible, so the loop draws random stickers until it finds a hidden one.
		SpriteRenderer sprite = spritesVisible.Count == 0 ? spritesAll[0] : spritesVisible[0];
		Singleton<SoundManager>.instance.Play("suitcasesFront");

		while (spritesVisible.Contains(sprite))
			sprite = spritesAll[Random.Range(0, spritesAll.Count)];

		sprite.enabled = true;
		spritesVisible.Add(sprite);
	}

	#endregion
}
