using System.Collections.Generic;
using UnityEngine;

public class SEC_SignLettersColors : MonoBehaviour
{
	public List<SpriteRenderer> letterSprites;
	public List<SpriteRenderer> colorSprites;

	// имя звукового файла
	public string soundName;

	private AF2DCharacter character;

	private int currentLetterIndex = -1;
	/// <summary>
	/// Starts at -2 because -1 is a valid pick meaning no color sprite shown.
	/// </summary>
	private int currentColorIndex = -2;

	void Start()
	{
		character = GetComponent<AF2DCharacter>();
		character.OnClickEvent += OnClickEvent;
		Invalidate();
	}

	void OnDestroy()
	{
		if (character != null)
			character.OnClickEvent -= OnClickEvent;
	}

	/// <summary>
	/// Клик по прямоугольнику со стрелками
	/// </summary>
	private void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e)
	{
		if (e != TouchEvent.UP)
			return;

		Invalidate();
		Singleton<SoundManager>.instance.Play(soundName);
	}

	/// <summary>
	/// Обновление спрайтов и индексов по спрайтам
	/// для спрайтов с буквами и спрайтов с цветами
	/// </summary>
	private void Invalidate()
	{
		// для случайности 
		int letterIndex = currentLetterIndex;
		int colorIndex = currentColorIndex;
		// Both indices must change from the last pick, the letter only when there is more than one;
		// with either list empty nothing is picked.
		while (letterSprites.Count > 0 && colorSprites.Count > 0 && ((letterIndex == currentLetterIndex && letterSprites.Count > 1) || colorIndex == currentColorIndex))
		{
			letterIndex = Random.Range(0, letterSprites.Count);
			// A range starting at -1 means one draw in Count+1 shows no color sprite.
			colorIndex = Random.Range(-1, colorSprites.Count);
		}


		currentLetterIndex = letterIndex;
		currentColorIndex = colorIndex;

		SetSpriteVisibility(currentLetterIndex, currentColorIndex);
	}

	/// <summary>
	/// Отображать или нет спрайты на основе случайного числа
	/// для спрайтов с буквами и спрайтов с цветами
	/// </summary>
	private void SetSpriteVisibility(int letterIndex, int colorIndex)
	{
		for (int i = 0; i < letterSprites.Count; i++)
			letterSprites[i].GetComponent<Renderer>().enabled = i == letterIndex;
		for (int i = 0; i < colorSprites.Count; i++)
			colorSprites[i].GetComponent<Renderer>().enabled = i == colorIndex;
	}
}
