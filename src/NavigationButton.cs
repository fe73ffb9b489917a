/*
 * Base for navigation buttons: a press plays the click animation and button sound at once, then
 * raises OnClickEvent after a fixed delay and ignores further presses until then.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(AF2DCharacter))]
public class NavigationButton : MonoBehaviour
{
	const float CLICK_DELAY_SECONDS = 0.4f;

	protected AF2DCharacter character;
	protected List<SpriteRenderer> sprites;

	private bool isClicked = false;

	/// <summary>
	/// Delegate for button events.
	/// </summary>
	public delegate void ClickListener (NavigationButton button);

	/// <summary>
	/// Occurs when on click event.
	/// </summary>
	public event ClickListener OnClickEvent;

	public virtual void Start ()
	{
		character = GetComponent<AF2DCharacter> ();
		character.isClickable = false;
		sprites = GetComponentsInChildren<SpriteRenderer> ().ToList ();
	}

	public virtual void OnDestroy()
	{
		// Do nothing
	}

	/// <summary>
	/// Raises the mouse down event.
	/// </summary>
	private void OnMouseDown ()
	{
		// Presses are dropped while a dialog is shown or while an earlier press is still within
		// its 0.4 s delay.
		if (isClicked || GameManager.instance.isShowingDialog)
		{
			return;
		}

		character.SetTrigger ("click");
		isClicked = true;
		StartCoroutine (clickRoutine ());

		// Runs immediately, before any listener, since listeners only hear of the press 0.4 s
		// later.
		OnPreClick ();
	}

	public virtual void OnPreClick()
	{
		SoundManager.instance.Play (NavigationBar.SOUND_BUTTON);
	}

	public virtual void OnPostClick()
	{
	}

	IEnumerator clickRoutine ()
	{
		yield return new WaitForSeconds (CLICK_DELAY_SECONDS);
		isClicked = false;

		if (OnClickEvent != null)
		{
			OnClickEvent (this);
		}
	}
}
