using UnityEngine;

public class HeatLabel : MonoBehaviour
{
	void Start()
	{
		// Shows the heat as a count out of all the heats.
		GetComponent<TextMesh>().text = LanguageManager.GetString("TRK_HEAT") + " " + GUIGlobals.heat + "/" + RaceControl.heatsCount;
	}
}
