/*
 * Makes a tinted, offset copy of a text label as its shadow, parents the copy under the original,
 * and keeps the copy's text the same as the original's. UpdateShadow copies the original's text
 * onto the shadow, whichever of the two objects runs it.
 */
using UnityEngine;
public class LabelShadow : MonoBehaviour {
    public Vector3 shadowLocalOffset;
    public Color shadowColor;
    
    [HideInInspector]
    public bool once;
    [HideInInspector]
    public TextMesh parentTextMesh;
    [HideInInspector]
    public TextMesh shadowTextMesh;
    public bool specialShader;
    void OnLanguageChange() {
        UpdateShadow();
    }
    void OnDestroy() {
        LanguageManager.LanguageChangeEvent -= OnLanguageChange;
    }
    void Start() {
        // The clone runs this branch: it only listens for language changes and drops any
        // CreditsContent it inherited.
        if(once) {
            LanguageManager.LanguageChangeEvent += OnLanguageChange;
            CreditsContent cc = GetComponent<CreditsContent>();
            if(cc)
                Destroy(cc);
            return;
        }
        // Set before cloning so the copy inherits true and does not clone itself again.
        once = true;
        GameObject go = (GameObject)Instantiate(gameObject);
        go.name = gameObject.name + " (shadow)";
        Transform goTrs = go.transform;
        goTrs.parent = transform.parent;
        goTrs.localPosition = transform.localPosition + shadowLocalOffset;
        goTrs.localRotation = transform.localRotation;
        goTrs.localScale = transform.localScale;
        if(specialShader)
            go.GetComponent<Renderer>().material.SetColor("_Color", shadowColor);
        else
            go.GetComponent<TextMesh>().color = shadowColor;
        go.GetComponent<LabelShadow>().parentTextMesh = GetComponent<TextMesh>();
        shadowTextMesh = go.GetComponent<TextMesh>();
        // Reparenting comes last; Unity keeps the world pose, so the offset set above stays in
        // place under the original.
        goTrs.parent = transform;// will make more sense if done this way
    }
    public void UpdateShadow() {
        if(parentTextMesh != null) {
            GetComponent<TextMesh>().text = parentTextMesh.text;
        }
        else
        if(shadowTextMesh!=null)
            shadowTextMesh.text = GetComponent<TextMesh>().text;
    }
}
