/*
 * Toggles the pause curtain through the pause button's handler, then disqualifies the remaining
 * racers.
 */
using UnityEngine;

public class ButtonRetire : MonoBehaviour {

	void OnMouseUpAsButton()
	{
		if (ClickManager.instance) ClickManager.instance.Play();
		ButtonPause.instance.OnMouseUpAsButton();
		RaceControl.instance.DisqualifyRest();
	}
}
