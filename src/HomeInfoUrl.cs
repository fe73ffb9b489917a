/*
 * Makes a tappable object that opens a localized link or mail draft through HomeInfo.Special when
 * released. With multiLang set, it is visible and clickable only while the matching language is
 * active.
 */
using UnityEngine;

public class HomeInfoUrl : MonoBehaviour {

    public HomeInfo.Special setup;

    private InputManager IM;
    private LanguageManager LM;
    private BoxCollider coll;
    private bool initDone;

    public bool multiLang = true;
    public Language lang = Language.DE;
    private float zOrderCorrection = 90;

    void OnEnable() {
        Init();
    }

    /// <summary>
    /// The initDone guard keeps repeated OnEnable calls from shifting the collider again or
    /// subscribing twice.
    /// </summary>
    private void Init() {
        if (!initDone) {
            initDone = true;
            IM = Singleton<InputManager>.instance;
            coll = GetComponent<BoxCollider>();
            // Moves the collider's center 90 units toward negative z.
            coll.center = new Vector3(coll.center.x, coll.center.y, coll.center.z - zOrderCorrection);
            IM.OnClickEvent += OnClick;

            LM = Singleton<LanguageManager>.instance;
            LM.OnLanguageChangedEvent += OnLanguageChanged;
            OnLanguageChanged(LM.GetLanguage());
        }
    }

    void OnDestroy() {
        if (IM != null) {
            IM.OnClickEvent -= OnClick;
        }
        if (LM != null) {
            LM.OnLanguageChangedEvent -= OnLanguageChanged;
        }
    }

    private void OnLanguageChanged(Language language) {

        // With multiLang off, the renderer and collider are left as they are.
        if (multiLang) {
            bool visible = false;
            if (language == lang) {
                visible = true;
            }

            GetComponent<Renderer>().enabled = visible;
            GetComponent<Collider>().enabled = visible;
        }
    }

    private void OnClick(GameObject obj, TouchEvent e) {

        if (obj != null && obj == gameObject) {
            if (e == TouchEvent.UP) {
                HomeInfo.Special.HandleSpecial(setup);
            }
        }
    }
}
