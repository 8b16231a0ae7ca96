/*
 * Treats the TextMesh's starting text as a key, swaps in the localized string, and repeats the
 * lookup whenever the language changes. ExternalReload re-reads the current text as a new key.
 */
using UnityEngine;
public class LocalisedTextMesh : MonoBehaviour {
    string key;
    public void ExternalReload() {
        TextMesh tm = GetComponent<TextMesh>();
        key = tm.text;
        tm.text = LanguageManager.GetString(key);
    }
    void Reload() {
        TextMesh tm = GetComponent<TextMesh>();
        if(key==null)
            key = tm.text;
        tm.text = LanguageManager.GetString(key);
    }
    void OnLanguageChange() {
        if(this==null)
            return;
        Reload();
    }
    void Start() {
        Reload();
        LanguageManager.LanguageChangeEvent += OnLanguageChange;
    }
    void OnDestroy() {
        LanguageManager.LanguageChangeEvent -= OnLanguageChange;
    }
}
