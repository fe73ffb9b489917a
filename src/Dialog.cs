/*
 * Drives one reusable dialog with two layouts: a start layout with play and cancel buttons, and a
 * dual layout with positive and negative buttons. A Create call fills the texts and cover, rewires
 * the chosen buttons and starts ShowRoutine, which shows the dialog after one fixed update. Any
 * button click runs Dismiss before the caller's listener. Visibility is switched by enabling
 * colliders and renderers rather than by deactivating the object, and GameManager's
 * isShowingDialog flag follows it.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class Dialog : MonoBehaviour {

	public const string SOUND_DIALOG = "Dialog";

	public const int OVERLAY_SORTING_ORDER_FRONT = 10;
	public const int OVERLAY_SORTING_ORDER_BACK = -1;

	public enum Type {START, DUAL};

	public MultiLanguageText txtTitle;
	public MultiLanguageText txtMessage;
	public MultiLanguageText[] txtPositive;
	public MultiLanguageText[] txtNegative;

	public DialogButton btnPlay, btnCancel, btnPositive, btnNegative;
	public SpriteRenderer spriteCancel, spriteCover, spriteOverlay;
	public List<Sprite> spriteCovers;

	private DialogManager dialogManager;
	/// <summary>
	/// Filled in Start. SetVisibility relies on both lists, so Show and Dismiss need Start to have
	/// run.
	/// </summary>
	private List<Collider> colliders;
	private List<Renderer> renderers;
	private Animator animator;
	private Dialog.Type type;

	private void Start() {
		this.animator = GetComponent<Animator>();
		this.colliders = GetComponentsInChildren<Collider>().ToList();
		this.renderers = GetComponentsInChildren<Renderer>().ToList();

		// The dialog starts out hidden.
		Dismiss();
	}

	private void OnDestroy() {
		StopAllCoroutines();
	}

	public void CreateStartDialog(string title, string message, string cover, DialogButton.OnClickListener OnPositiveButtonClickListener, DialogButton.OnClickListener OnNegativeButtonClickListener) {
		this.type = Dialog.Type.START;

		this.txtTitle.SetText(title);
		this.txtMessage.SetText(message);
		// Looks up the cover by name with a _0 suffix; for example, cover Game_01_start selects
		// sprite Game_01_start_0. No match leaves the cover empty.
		this.spriteCover.sprite = this.spriteCovers.Where(s => s.name == cover + "_0").FirstOrDefault();

		// Play
		this.btnPlay.Clear();
		// Clear drops listeners left from an earlier dialog. Dismiss is subscribed first, so it
		// runs before the caller's listener in the invocation order.
		this.btnPlay.OnClickEvent += OnClickEvent;
		if (OnPositiveButtonClickListener != null) {
			this.btnPlay.OnClickEvent += OnPositiveButtonClickListener;
		}

		// Cancel
		this.btnCancel.Clear();
		this.btnCancel.OnClickEvent += OnClickEvent;
		if (OnNegativeButtonClickListener != null) {
			this.btnCancel.OnClickEvent += OnNegativeButtonClickListener;
		}

		// Show
		StartCoroutine(ShowRoutine());
	}

	public void CreateDualDialog(string title, string message, string positiveButtonText, string negativeButtonText, string cover, DialogButton.OnClickListener OnPositiveButtonClickListener, DialogButton.OnClickListener OnNegativeButtonClickListener) {
		this.type = Dialog.Type.DUAL;

		this.txtTitle.SetText(title);
		this.txtMessage.SetText(message);
		this.spriteCover.sprite = this.spriteCovers.Where(s => s.name == cover + "_0").FirstOrDefault();
		// Every label in each array gets the same text.
		this.txtPositive.ToList().ForEach(t => t.SetText(positiveButtonText));
		this.txtNegative.ToList().ForEach(t => t.SetText(negativeButtonText));

		// Yes
		this.btnPositive.Clear();
		this.btnPositive.OnClickEvent += OnClickEvent;
		if (OnPositiveButtonClickListener != null) {
			this.btnPositive.OnClickEvent += OnPositiveButtonClickListener;
		}
		
		// No
		this.btnNegative.Clear();
		this.btnNegative.OnClickEvent += OnClickEvent;
		if (OnNegativeButtonClickListener != null) {
			this.btnNegative.OnClickEvent += OnNegativeButtonClickListener;
		}
		
		// Show
		StartCoroutine(ShowRoutine());
	}

	private void OnClickEvent(DialogButton button) {
		Dismiss();
	}

	private void SetVisibility(bool isVisible) {
		// Hiding touches only colliders and renderers, so button activity stays as the last show
		// set it.
		this.colliders.ForEach(c => c.enabled = isVisible);
		this.renderers.ForEach(r => r.enabled = isVisible);
		
		if (isVisible) {
			// START activates play, cancel and the cancel sprite; DUAL activates positive and
			// negative.
			this.btnPlay.gameObject.SetActive(this.type == Dialog.Type.START);
			this.btnCancel.gameObject.SetActive(this.type == Dialog.Type.START);
			this.btnPositive.gameObject.SetActive(this.type == Dialog.Type.DUAL);
			this.btnNegative.gameObject.SetActive(this.type == Dialog.Type.DUAL);
			this.spriteCancel.enabled = this.type == Dialog.Type.START;
		}
	}

	public void Show() {
		GameManager.instance.isShowingDialog = true;

		SetVisibility(true);
		SoundManager.instance.Play(SOUND_DIALOG);
		this.animator.SetTrigger("click");
	}
	
	public void Dismiss() {
		GameManager.instance.isShowingDialog = false;

		SetVisibility(false);
	}

	private IEnumerator ShowRoutine() {
		yield return new WaitForFixedUpdate();

		Show();
		// The overlay sits in front at order 10 and is polled every 0.5 s while an achievement is
		// showing, then drops behind at -1.
		this.spriteOverlay.sortingOrder = OVERLAY_SORTING_ORDER_FRONT;
		
		while (GameManager.instance.isShowingAchievement) {
			yield return new WaitForSeconds(0.5f);
		}

		this.spriteOverlay.sortingOrder = OVERLAY_SORTING_ORDER_BACK;
	}
}
