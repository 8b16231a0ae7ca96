/*
 * A click plays the click sound, deactivates the current menu and activates the target. With back
 * set, Escape does the same.
 */
using UnityEngine;

public class ButtonChangeMenu : MonoBehaviour 
{
	public Menu current;
	public Menu changeTo;
	public bool back;
	
	
	void OnMouseUpAsButton()
	{
		if (ClickManager.instance) ClickManager.instance.Play();
		current.Deactivate();
		changeTo.Activate();
	}
	
	void Update()
	{
		if (back && Input.GetKeyDown(KeyCode.Escape))
		{
			OnMouseUpAsButton();
		}
	}
}
