using UnityEngine;

/// <summary>
/// Holds settings and race state in statics so they outlive scene loads.
/// </summary>
public class GUIGlobals : MonoBehaviour
{
	public static int track; 
	/// <summary>
	/// Instance fields are copied to statics in Start, so other scripts' Awake still sees the old
	/// statics.
	/// </summary>
	public bool _fullVersion = true;			// Use the unity ediotr to specify when you compile
	
	public static bool fullVersion;
	
	public static int [] adsWatchTargetForTrack;
	
	public static float particleMinimumFactor;			// Min. fraction of on the path particles, 1 - all particles on the path are new 
	public static float particleTurnFactor;				// Angle in radians times this value is the fraction of new on-path particles at maximum speed (on straight)
	public float _particleMinimumFactor = 0.2f;
	public float _particleTurnFactor = 100;
	
	public static bool debugShowButtons;	
	public bool _debugShowButtons;
	
	public static bool individual = false;		// If false, the race is team (2 vs. 2)
	public static bool [] humanControlledPlayers = null;

	public static int [] scores = new int[4];
	public static int [] teamScores = new int[2];
	public static int heat = 1;

	public static int difficulty = 0;
	
	public static float soundVolume = 1.0f;
	public static float musicVolume = 1.0f;
	public static float DefaultSoundVolume = 0.8f;
	public static float DefaultMusicVolume = 0.5f;

	public static bool trails = true;		// Whether to draw exit and turn trails
	
	public static int adsWatched = 0;
	
	void Awake () 
	{
		Application.targetFrameRate = 60;
		
		// Track (level)
		track = 0;
		
		// Individual or team
		individual = true;
		
		// Humans?
		humanControlledPlayers = new bool[4];
		// Defaults: player 0 is human, the other three are CPU.
		humanControlledPlayers[0] = PlayerPrefs.GetInt("human0",1) == 0 ? false : true;
		humanControlledPlayers[1] = PlayerPrefs.GetInt("human1",0) == 0 ? false : true;
		humanControlledPlayers[2] = PlayerPrefs.GetInt("human2",0) == 0 ? false : true;
		humanControlledPlayers[3] = PlayerPrefs.GetInt("human3",0) == 0 ? false : true;
		
		// Reset results
		scores = new int[4];
		teamScores = new int[2];
		
		heat = 1;
		difficulty = PlayerPrefs.GetInt("difficulty",0);
		
		soundVolume = PlayerPrefs.GetFloat("sound_volume",DefaultSoundVolume);
		musicVolume = PlayerPrefs.GetFloat("music_volume",DefaultMusicVolume);
		
		trails = PlayerPrefs.GetInt("trails",1) == 0 ? false : true;
		
		adsWatched = PlayerPrefs.GetInt("adsWatched", 0);
		
		// Ads needed to unlock tracks 0..3; track 0 is always open.
		adsWatchTargetForTrack = new int[4];
		adsWatchTargetForTrack[0] = 0;
		adsWatchTargetForTrack[1] = 10;
		adsWatchTargetForTrack[2] = 50;
		adsWatchTargetForTrack[3] = 100;
	}
	
	/// <summary>
	/// Static so the SDKs are initialised only once, even though GUIGlobals is created again on
	/// every scene load.
	/// </summary>
	static bool vungleInitialized = false;
	
	void Start()
	{
		particleMinimumFactor = _particleMinimumFactor;
		particleTurnFactor = _particleTurnFactor;
		debugShowButtons = _debugShowButtons;
		fullVersion = _fullVersion;
		
		if (!vungleInitialized)
		{
			Vungle.init("VUNGLE_ANDROID_APP_ID", "VUNGLE_IOS_APP_ID");
			vungleInitialized = true;
			AdMobAndroid.init("ADMOB_PUBLISHER_ID");
		}
	}
	
	void OnEnable()
	{
		VungleAndroidManager.onCachedAdAvailableEvent += onCachedAdAvailableEvent;
	}
	
	void OnDisable()
	{	VungleAndroidManager.onCachedAdAvailableEvent -= onCachedAdAvailableEvent;
	}
	
	void onCachedAdAvailableEvent()
	{
	}
}
