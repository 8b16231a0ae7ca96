/*
 * Toggles whether player slot index is human or CPU and saves it as "human"+index. The label is
 * redrawn on start, on enable and after each click.
 */
using UnityEngine;

public class ButtonPlayerCPUSwitch : MonoBehaviour 
{
	public TextMesh txt;
	public int index;
	
	void Start()
	{
		UpdateText();
	}
	
	void OnMouseUpAsButton()
	{
		if (ClickManager.instance) ClickManager.instance.Play();
		GUIGlobals.humanControlledPlayers[index] = !GUIGlobals.humanControlledPlayers[index];
		
		PlayerPrefs.SetInt("human"+index,GUIGlobals.humanControlledPlayers[index] ? 1 : 0);
		PlayerPrefs.Save();
		
		UpdateText();
	}
	
	void UpdateText()
	{
		// humanControlledPlayers stays null until GUIGlobals.Awake runs, so an earlier call leaves
		// the label unchanged.
		if (txt != null && GUIGlobals.humanControlledPlayers != null)
		{
			txt.text = GUIGlobals.humanControlledPlayers[index] ? LanguageManager.GetString("UI_PLAYER") : LanguageManager.GetString("UI_CPU");
			LabelShadow shad = txt.GetComponent<LabelShadow>();
			if (shad) shad.UpdateShadow();
		}
	}
	
	void OnEnable()
	{
		UpdateText();
	}
}
