/*
 * Rewinds the hint sequence to its first hint before switching from the current menu to the
 * target.
 */
using UnityEngine;

public class ButtonChangeMenuHowToPlay : MonoBehaviour
{
	public Menu current;
	public Menu changeTo;
	
	void OnMouseUpAsButton()
	{
		if (ClickManager.instance) ClickManager.instance.Play();
		HintsManager.instance.Restart();
		current.Deactivate();
		changeTo.Activate();
	}
}
