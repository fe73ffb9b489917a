/*
 * Shows a locker that opens on a tap release. Opening swaps the child sprite whose name contains
 * "close" for the one whose name contains "open", plays the "Locker" sound, and closes the locker
 * again three seconds later. Taps while it is open are ignored, so only one close timer runs at a
 * time.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class OBO_Locker : MonoBehaviour
{
	/// <summary>Время открытия</summary>
	private const float OPENING_SECONDS = 3f;

	/// <summary>Персонаж</summary>
	private AF2DCharacter character;

	/// <summary>Открытый спрайт</summary>
	private SpriteRenderer spriteOpen;
	/// <summary>Закрытый спрайт</summary>
	private SpriteRenderer spriteClose;

	/// <summary>Если спрайт закрыт</summary>
	private bool isClosed;

	#region Mono

    void Start ()
	{
		character = GetComponent<AF2DCharacter>();
		character.OnClickEvent += OnClickEvent;
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		spriteOpen = sprites.Where(s => s.name.ToLower().Contains("open")).FirstOrDefault();
		spriteClose = sprites.Where(s => s.name.ToLower().Contains("close")).FirstOrDefault();
		// The locker starts closed, with only the closed sprite showing.
		SetIsClosed(true);
	}

	void OnDestroy()
	{
		if (character != null)
			character.OnClickEvent -= OnClickEvent;
	}

	#endregion

	#region Private

	/// <summary>
	/// Установить открытое и закрыт состояние
	/// </summary>
	private void SetIsClosed(bool isClosed)
	{
		this.isClosed = isClosed;
		spriteOpen.enabled = !this.isClosed;
		spriteClose.enabled = this.isClosed;
	}

	/// <summary>
	/// Задержка закрытия
	/// </summary>
	private IEnumerator CloseTimer()
	{
		// The guard ends the coroutine without waiting when the locker is already closed.
		if (isClosed)
			yield break;
		yield return new WaitForSeconds(OPENING_SECONDS);
		SetIsClosed(true);
	}

	#endregion

	#region Callback

	private void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e)
	{
		// Requiring isClosed means a tap during the three-second wait neither restarts the timer
		// nor replays the sound.
		if (e == TouchEvent.UP && isClosed)
		{
			SetIsClosed(false);
			Singleton<SoundManager>.instance.Play("Locker");
			StartCoroutine(CloseTimer());
		}
	}

	#endregion
}
