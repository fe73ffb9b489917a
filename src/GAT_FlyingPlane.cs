/*
 * Replays an animation on a timer. Every `seconds` seconds a coroutine shows one random child
 * sprite that differs from the last, plays the sound and fires the animator's "click" trigger. It
 * then starts itself again, and stopping all coroutines on destroy ends the chain.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class GAT_FlyingPlane : MonoBehaviour
{

	/// <summary>Аниматор</summary>
	private Animator animator;
	/// <summary>Спрайты анимации</summary>
	private SpriteRenderer[] sprites;
	private bool isEnabled;

	// Input
	public float seconds = 30f;
	private bool isPeriodic = true;
	private int currentSpriteIndex = -1;
	/// <summary>имя звукового файла</summary>
	public string soundName = "FlyingPlane";

	void Start()
	{
		animator = GetComponent<Animator>();
		sprites = GetComponentsInChildren<SpriteRenderer>();
		StartCoroutine(Run(seconds));
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Настройка случайных спрайт признаков при повторном запуске
	/// </summary>
	private void SetRandomSprite()
	{
		int newSpriteIndex = currentSpriteIndex;
		// currentSpriteIndex starts at -1, so the first draw is accepted at once. Later draws
		// repeat until a different index comes up, which needs at least two child sprites to
		// finish.
		while (newSpriteIndex == currentSpriteIndex)
			newSpriteIndex = Random.Range(0, sprites.Length);
		currentSpriteIndex = newSpriteIndex;

		for (int i = 0, j = sprites.Length; i < j; i++)
			sprites[i].enabled = i == newSpriteIndex;
	}

	/// <summary>
	/// Корутина запуска с интервалом и настройкой спрайт признаков
	/// </summary>
	private IEnumerator Run(float seconds)
	{
		yield return new WaitForSeconds(seconds);

		SetRandomSprite();
		Singleton<SoundManager>.instance.Play(soundName);
		animator.SetTrigger("click");

		if (isPeriodic)
			StartCoroutine(Run(seconds));
	}
}
