/*
 * Menu-switch button whose destination depends on GUIGlobals.individual at click time: individual
 * mode opens one menu, team mode the other. With back set, Escape triggers it too.
 */
using UnityEngine;

public class ButtonChangeMenuIndividualOrTeam : MonoBehaviour 
{
	public Menu current;
	public Menu changeToIndividual;
	public Menu changeToTeam;
	public bool back;
	
	
	void OnMouseUpAsButton()
	{
		if (ClickManager.instance) ClickManager.instance.Play();
		current.Deactivate();
		
		if (GUIGlobals.individual)
			changeToIndividual.Activate();
		else
			changeToTeam.Activate();
	}
	
	void Update()
	{
		if (back && Input.GetKeyDown(KeyCode.Escape))
		{
			OnMouseUpAsButton();
		}
	}
}
