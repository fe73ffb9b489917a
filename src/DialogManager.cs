/*
 * A singleton that owns one Dialog, instantiated from the Prefabs/Dialog resource under its own
 * transform, and forwards both Create calls to it. Init returns early once a dialog is held, so
 * repeated calls still create only one dialog.
 */
using UnityEngine;

public class DialogManager : Singleton<DialogManager> {

	private Dialog dialog;

	private void Start () {
		Init();
	}

	public void Init() {
		if (this.dialog != null) {
			return;
		}

		GameObject d = Instantiate (Resources.Load<GameObject>("Prefabs/Dialog")) as GameObject;
		d.transform.parent = this.transform;
		d.name = "Dialog";

		this.dialog = d.GetComponentInChildren<Dialog>();
	}

	/// <summary>
	/// Both Create methods need Init to have run; before that, dialog is null.
	/// </summary>
	public void CreateDualDialog(string title, string message, string positiveButtonText, string negativeButtonText, string cover, DialogButton.OnClickListener OnPositiveButtonClickListener, DialogButton.OnClickListener OnNegativeButtonClickListener) {
		this.dialog.CreateDualDialog(title, message, positiveButtonText, negativeButtonText, cover, OnPositiveButtonClickListener, OnNegativeButtonClickListener);
	}

	public void CreateStartDialog(string title, string message, string cover, DialogButton.OnClickListener OnPositiveButtonClickListener, DialogButton.OnClickListener OnNegativeButtonClickListener) {
		this.dialog.CreateStartDialog(title, message, cover, OnPositiveButtonClickListener, OnNegativeButtonClickListener);
	}
}
