using System.Collections;
using UnityEngine;

/// <summary>
/// Таймер и запуск триггера "click" после таймера
/// </summary>
[RequireComponent(typeof(AF2DCharacter))]
public class CharacterClickTimer : MonoBehaviour
{
	/// <summary>Персонаж</summary>
	private AF2DCharacter character;
	private bool isEnabled;

	// input
	public float seconds = 30f;
	public bool isPeriodic = true;

	void Start()
	{
		character = GetComponent<AF2DCharacter>();
		StartCoroutine(Run(seconds));
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Корутина остановки и запуска анимации (ожидание, запуск, ожидание...)
	/// </summary>
	private IEnumerator Run(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		character.SetTrigger("click");
		// Each run schedules the next, so a periodic timer fires click once every seconds seconds.
		if (isPeriodic)
			StartCoroutine(Run(seconds));
	}
}
