/*
 * Loads a semicolon-separated table into a static dictionary, keyed by the first column, with one
 * list entry per language column. The language index comes from PlayerPrefs or, on first run, from
 * the system language, and is saved whenever it changes. Changing language or reloading the table
 * raises LanguageChangeEvent so labels can refresh. GetString returns the key itself when there is
 * no table or the key is absent.
 */
using UnityEngine;
using System.Collections.Generic;
public class LanguageManager : MonoBehaviour {
    private static int languageCount = 1;
    private static int languageIndex;
    public TextAsset textAsset;
    private static Dictionary<string, List<string>> languagesTable;
    public delegate void LanguageChange();
    public static event LanguageChange LanguageChangeEvent;
    public static int GetCurrentLanguageIndex() {
        return languageIndex;
    }
    public static string GetCurrentLanguageName() {
        return GetString("_LANG");
    }
    public static int NextLanguage() {
        // Wraps around, so with three languages index 2 moves to 0.
        languageIndex = languageIndex + 1 >= languageCount ? 0 : languageIndex + 1;
        PlayerPrefs.SetInt("language", languageIndex);
        PlayerPrefs.Save();
        if (LanguageChangeEvent!=null)
            LanguageChangeEvent();
        return languageIndex;
    }
    public static int PreviousLanguage() {
        languageIndex = languageIndex - 1 < 0 ? languageCount - 1 : languageIndex - 1;
        PlayerPrefs.SetInt("language", languageIndex);
        PlayerPrefs.Save();
        if (LanguageChangeEvent!=null)
            LanguageChangeEvent();
        return languageIndex;
    }
    public static string GetString(string key) {
        List<string> texts;
        if (languagesTable!=null && languagesTable.TryGetValue(key, out texts)) {
            return texts[languageIndex];
        }
        return key;
    }
    public static void ReloadLanguageFile(TextAsset _textAsset) {
        string content = _textAsset.text;
        // -1 means the column count is not known yet; the first line fixes it.
        int strCount = -1;
        languagesTable = new Dictionary<string, List<string>>();
        content = content.Replace("\r", string.Empty);
        string[] lines = content.Split('\n');
        foreach(string l in lines) {
            string[] strings = l.Split(';');
            for(int j = 0; j < strings.Length; j++) {
                // A pipe in a cell stands for a line break in the shown text.
                strings[j] = strings[j].Replace("|", "\n");
            }
            if(strCount < 0) {
                strCount = strings.Length;
                // If the first line has no semicolon, the table stays empty.
                if(strCount <= 1)
                    break;
            }
            else if(strCount != strings.Length)
                continue;
            List<string> strs = new List<string>();
            for(int j = 1; j < strCount; j++) {
                strs.Add(strings[j]);
            }
            // The first line is stored as an entry too, and a key repeated on a later line makes
            // Dictionary.Add throw.
            languagesTable.Add(strings[0], strs);
        }
        // A key column plus four language columns gives five cells, so languageCount is 4.
        languageCount = strCount - 1;
        // A saved index that the loaded table has no column for is clamped to the last column.
        if (languageIndex >= languageCount)
            languageIndex = languageCount - 1;
        if (LanguageChangeEvent!=null)
            LanguageChangeEvent();
    }
    void Awake() {
        languageIndex = PlayerPrefs.GetInt("language", -1);
        if (languageIndex == -1) {
            switch (Application.systemLanguage) {
            case SystemLanguage.English:
                languageIndex = 0;
                break;
            case SystemLanguage.Danish:
                languageIndex = 1;
                break;
            case SystemLanguage.Polish:
                languageIndex = 2;
                break;
            case SystemLanguage.Russian:
                languageIndex = 3;
                break;
            case SystemLanguage.Swedish:
                languageIndex = 4;
                break;
            default:
                languageIndex = 0;
                break;
            }
            PlayerPrefs.SetInt("language", languageIndex);
            PlayerPrefs.Save();
        }
        ReloadLanguageFile(textAsset);
    }
}
