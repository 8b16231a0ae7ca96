using UnityEngine;

public class HeatLabel : MonoBehaviour
{
	void Start()
	{
		// Shows the heat as a count out of 15.
		GetComponent<TextMesh>().text = LanguageManager.GetString("TRK_HEAT") + " " + GUIGlobals.heat + "/15";
	}
}
