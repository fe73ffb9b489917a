/*
 * Keeps the chosen language as a preference, falling back to the device language when none is
 * saved, notifies listeners on change and looks up strings in the current language.
 */
using UnityEngine;

public class LanguageManager : Singleton<LanguageManager>
{
    #region [ Private Fields ]
    private static string PREF_LANGUAGE = "pref.language";
    #endregion

    #region [ Public Fields ]

    #endregion

    #region [ Public Methods ]
    public delegate void OnLanguageChangedListener(Language language);
    public event OnLanguageChangedListener OnLanguageChangedEvent;
    #endregion

    #region [ Unity Methods ]

    #endregion

    #region [ Private Methods ]
    #endregion

    #region [ Public Methods ]
    public Language GetLanguage()
    {
        return (Language)PlayerPrefs.GetInt(PREF_LANGUAGE, (int)GetSystemLanguage());
    }

    public void SetLanguage(Language language)
    {
        PlayerPrefs.SetInt(PREF_LANGUAGE, (int)language);

        if (OnLanguageChangedEvent != null)
        {
            OnLanguageChangedEvent(language);
        }
    }

    public string GetString(string key)
    {
        return ResourceHelper.GetString(key, GetLanguage());
    }

    private Language GetSystemLanguage()
    {
		// Reads the default Java locale's three-letter ISO language code through Unity's Android
		// Java bridge; "deu" maps to German, anything else to English.
		AndroidJavaObject locale = new AndroidJavaClass("java/util/Locale").CallStatic<AndroidJavaObject> ("getDefault");
		string language = locale.Call<string> ("getISO3Language");
		
		if(language.ToLower() == "deu")
		{
			return Language.DE;
		}
		
		return Language.EN;
    }
    #endregion
}
