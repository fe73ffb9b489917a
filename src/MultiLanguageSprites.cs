/*
 * Shows one sprite from a list, the one for the current language, and swaps it whenever the
 * language manager raises its change event. A sprite matches when its name contains an underscore
 * followed by the language code, for example "_DE". If none matches, the first list entry is
 * shown.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class MultiLanguageSprites : MonoBehaviour {
    public List<SpriteRenderer> sprites;

	// Use this for initialization
	void Start () {
        Singleton<LanguageManager>.instance.OnLanguageChangedEvent += OnLanguageChanged;
        Invalidate();
	}

    void OnDestroy() {
        // The singleton getter returns null once its object has been destroyed, so this check
        // avoids touching a manager that is gone.
        if (Singleton<LanguageManager>.instance != null) {
            Singleton<LanguageManager>.instance.OnLanguageChangedEvent -= OnLanguageChanged;
        }
    }

    public void Invalidate() {
        SpriteRenderer sprite = GetSprites(Singleton<LanguageManager>.instance.GetLanguage());
        if (sprite != null) {
            // Enables the matched sprite and disables every other sprite in the list.
            sprites.ForEach(s => s.enabled = s == sprite);
        } else {
            Debug.LogError("No texture found for language " + Singleton<LanguageManager>.instance.GetLanguage().ToString());
        }
    }

    private SpriteRenderer GetSprites(Language language) {
        // A null or empty list returns null, so Invalidate logs an error and leaves every sprite
        // as it is.
        if (sprites == null || sprites.Count == 0) {
            Debug.LogError("Empty sprites");
            return null;
        }
        foreach (SpriteRenderer spr in sprites) {
            if (spr.name.Contains("_" + language.ToString())) {
                return spr;
            }
        }
        return sprites[0];
    }

    private void OnLanguageChanged(Language language) {
        Invalidate();
    }
}
