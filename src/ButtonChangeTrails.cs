/*
 * Toggles the trails setting and saves it under "trails" as 1 or 0. It then refreshes a localised
 * label.
 */
using UnityEngine;

public class ButtonChangeTrails : MonoBehaviour 
{
	public LocalisedTextMesh trailsValue;
	
	void Start()
	{
		UpdateTrailsLabel();
	}

	void UpdateTrailsLabel()
	{
		// Writes a localisation key rather than display text. ExternalReload resolves it, and the
		// shadow is updated last so it matches the final text.
		trailsValue.GetComponent<TextMesh>().text = GUIGlobals.trails ? "OPT_ENABLED" : "OPT_DISABLED";
		trailsValue.ExternalReload();
		trailsValue.GetComponent<LabelShadow>().UpdateShadow();
	}
	
	void OnMouseUpAsButton()
	{
		if (ClickManager.instance) ClickManager.instance.Play();
		GUIGlobals.trails = !GUIGlobals.trails;
		
		UpdateTrailsLabel();
		
		PlayerPrefs.SetInt("trails",GUIGlobals.trails ? 1 : 0);
		PlayerPrefs.Save();
	}
}
