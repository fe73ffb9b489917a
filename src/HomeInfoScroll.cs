/*
 * Scrolls this object vertically by dragging, starting from a press on a collider whose name
 * contains "ScrollCollider". The upper limit depends on the current language and is recomputed
 * whenever the language changes.
 */
using UnityEngine;

public class HomeInfoScroll : MonoBehaviour {
    [System.Serializable]
    public class Setup {
        public Language language = Language.DE;
        public float range = 2000;
    }

    public Setup[] setup = new Setup[2];



    private InputManager IM;
    private Vector3 origPos;
    private float endPositionY;

    private Vector3 startPositionScroll;
    private LanguageManager LM;
    private bool isInputEnabled = true;



    /// <summary>
    /// Uses the range of the first setup entry matching the current language, and falls back to the
    /// first entry otherwise.
    /// </summary>
    public float CalculateRange() {
        Language lang = LM.GetLanguage();
        foreach (var s in setup) {
            if (s.language == lang) {
                return s.range;
            }
        }
        return setup[0].range;
    }

    private bool isScrollMode = true;
    void Start() {
        IM = Singleton<InputManager>.instance;
        LM = Singleton<LanguageManager>.instance;
        origPos = transform.position;
        startPositionScroll = origPos;
        OnLangChanged(LM.GetLanguage());
        LM.OnLanguageChangedEvent += OnLangChanged;
        IM.OnClickEvent += OnClick;
        IM.OnMoveEvent += OnMove;
    }
    void OnDestroy() {
        if (IM != null) {
            IM.OnClickEvent -= OnClick;
            IM.OnMoveEvent -= OnMove;
        }
        if (LM != null) {
            LM.OnLanguageChangedEvent -= OnLangChanged;
        }
    }

    private void OnClick(GameObject obj, TouchEvent e) {

        if (!gameObject.activeSelf) {
            return;
        }

        if (!isInputEnabled) {
            return;
        }

        // Only a press on an object named with "ScrollCollider" starts scrolling and records the
        // start position; any release, anywhere, stops it.
        if (obj != null && obj.name.Contains("ScrollCollider") && e == TouchEvent.DOWN) {
            isScrollMode = true;
            if (transform != null) {
                startPositionScroll = transform.position;
            }
        } else if (e == TouchEvent.UP) {
            isScrollMode = false;
        }
    }


    private void OnMove(Vector3 posDelta) {

        if (!gameObject.activeSelf) {
            return;
        }

        if (!isInputEnabled) {
            return;
        }

        // The drag is applied only when the new y lies strictly between 0 and endPositionY. A move
        // outside this range is ignored rather than clamped, so the object stays at its last
        // accepted y.
        if (isScrollMode && (startPositionScroll.y + posDelta.y > 0) && (startPositionScroll.y + posDelta.y < endPositionY)) {
            transform.position = new Vector3(transform.position.x, startPositionScroll.y + posDelta.y, transform.position.z);
        }
    }

    private void OnLangChanged(Language lang) {
        // For example, an original y of 0 and a range of 2000 give an upper limit of 2000.
        endPositionY = origPos.y + CalculateRange();
    }

}
