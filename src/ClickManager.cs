using UnityEngine;

/// <summary>
/// Plays the menu click sound; singleton set in Awake, buttons call it through instance.
/// </summary>
public class ClickManager : MonoBehaviour
{
	public static ClickManager instance;
	
	void Awake()
	{
		instance = this;
	}
	
	public void Play()
	{
		AudioSource _as = GetComponent<AudioSource>();
		_as.volume = GUIGlobals.soundVolume;
		_as.Play();
	}
}
