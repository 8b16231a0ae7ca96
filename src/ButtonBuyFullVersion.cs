/*
 * Pulses a store button by ±10% using real time, so it keeps pulsing at zero timeScale. The button
 * hides itself in the full version.
 */
using UnityEngine;

public class ButtonBuyFullVersion : MonoBehaviour {

	Transform _transform;

	void Start()
	{
		_transform = transform;
		if (GUIGlobals.fullVersion) gameObject.SetActive(false);
	}
	
	void Update()
	{
		_transform.localScale = Vector3.one * (1 + 0.1f*Mathf.Sin(4*Time.realtimeSinceStartup));
	}
	
	void OnMouseUpAsButton()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.galvelix.arcadespeedway");
	}
}
