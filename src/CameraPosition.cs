/*
 * Sets the orthographic size from the screen aspect at start, so the visible half-width always
 * equals overallSize units.
 */
using UnityEngine;

public class CameraPosition : MonoBehaviour 
{
	public float overallSize = 7;
		
	void Start ()
	{
		GetComponent<Camera>().orthographicSize = ((float) Screen.height / Screen.width) * overallSize;
	}
}
