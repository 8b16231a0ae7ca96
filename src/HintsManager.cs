/*
 * Steps through a tutorial of hints, each an icon material plus a localisation key, shown in the
 * how-to-play menu. Click runs a coroutine that hides the menu and waits out its transition. It
 * then advances and either shows the next hint or, after the last, opens the main menu. inProgress
 * blocks overlapping clicks; Restart rewinds to the first hint.
 */
using UnityEngine;
using System.Collections;

public class HintsManager : MonoBehaviour 
{
	[System.Serializable]
	public class Hint
	{
		public Material iconMaterial;
		public string textKey;
	}
	
	public static HintsManager instance = null;
	
	public Menu howToPlayMenu;
	public Menu mainMenu;
	
	public Hint[] androidHintsFree;
	public Hint[] iOSHintsFree;
	public Hint[] mobileHintsFull;
	public Hint[] pcHintsFull;
	
	bool inProgress;
	/// <summary>
	/// Being static, the position survives scene reloads until Restart resets it.
	/// </summary>
	static int currentHint = 0;
	Hint[] hints;

	public LocalisedTextMesh hintTextMesh;
	public Renderer hintIcon;
		
	void Awake()
	{
		instance = this;
		inProgress = false;
		
		if (GUIGlobals.fullVersion)
		{
			// The hint array is chosen once here from fullVersion.
			hints = mobileHintsFull;
		}
		else
		{
			hints = androidHintsFree;
		}
	}
	
	IEnumerator NextHintCoroutine()
	{
		howToPlayMenu.Deactivate();
		// Waits for the deactivate transition plus a margin; with speed 2 that is 0.6 s.
		yield return new WaitForSeconds(1.0f/howToPlayMenu.speed + 0.1f);
		currentHint += 1;
		if (currentHint >= hints.Length)
		{
			mainMenu.Activate();
			inProgress = false;
			yield break;
		}
		hintTextMesh.GetComponent<TextMesh>().text = hints[currentHint].textKey;
		hintIcon.sharedMaterial = hints[currentHint].iconMaterial;
		hintTextMesh.ExternalReload();
		hintTextMesh.GetComponent<LabelShadow>().UpdateShadow();
		howToPlayMenu.Activate();
		yield return new WaitForSeconds(1.0f/howToPlayMenu.speed + 0.1f);
		inProgress = false;
	}
	
	public void Click()
	{
		if (ClickManager.instance) ClickManager.instance.Play();
		// The click sound still plays for clicks ignored during a transition.
		if (inProgress) return;
		inProgress = true;
		StartCoroutine(NextHintCoroutine());
	}
	
	public void Restart()
	{
		currentHint = 0;
		// Assumes the chosen hint array has at least one entry.
		hintTextMesh.GetComponent<TextMesh>().text = hints[currentHint].textKey;
		hintIcon.sharedMaterial = hints[currentHint].iconMaterial;
		hintTextMesh.ExternalReload();
		hintTextMesh.GetComponent<LabelShadow>().UpdateShadow();
	}
}
