/*
 * Forwards clicks to the hints manager, which plays the click sound and advances.
 */
using UnityEngine;

public class ButtonNextHint : MonoBehaviour 
{
	void OnMouseUpAsButton()
	{
		HintsManager.instance.Click();
	}
}
