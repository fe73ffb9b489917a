/*
 * Lays out and animates the navigation bar's buttons and routes their clicks to GameManager. Start
 * positions the button group for the current scene width and subscribes one handler to all seven
 * buttons. It shows the intro and info buttons only on the home screen, and the home, previous and
 * next buttons only elsewhere. It then slides the buttons in one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NavigationBar : MonoBehaviour
{
	const string TRIGGER_SLIDE_IN = "slide_in";

	public const string SOUND_BUTTON = "Button";

	public Transform groupButtons;

	public NavigationButton btnIntro;
	public NavigationButton btnInfo;

	public NavigationButton btnHome;
	public NavigationButton btnJournal;
	public NavigationButton btnSpeaker;
	public NavigationButton btnPrevious;
	public NavigationButton btnNext;

	private List<AF2DCharacter> buttonCharacter;

	private void Start()
	{
		// Shifts the group left by half the gap between the native 1400-unit width and the scene
		// width. With a scene 1200 wide, the group moves 100 units left.
		groupButtons.position -= new Vector3 ((ScreenManager.NATIVE_SCREEN_WIDTH - ScreenManager.instance.sceneRect.width) * 0.5f, 0, 0);

		// Event handlers
		btnIntro.OnClickEvent += OnClickEvent;
		btnInfo.OnClickEvent += OnClickEvent;
		btnHome.OnClickEvent += OnClickEvent;
		btnJournal.OnClickEvent += OnClickEvent;
		btnSpeaker.OnClickEvent += OnClickEvent;
		btnPrevious.OnClickEvent += OnClickEvent;
		btnNext.OnClickEvent += OnClickEvent;

		// The order of this list sets the order of the slide-in animation.
		buttonCharacter = new List<AF2DCharacter> ();
		buttonCharacter.Add (btnIntro.GetComponent<AF2DCharacter> ());
		buttonCharacter.Add (btnInfo.GetComponent<AF2DCharacter> ());
		buttonCharacter.Add (btnHome.GetComponent<AF2DCharacter>());
		buttonCharacter.Add (btnJournal.GetComponent<AF2DCharacter>());
		buttonCharacter.Add (btnSpeaker.GetComponent<AF2DCharacter>());
		buttonCharacter.Add (btnPrevious.GetComponent<AF2DCharacter>());
		buttonCharacter.Add (btnNext.GetComponent<AF2DCharacter>());

		btnIntro.gameObject.SetActive (GameManager.instance.isHome);
		btnInfo.gameObject.SetActive (GameManager.instance.isHome);

		btnHome.gameObject.SetActive (!GameManager.instance.isHome);
		btnPrevious.gameObject.SetActive (!GameManager.instance.isHome);
		btnNext.gameObject.SetActive (!GameManager.instance.isHome);

		if (GameManager.instance.isHome)
		{
			groupButtons.position += new Vector3 (170, 0, 0);
		}

		SlideIn ();
	}

	private void OnDestroy()
	{
		// Remove event handlers
		btnIntro.OnClickEvent -= OnClickEvent;
		btnHome.OnClickEvent -= OnClickEvent;
		btnJournal.OnClickEvent -= OnClickEvent;
		btnSpeaker.OnClickEvent -= OnClickEvent;
		btnPrevious.OnClickEvent -= OnClickEvent;
		btnNext.OnClickEvent -= OnClickEvent;
	}

	/// <summary>
	/// Handles the on click event for a button.
	/// </summary>
	/// <param name="character">Character.</param>
	void OnClickEvent (NavigationButton character)
	{
		// Only the home, journal, previous and next buttons act here; clicks on the other buttons
		// reach no branch.
		if (character == btnHome)
		{
			GameManager.instance.Home ();
		}
		else if (character == btnJournal)
		{
			GameManager.instance.Journal ();
		}
		else if (character == btnPrevious)
		{
			GameManager.instance.PreviousScene ();
		}
		else if (character == btnNext)
		{
			GameManager.instance.NextScene ();
		}
	}

	/// <summary>
	/// Slides the buttons in.
	/// </summary>
	private void SlideIn()
	{
		StartCoroutine (SlideInRoutine ());
	}

	/// <summary>
	/// Coroutine of the slide in method.
	/// </summary>
	/// <returns>The in routine.</returns>
	private IEnumerator SlideInRoutine()
	{
		// Each button waits 0.1 s before its trigger, so seven buttons finish after 0.7 s. Hidden
		// buttons still take their delay but get no trigger.
		foreach (AF2DCharacter button in buttonCharacter)
		{
			yield return new WaitForSeconds (0.1f);
			if (button.gameObject.activeInHierarchy)
			{
				button.animator.SetTrigger (TRIGGER_SLIDE_IN);
			}
		}
	}
}
