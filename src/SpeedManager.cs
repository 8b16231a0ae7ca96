/*
 * Applies the saved speed step on Awake; SetSpeed clamps the step to 0 to 2 and sets
 * Time.timeScale to 1, 1.25 or 1.5.
 */
using UnityEngine;
public class SpeedManager : MonoBehaviour {
	
	public void Awake()
	{
		int speedLevel = PlayerPrefs.GetInt("speed", 0);
		SetSpeed(speedLevel);
	}
	
	public static void SetSpeed(int speedLevel)
	{
		speedLevel = Mathf.Clamp(speedLevel, 0, 2);
		
		switch(speedLevel)
		{
			case 0:
				Time.timeScale =  1.0f;
				break;
			case 1:
				Time.timeScale =  1.25f;
				break;
			case 2:
				Time.timeScale =  1.5f;
				break;
		}
		
		
	}
}
