using UnityEngine;

/// <summary>
/// One music source kept across scene loads; the copy made when the menu loads again removes
/// itself, so the music goes on without a restart.
/// </summary>
public class BGMManager : MonoBehaviour
{
	public static BGMManager instance;
	
	public AudioClip menuMusic;
	public AudioClip inGameMusic;
	
	AudioSource _as;
	
	void Awake()
	{
		if (instance)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		_as = GetComponent<AudioSource>();
		DontDestroyOnLoad(gameObject);
	}
	
	void Update()
	{
		// Follows the setting every frame, so the music slider changes it while dragging.
		_as.volume = GUIGlobals.musicVolume;
	}
	
	public void PlayMenu()
	{
		Play(menuMusic);
	}
	
	public void PlayInGame()
	{
		Play(inGameMusic);
	}
	
	void Play(AudioClip clip)
	{
		// The clip only switches when the wanted one isn't already playing.
		if (_as.clip == clip && _as.isPlaying) return;
		_as.clip = clip;
		_as.volume = GUIGlobals.musicVolume;
		_as.Play();
	}
}
