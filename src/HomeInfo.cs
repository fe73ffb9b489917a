/*
 * Builds an info dialog with one left-hand button per setup entry and shows the chosen entry's
 * content box. Opening starts from the navigation bar's info button and passes through an InfoLock
 * dialog, whose unlock event shows the content. A close button and the back key hide it again.
 * Picking an entry slides an arrow to its button, swaps the selected titles and content boxes, and
 * may open a localized web link or a mail draft through Special. The index currentInfoNr is shared
 * state between button creation and switching, so the previous entry can be deselected.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeInfo : MonoBehaviour {
    public List<GameObject> nonDialogObjects;

    public enum InfoType {
      PARENTS, TRAVEL, JETFRIENDS, TERMS, FEEDBACK, RECOMMEND, RATE, CAST, IMPRINT
    }

    [System.Serializable]
    public class InfoSetup {
        public InfoType type;
        public string resourceID;
        [HideInInspector]
        public DialogButton btn;
        [HideInInspector]
        public HomeInfoBtn infoBtn;
        public GameObject contentBox;
        /// <summary>
        /// Both link and mail can be enabled at once; HandleSpecial then opens the link first and
        /// the mail second.
        /// </summary>
        public Special special = new Special();

        public InfoSetup(InfoType typeInit, string resourceIDInit) {
            this.type = typeInit;
            this.resourceID = resourceIDInit;
        }
    }

    [System.Serializable]
    public class Special {
        public bool useLink;
        public SpecialLink[] linkSetup;
        public bool useMail;
        public Specialmail[] mailSetup;
        public void OpenLink() {
            SpecialLink.GetLinkForPlatfom(Application.platform, linkSetup).OpenLink();
        }
        public void OpenMail() {
            Specialmail.GetMailForPlatfom(Application.platform, mailSetup).OpenMailClient();
        }

        public static void HandleSpecial(Special special) {
            if (special.useLink) {
                special.OpenLink();
            }
            if (special.useMail) {
                special.OpenMail();
            }
        }
    }

    [System.Serializable]
    public class SpecialLink {
        public RuntimePlatform platform;
        public string link = "info_rating_link";
        /// <summary>
        /// Returns the first entry whose platform matches, and otherwise falls back to the first
        /// element. An empty array throws IndexOutOfRangeException.
        /// </summary>
        public static SpecialLink GetLinkForPlatfom(RuntimePlatform platform, SpecialLink[] linkList) {
            foreach (SpecialLink sLink in linkList) {
                if (sLink.platform == platform) {
                    return sLink;
                }
            }
            return linkList[0];
        }
        public void OpenLink() {
            // The link field is a language resource key, not a URL; the URL opened is the
            // localized string.
            Application.OpenURL(Singleton<LanguageManager>.instance.GetString(link));
        }
    }

    [System.Serializable]
    public class Specialmail {
        public RuntimePlatform platform;
        public string adress = "info_feedback_mail_adress";
        public string subject = "info_feedback_mail_subject";
        public string body = "info_feedback_mail_body";
        public static Specialmail GetMailForPlatfom(RuntimePlatform platform, Specialmail[] mailList) {
            foreach (Specialmail sMail in mailList) {
                if (sMail.platform == platform) {
                    return sMail;
                }
            }
            return mailList[0];
        }
        public void OpenMailClient() {
            // Address, subject and body are resource keys that are localized first; only subject
            // and body are escaped.
            string url = "mailto:" + Singleton<LanguageManager>.instance.GetString(adress) + "?subject=" + GetUrlEncoded(Singleton<LanguageManager>.instance.GetString(subject)) + "&body=" + GetUrlEncoded(Singleton<LanguageManager>.instance.GetString(body));
            Application.OpenURL(url);
        }
        private string GetUrlEncoded(string str) {
            string urlEnc = WWW.EscapeURL(str);
            urlEnc = urlEnc.Replace("+", "%20");
            return urlEnc;
        }
    }

    [SerializeField]
    public InfoSetup[] setup = new InfoSetup[] {
    new InfoSetup( InfoType.PARENTS,"info_parents_button"), 
        new InfoSetup( InfoType.TRAVEL,"info_travel_button"), 
     new InfoSetup( InfoType.TERMS,"info_terms_button"), 
     new InfoSetup( InfoType.FEEDBACK,"info_feedback_button"),
     new InfoSetup( InfoType.RECOMMEND,"info_recommend_button"),
     new InfoSetup( InfoType.RATE,"info_rating_button"), 
     new InfoSetup( InfoType.CAST,"info_cast_button"),
     new InfoSetup( InfoType.IMPRINT,"info_imprint_button"),
  };

    private NavigationButton btnNavigationInfo;
    public InfoLock infoLock;

    public GameObject content;
    public DialogButton btnClose;

    public GameObject btnLeftPrefab;
    public GameObject btnPlaceholder;
    public Transform arrow;

    private bool visible;
    public bool debugSkipLock = true;

    private const int btnDistance = 45;
    private int currentInfoNr;


    private InputManager IM;
    void Start() {

        // This overrides any inspector value, so the info button goes through the lock dialog
        // unless something sets the flag later.
        debugSkipLock = false;

        NavigationBar navi = FindObjectOfType<NavigationBar>();
        btnNavigationInfo = navi.btnInfo;
        btnNavigationInfo.OnClickEvent += OnInfoClickEvent;

        btnClose.OnClickEvent += OnCloseBtn;

        infoLock.OnUnlockEvent += OnUnlock;

        // CreateBtns needs the setup array and prefab references and ends by selecting entry 0. It
        // runs before Show(false) so the whole dialog starts hidden.
        CreateBtns();

        Show(false);

        IM = Singleton<InputManager>.instance;
        IM.OnBackPressedEvent += OnBackPress;
    }
    void OnDestroy() {
        if (btnNavigationInfo != null) {
            btnNavigationInfo.OnClickEvent -= OnInfoClickEvent;
        }
        if (IM != null) {
            IM.OnBackPressedEvent -= OnBackPress;
        }
    }
    private void OnBackPress() {
        OnCloseBtn(null);
    }

    private void OnCloseBtn(DialogButton button) {
        Show(false);
    }

    private void OnInfoClickEvent(NavigationButton button) {
        if (visible) {
            return;
        }
        // When skipping the lock, OnUnlock is called directly, which is the same path InfoLock's
        // unlock event takes.
        if (!debugSkipLock) {
            infoLock.Show();
        } else {
            OnUnlock();
        }
    }


    private void OnUnlock() {
        Show(true);
    }

    /// <summary>
    /// Shows or hides the dialog content and toggles the nonDialogObjects the other way, so they
    /// are hidden while the dialog is open.
    /// </summary>
    private void Show(bool isActive) {
        visible = isActive;
        content.SetActive(isActive);
        nonDialogObjects.ForEach((o) => { o.SetActive(!isActive); });

        if (isActive) {
            NavigationIntro intro = FindObjectOfType<NavigationIntro>();
            if (intro != null && intro.isPlaying) {
                intro.OnPreClick();
            }
        }

    }

    private void CreateBtns() {
        for (int i = 0, n = setup.Length; i < n; i++) {
            GameObject btn = (GameObject)Instantiate(btnLeftPrefab, btnPlaceholder.transform.position, Quaternion.identity);
            btn.transform.parent = btnPlaceholder.transform.parent;
            // Buttons stack downward from the placeholder, btnDistance units apart: entry 2 sits
            // 90 units below it.
            btn.transform.position = new Vector3(btnPlaceholder.transform.position.x, btnPlaceholder.transform.position.y - i * btnDistance, btnPlaceholder.transform.position.z);
            DialogButton dBtn = btn.GetComponent<DialogButton>();
            HomeInfoBtn infoBtn = btn.GetComponent<HomeInfoBtn>();
            setup[i].infoBtn = infoBtn;
            infoBtn.SetResourceID(setup[i].resourceID);

            setup[i].btn = dBtn;
            dBtn.OnClickEvent += OnInfoBtnClick;
            if (setup[i].contentBox != null) {
                setup[i].contentBox.SetActive(false);
            }
            infoBtn.SetSelected(false);
        }

        // With currentInfoNr still 0, this selects the first entry. It also runs that entry's
        // Special, so a link or mail configured on it opens during Start.
        SwitchInfo(currentInfoNr);
    }


    private void OnInfoBtnClick(DialogButton btn) {
        for (int i = 0, n = setup.Length; i < n; i++) {
            if (setup[i].btn == btn) {
                SwitchInfo(i);
            }
        }
    }

    /// <summary>
    /// Deselecting the old entry must come before selecting the new one. When nr equals
    /// currentInfoNr, the entry is turned off and then back on, so it ends selected.
    /// </summary>
    private void SwitchInfo(int nr) {
        // Only the arrow's y changes, to the row of the chosen button.
        StartCoroutine(PlaceArrow(new Vector3(arrow.position.x, setup[nr].infoBtn.transform.position.y, arrow.position.z)));
        setup[currentInfoNr].infoBtn.SetSelected(false);
        if (setup[currentInfoNr].contentBox != null) {
            setup[currentInfoNr].contentBox.SetActive(false);
        }
        setup[nr].infoBtn.SetSelected(true);
        if (setup[nr].contentBox != null) {
            setup[nr].contentBox.SetActive(true);
        }

        Special.HandleSpecial(setup[nr].special);


        currentInfoNr = nr;
    }

    private System.Collections.IEnumerator PlaceArrow(Vector3 targetPos) {
        Vector3 startPos = arrow.position;

        float t = 0;
        float durationHalf = 0.4f;

        while (t < 1.0f) {
            // Time.deltaTime is already scaled by timeScale, so the slide takes about 0.4 s at
            // normal speed and freezes while timeScale is 0.
            t += Time.deltaTime / durationHalf;
            arrow.position = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0f, 1f, t));
            yield return 0;
        }
        // Snaps to the exact target after the loop, once t has reached or passed 1.
        arrow.position = targetPos;
    }
}
