/*
 * A button that plays its click animation and sound at once and raises OnClickEvent 0.4 s later.
 * isClicked ignores further mouse presses until that delay ends. Clear and OnDestroy remove every
 * subscriber.
 */
using UnityEngine;
using System.Collections;

public class DialogButton : MonoBehaviour {

	public delegate void OnClickListener (DialogButton button);
	public event OnClickListener OnClickEvent;

	private const float CLICK_DELAY_SECONDS = 0.4f;

	protected Animator animator;

	private bool isClicked = false;

	public virtual void Start () {
		this.animator = GetComponent<Animator>();
	}

	private void OnDestroy() {
		Clear();
	}

	private void OnMouseDown() {
		if (this.isClicked) {
			return;
		}

		this.animator.SetTrigger("click");

		this.isClicked = true;
		StartCoroutine(clickRoutine());
	}

	public void OnPostClick() {
		// intentionally left-out
	}

	public void Clear() {
		this.OnClickEvent = null;
	}

	private IEnumerator clickRoutine() {
		SoundManager.instance.Play("Button");

		yield return new WaitForSeconds(CLICK_DELAY_SECONDS);

		// The flag resets before listeners run, so the button accepts a new press as soon as the
		// event is raised.
		this.isClicked = false;

		if (OnClickEvent != null) {
			OnClickEvent(this);
		}
	}
}
