/*
 * Quits the application on a back press, either at once or, when askBeforeExit is set, after a
 * two-button confirmation dialog. Start subscribes to the input singleton's back event and
 * OnDestroy unsubscribes. The exitDialogVisible flag stops repeated back presses from opening more
 * dialogs until a button closes the current one.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
	public bool askBeforeExit = true;

	private InputManager IM;
	private bool exitDialogVisible;

	void Start()
	{
		Singleton<DialogManager>.instance.Init();

		IM = Singleton<InputManager>.instance;
		IM.OnBackPressedEvent += OnBackPress;
	}

	void OnDestroy()
	{
		if( IM != null ) {
			IM.OnBackPressedEvent -= OnBackPress;
		}
	}

	private void OnBackPress()
	{
		if( !askBeforeExit ) {
			ExitApp();
			return;
		}

		if( !exitDialogVisible ) ShowExitDialog();
	}

	private void ShowExitDialog()
	{
		exitDialogVisible = true;
		// This is set back to true in OnExitDialogClosed, whichever button closes the dialog.
		IM.SetIgnoreNavLayer( false );

		Singleton<DialogManager>.instance.CreateDualDialog(
			Singleton<LanguageManager>.instance.GetString( "dia_exit_title" ),
			Singleton<LanguageManager>.instance.GetString( "dia_exit_message" ),
			Singleton<LanguageManager>.instance.GetString( "dia_exit_btn_play" ),
			Singleton<LanguageManager>.instance.GetString( "dia_exit_btn_exit" ),
			"Exit_app",
			OnPosDialogBtn,
			OnNegDialogBtn );
	}

	private void OnPosDialogBtn( DialogButton button )
	{
		OnExitDialogClosed();
	}

	private void OnNegDialogBtn( DialogButton button )
	{
		// The flag and input state are restored before quitting.
		OnExitDialogClosed();
		ExitApp();
	}

	private void OnExitDialogClosed()
	{
		IM.SetIgnoreNavLayer( true );
		exitDialogVisible = false;
	}

	public static void ExitApp()
	{
		Application.Quit();
	}
}
