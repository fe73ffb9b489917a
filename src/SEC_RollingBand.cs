/*
 * On a tap release, fires triggerName on every character in otherCharacters. After a delay it
 * fires delayTriggerName on every character in delayedCharacter. The delayed group is handled by a
 * coroutine started for each accepted tap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class SEC_RollingBand : MonoBehaviour
{

	/// <summary> Одиночного нажатия </summary>
	public bool isSingle;

	// Input
	public List<AF2DCharacter> otherCharacters;

	private AF2DCharacter character;
	/// <summary> Было прикосновение </summary>
	private bool isConsumed;

	public string triggerName = "click";
    public string delayTriggerName = "delay";
    public List<AF2DCharacter> delayedCharacter;

    /// <summary>
    /// This field is private and not serialized, so the 3.5-second delay can be changed only in
    /// code.
    /// </summary>
    private float delay = 3.5f;

    #region Mono

    void Start ()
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
		// With isSingle, the band stops reacting at the first tap; its delayed triggers still fire.
		if (isConsumed || otherCharacters == null || e != TouchEvent.UP)
			return;
		
		foreach (AF2DCharacter c in otherCharacters)
			c.SetTrigger(triggerName);
        if (isSingle)
            isConsumed = true;
        
        // Each accepted tap starts its own coroutine, so quick taps queue several delayed
        // triggers. A null otherCharacters returns earlier, so then no delayed triggers fire
        // either.
        StartCoroutine(triggerAnimatioDelayed());

    }

        #endregion

        IEnumerator triggerAnimatioDelayed()
        {
            yield return new WaitForSeconds(delay);
        foreach (AF2DCharacter c in delayedCharacter)
            c.SetTrigger(delayTriggerName);
        yield return null;
        }
}
