/*
 * Makes a sprite open a start dialog for its game type and start the game scene when the dialog's
 * positive button is pressed. Start makes sure the dialog exists, subscribes to shared input and
 * begins an endless chain of indicator animations. OnDestroy unsubscribes and stops that chain.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class GameTrigger : MonoBehaviour {

	private const string INDICATOR_TRIGGER_NAME = "indicate";
	private const float INDICATOR_DELAY_SECONDS = 10f;

	public GameType gameType;

	private Animator animator;
	private string spriteName = "GameTriggerSprite";
	
	private void Start () {
		DialogManager.instance.Init();

		Singleton<InputManager>.instance.OnClickEvent += OnClickEvent;
		this.animator = GetComponent<Animator>();

		StartCoroutine(IndicatorRoutine());
	}
	
	private void OnClickEvent(GameObject obj, TouchEvent e) {
		// Reacts on release to any clicked object whose name contains GameTriggerSprite. The keys
		// use gameType+1; for example, value 2 gives dia_game_03_start_title and cover
		// Game_03_start. The negative listener is null, so cancel only dismisses the dialog.
		if (obj != null && obj.name.Contains(this.spriteName) && e == TouchEvent.UP) {

			// Dialog
			DialogManager.instance.CreateStartDialog(Singleton<LanguageManager>.instance.GetString("dia_game_0" + ((int)this.gameType+1) + "_start_title"),
			                                    Singleton<LanguageManager>.instance.GetString("dia_game_0" + ((int)this.gameType+1) + "_start_message"),
			                                    "Game_0" + ((int)gameType+1) + "_start",
			                                    OnPostiveButtonClickEvent,
			                                    null
			                                    );
		}
	}

	private void OnDestroy() {
		if (Singleton<InputManager>.instance != null) {
			Singleton<InputManager>.instance.OnClickEvent -= OnClickEvent;
		}
		StopAllCoroutines();
	}

	private void OnPostiveButtonClickEvent(DialogButton button) {
		GameManager.instance.StarGameScene();
	}
	
	private IEnumerator IndicatorRoutine() {
		if (this.animator != null) {
			// Each run waits 7.5 to 12.5 s, fires the indicate trigger and starts a fresh copy of
			// itself.
			yield return new WaitForSeconds(Random.Range(7.5f, 12.5f));
			this.animator.SetTrigger(INDICATOR_TRIGGER_NAME);

			StartCoroutine(IndicatorRoutine());
		}
	}
}
