/*
 * Cycles through groups of sprites called locations and shows only the current group. Each switch
 * also shows one randomly chosen candy sprite that differs from the previous one. Start calls
 * SwitchLocation to show the first location.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class DES_SlidingDoors : MonoBehaviour
{
	[System.Serializable]
	public class Location
	{
		public List<SpriteRenderer> sprites;

		public Location()
		{
			sprites = new List<SpriteRenderer>();
		}
	}

	public List<Location> locations;

	public List<SpriteRenderer> spritesCandy;

	/// <summary> Текущая локация </summary>
	private int currentLocationIndex = -1;
	/// <summary> Текущий объект </summary>
	private int currentCandyIndex = -1;

	void Start()
	{
		SwitchLocation();
	}

	/// <summary>
	/// Смена локации
	/// </summary>
	private void SwitchLocation()
	{
		int countLocations = locations.Count;
		currentLocationIndex++;
		// The index starts at -1, so the first call shows location 0, and stepping past the last
		// location wraps back to 0.
		currentLocationIndex = currentLocationIndex >= countLocations ? 0 : currentLocationIndex;

		for (int i = 0; i < countLocations; i++)
			locations[i].sprites.ForEach(s => s.enabled = i == currentLocationIndex);

		SwitchCandy();
	}

	/// <summary>
	/// Случайный объект
	/// </summary>
	private void SwitchCandy()
	{
		int spriteCount = spritesCandy.Count;
		int newCandyIndex = currentCandyIndex;
		// currentCandyIndex starts at -1, so the first draw is accepted at once. Later draws
		// repeat until a different index comes up, which needs at least two candy sprites to
		// finish.
		while (newCandyIndex == currentCandyIndex)
			newCandyIndex = Random.Range(0, spriteCount);
		currentCandyIndex = newCandyIndex;

		for (int i = 0; i < spriteCount; i++)
			spritesCandy[i].enabled = i == currentCandyIndex;
	}
}
