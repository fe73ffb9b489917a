/*
 * Fills a TextMesh with the localized string for resourceId. It does this in Start, again on every
 * language change, and whenever the id is replaced. Text written with SetText is overwritten by
 * the next language change when an id is set.
 */
using UnityEngine;

[RequireComponent (typeof (TextMesh))]
public class MultiLanguageText : MonoBehaviour {
    public string resourceId;

    public TextMesh textMesh { get; private set; }

	// Use this for initialization
	void Start () {
        textMesh = GetComponent<TextMesh>();
        Singleton<LanguageManager>.instance.OnLanguageChangedEvent += OnLanguageChanged;
        Invalidate();
	}

    void OnDestroy() {
        if (Singleton<LanguageManager>.instance != null) {
            Singleton<LanguageManager>.instance.OnLanguageChangedEvent -= OnLanguageChanged;
        }
    }

    public void Invalidate() {
        // Fetching the TextMesh here as well lets SetResourceId work when it is called before
        // Start.
        if (textMesh == null) {
            textMesh = GetComponent<TextMesh>();
        }
        // A null or empty id leaves the current text unchanged.
        if (resourceId != null && resourceId != string.Empty) {
            textMesh.text = Singleton<LanguageManager>.instance.GetString(resourceId);
        }
        
    }

    public void SetResourceId(string resourceId) {
        this.resourceId = resourceId;
        Invalidate();
    }

    public void SetText(string text) {
        textMesh.text = text;
    }

    private void OnLanguageChanged(Language language) {
        Invalidate();
    }
}
