/*
 * Looks up localized strings in XML text assets loaded from Resources at
 * Strings/Strings_<language>. It reads the text of the string element whose name attribute equals
 * the key. If the key is missing, GetString tries the other languages in ordinal order, wrapping
 * around, and returns null once all have failed.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System;

public static class ResourceHelper{

    private static string GetStringFromXML(string key, TextAsset file) {
        string result = null;

        XmlDocument xmlDoc = new XmlDocument();
        // The whole asset is parsed again on every lookup.
        MemoryStream stream = new MemoryStream(file.bytes);
        XmlReader reader = XmlReader.Create(stream);
        xmlDoc.Load(reader);
        try {
            // A missing node makes InnerText throw, and the catch turns that into null. On
            // success, the escaped newline and quote sequences are unescaped.
            result = xmlDoc.SelectSingleNode("resources/string[@name='" + key + "']").InnerText;
            result = result.Replace("\\n", "\n");
            result = result.Replace("\\\"", "\"");
        } catch (Exception) {
            return null;
        }
        return result;
    }

    private static TextAsset GetTextAsset(Language language) {
        return Resources.Load("Strings/Strings_" + language.ToString(), typeof(TextAsset)) as TextAsset;
    }

    public static string GetString(string key, Language language) {
        int lIndex = (int)language;
        int attempts = 0;

        string result = null;

        TextAsset stringFile = GetTextAsset(language);
        // If no file exists for the requested language, English is read first, but the rotation
        // below still counts from the requested language.
        if (stringFile == null)
            stringFile = GetTextAsset(Language.EN);
        // Example: DE is asked for and the key is absent everywhere. DE fails and attempts becomes
        // 1; the index wraps from 2 to 0, so EN is tried. EN fails and attempts becomes 2; DE is
        // tried again. When that fails, attempts becomes 3, which exceeds 2, and null is returned.
        while (result == null) {
            if (stringFile != null) {
                result = GetStringFromXML(key, stringFile);
            }
            if (result != null) {
                return result;
            } else {
                attempts++;
                if (attempts > Enum.GetValues(typeof(Language)).Length) {
                    Debug.LogError("String resource with key \"" + key + "\" could not found!");
                    return null;
                }

                lIndex++;
                lIndex = lIndex == Enum.GetValues(typeof(Language)).Length ? 0 : lIndex;
                stringFile = GetTextAsset((Language) lIndex);
            }
        }
        return result;
    }
}
