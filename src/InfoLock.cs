/*
 * Runs a lock dialog that opens only after a two-finger vertical drag. The first multi-move event
 * of a press records the reference position. Once the drag has moved more than UNLOCK_DISTANCE in
 * y against that reference, the unlock event is raised and the dialog closes. Cancel and back
 * simply dismiss it.
 */
using UnityEngine;

public class InfoLock : MonoBehaviour {

    
    private InputManager IM;
    public MultiLanguageText txtTitle;
    public MultiLanguageText txtMessage;

    public GameObject content;
    public DialogButton btnCancel;

    public delegate void OnUnlock();
    public event OnUnlock OnUnlockEvent;

    private Animator animator;
    public const string SOUND_DIALOG = "Dialog";

    private Vector3 mutliMovePosOffset;
    private bool isMultiMoving;

    private const int UNLOCK_DISTANCE = 460;

    private bool isFirstMultiMove = true;
    void Start() {
        animator = GetComponent<Animator>();
        btnCancel.OnClickEvent += OnDialogBtnClickEvent;

        IM = Singleton<InputManager>.instance;
        IM.OnMultiMoveEvent += OnMultiMoveEvent;
        IM.OnMultiClickEvent += OnMultiClickEvent;
        IM.OnBackPressedEvent += OnBackPress;

        Dismiss();
    }
    void OnDestroy() {
        if (IM != null) {
            IM.OnMultiMoveEvent -= OnMultiMoveEvent;
            IM.OnMultiClickEvent -= OnMultiClickEvent;
            IM.OnBackPressedEvent -= OnBackPress;
        }
    }
    private void OnBackPress() {
        Dismiss();
    }
    private void OnDialogBtnClickEvent(DialogButton button) {
        Dismiss();
    }

    public void Show() {
        SetVisibility(true);
        Singleton<SoundManager>.instance.Play(InfoLock.SOUND_DIALOG);
        animator.SetTrigger("click");
    }

    public void Dismiss() {
        SetVisibility(false);
    }
    private void SetVisibility(bool visible) {
        content.SetActive(visible);
    }

    private void OnMultiClickEvent(GameObject obj, TouchEvent e) {
        // Any event other than DOWN stops tracking. Only UP arms the next move to record a fresh
        // reference.
        isMultiMoving = e == TouchEvent.DOWN;

        if (e == TouchEvent.UP) {
            isFirstMultiMove = true;
        }
    }

    private void OnMultiMoveEvent(Vector3 posDelta) {
        if (isMultiMoving) {
            if (isFirstMultiMove) {
                mutliMovePosOffset = posDelta;
                isFirstMultiMove = false;
            }
            // For example, a reference y of 10 and a current y of -455 give a deltaY of 465, which
            // is over 460 and unlocks.
            float deltaY = mutliMovePosOffset.y - posDelta.y;

            if (deltaY > UNLOCK_DISTANCE) {
                // Without a subscriber, nothing happens and tracking continues.
                if (OnUnlockEvent != null) {
                    // One drag unlocks once; the next drag starts with a new press.
                    isMultiMoving = false;
                    Unlock();
                }
            }
        }
    }

    public void Unlock() {
        OnUnlockEvent();
        Dismiss();
    }
}
