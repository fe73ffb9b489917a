using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class SEC_Patchulke : MonoBehaviour
{
	/// <summary> Проигрывался 1 раз </summary>
	private bool isPlayedOnce;

	// Input
	public List<AF2DCharacter> otherCharacters;

	private AF2DCharacter character;

	private string triggerNameFirst = "patch";
	private string triggerNameSecond = "patch02";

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

	#region Private

	/// <summary>Корутина воспроизведения звука отдельно</summary>
	private IEnumerator GasOnlySoundCoroutine()
	{
		yield return new WaitForSeconds(0.3f);
		Singleton<SoundManager>.instance.Play("PatschulkeOnlyGas");
	}

	#endregion

	#region Callback

	/// <summary>
	///  Вызывается при клике на персонаже
	///  Если первый клик - первая анимация у остальных персонажей
	///  иначе - вторая анимация и отдельный звук газа
	/// </summary>
	private void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e)
	{
		if (otherCharacters == null || e != TouchEvent.UP)
			return;

		// The first tap plays the first trigger on the other characters; every later tap plays the
		// second one plus a separate gas sound 0.3 seconds later.
		if (!isPlayedOnce)
		{
			isPlayedOnce = true;
			foreach (AF2DCharacter c in otherCharacters)
				c.SetTrigger(triggerNameFirst);
		}
		else
		{
			StartCoroutine(GasOnlySoundCoroutine());
			foreach (AF2DCharacter c in otherCharacters)
				c.SetTrigger(triggerNameSecond);
		}
	}

	#endregion
}
