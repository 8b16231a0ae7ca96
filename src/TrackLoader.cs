/*
 * Keeps a static reference to itself and plays menu music at start. LoadTrack plays this object's
 * sound at the sound volume, waits 1.5 seconds, switches to in-game music and loads the chosen
 * track.
 */
using UnityEngine;
using System.Collections;

public class TrackLoader : MonoBehaviour {
	
	public static TrackLoader instance;
	
	void Awake()
	{
		instance = this;
	}
	// Use this for initialization
	void Start () {
        if (BGMManager.instance)
            BGMManager.instance.PlayMenu();
	}

	IEnumerator WaitAndLoad()
	{
		AudioSource _as = GetComponent<AudioSource>();
		_as.volume = GUIGlobals.soundVolume;
		_as.enabled = true;
		yield return new WaitForSeconds(1.5f);
        if (BGMManager.instance)
            BGMManager.instance.PlayInGame();
		// Track indices 0 to 3 load scenes "track 1" to "track 4"; any other value loads nothing.
		if(GUIGlobals.track == 0)
		{
			Application.LoadLevel("track 1");
		}
		else if(GUIGlobals.track == 1)
		{
			Application.LoadLevel("track 2");
		}
		else if(GUIGlobals.track == 2)
		{
			Application.LoadLevel("track 3");
		}
		else if(GUIGlobals.track == 3)
		{
			Application.LoadLevel("track 4");
			
		}
	}
	public void LoadTrack()
	{
		StartCoroutine(WaitAndLoad());
	}
}
