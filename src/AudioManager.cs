/*
 * Drives engine, crash, dirt and applause audio for four bikes, each owning slot 0–3 in parallel
 * AudioSource arrays. Start staggers each bike's idle engine, scheduling the loop clip to begin
 * exactly when the intro clip ends; MotorcycleStart swaps to the run clips the same way.
 * SuspendSound starts per-bike fade coroutines. ResumeSound bumps resumeCount, which ends any
 * running fade, then restores volumes and restarts the loops at random offsets.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;
	
	public AudioSource[] audioSourcesBegin;
	public AudioSource[] audioSourcesLoop;
	public AudioSource[] audioSourcesCrash;
	public AudioSource[] audioSourcesCrashBand;
	public AudioSource[] audioSourcesDirt;

	public AudioClip startBegin;
	public AudioClip startLoop;
	public AudioClip runBegin;
	public AudioClip runLoop;
	
	public AudioClip tapeClip;
	public AudioClip[] motorcycleCrashClips;
	public AudioClip[] bandCrashClips;
	
	public AudioSource applause;
	public AudioSource tape;
	
	public AnimationCurve velocityPitch;
	
	public float maxDelay = 1.0f;
	public float fadeOutSpeed = 1.0f;
	public float maxCrashBandVolumeAtVelocity = 5.0f;
	public float maxCrashMotorcycleVolumeAtVelocity = 1.0f;
	
	/// <summary>
	/// Fade coroutines snapshot this counter and stop as soon as it changes.
	/// </summary>
	private int resumeCount;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		// Indexes 0–3 directly, so every source array needs at least four entries.
		for(int i = 0; i < 4; i++) 
		{
			StartCoroutine(SleepRandomlyAndStartSound(i));
			
			// Volumes
			audioSourcesBegin[i].volume = GUIGlobals.soundVolume;
			audioSourcesLoop[i].volume = GUIGlobals.soundVolume;
			audioSourcesCrash[i].volume = GUIGlobals.soundVolume;
			audioSourcesCrashBand[i].volume = GUIGlobals.soundVolume;
					
			// A random start offset keeps the four dirt sources from playing the clip in step;
			// each source needs a clip assigned.
			audioSourcesDirt[i].time = Random.Range(0,audioSourcesDirt[i].clip.length);
		}
	}
	
	IEnumerator SleepRandomlyAndStartSound(int i)
	{
		yield return new WaitForSeconds(Random.Range(0.0f,maxDelay));
		
		// One dspTime reading serves both schedules. With a 1.5 s startBegin, the loop starts
		// exactly 1.5 s after the intro, with no gap.
		double t0 = AudioSettings.dspTime;
		
		// If the sources were destroyed during the random wait, nothing is scheduled.
		if (audioSourcesBegin[i] == null || audioSourcesLoop[i] == null) yield break;
		
		audioSourcesBegin[i].clip = startBegin;
		audioSourcesBegin[i].PlayScheduled(t0);
		
		audioSourcesLoop[i].clip = startLoop;
		audioSourcesLoop[i].PlayScheduled(t0 + startBegin.length);
	}
	
	public void MotorcycleStart(int index)
	{
		double t = AudioSettings.dspTime;
		
		// Stopping first also cancels a loop still scheduled from the idle sequence, so it cannot
		// play over the run clips.
		audioSourcesBegin[index].Stop ();
		audioSourcesLoop[index].Stop ();
		
		audioSourcesBegin[index].clip = runBegin;
		audioSourcesBegin[index].PlayScheduled(t);
		
		audioSourcesLoop[index].clip = runLoop;
		audioSourcesLoop[index].PlayScheduled(t + runBegin.length);
	}
	
	/// <summary>
	/// Lowers all four voices for one bike every frame until all reach zero; then clamps them so
	/// none is left negative. A later ResumeSound ends the fade, so the volumes it restores stay.
	/// </summary>
	IEnumerator _MotorcycleFadeOut(int index)
	{
		int resumes = resumeCount;
		while(resumes == resumeCount && audioSourcesBegin[index] != null && audioSourcesLoop[index] != null)
		{
			// Clamp01 caps each step at full volume. At fadeOutSpeed 1 and 60 fps, each step is
			// about 0.0167, so a volume of 0.8 fades in about 0.8 s.
			audioSourcesBegin[index].volume -= Mathf.Clamp01(Time.deltaTime * fadeOutSpeed);
			audioSourcesLoop[index].volume -= Mathf.Clamp01(Time.deltaTime * fadeOutSpeed);
			audioSourcesCrash[index].volume -= Mathf.Clamp01(Time.deltaTime * fadeOutSpeed);
			audioSourcesCrashBand[index].volume -= Mathf.Clamp01(Time.deltaTime * fadeOutSpeed);
			if (audioSourcesBegin[index].volume <= 0.0f && audioSourcesLoop[index].volume <= 0.0f && audioSourcesCrash[index].volume <= 0.0f && audioSourcesCrashBand[index].volume <= 0.0f)
			{
				audioSourcesBegin[index].volume = 0.0f;
				audioSourcesLoop[index].volume = 0.0f;
				audioSourcesCrash[index].volume = 0.0f;
				audioSourcesCrashBand[index].volume = 0.0f;
				yield break;
			}
			yield return null;
		}
	}
	
	public void ApplausePlay()
	{
		applause.volume = GUIGlobals.soundVolume;
		applause.Play ();
	}

	IEnumerator _ApplauseFadeOut()
	{
		// Ends quietly if the applause source is destroyed mid-fade.
		while(applause != null)
		{
			applause.volume -= Mathf.Clamp01(Time.deltaTime * fadeOutSpeed);
			if (applause.volume <= 0.0f)
			{
				applause.volume = 0.0f;
				yield break;
			}
			yield return null;
		}
	}
	
	public void ApplauseFadeOut()
	{
		StartCoroutine(_ApplauseFadeOut());
	}
	
	public void MotorcycleFadeOut(int index)
	{
		StartCoroutine(_MotorcycleFadeOut(index));
	}
	
	public void SuspendSound()
	{
		for(int i = 0; i < 4; i++) 
		{
			// Only fades the sources; it never stops them, so they keep playing silently until
			// ResumeSound.
			MotorcycleFadeOut (i);
		}
	}
	
	public void ResumeSound()
	{
		// Incremented before the volumes are restored, so a running fade sees the change at its
		// next check and stops.
		resumeCount++;
		for(int i = 0; i < 4; i++) 
		{
			if (audioSourcesBegin[i] == null || audioSourcesLoop[i] == null) continue;
			// Only the loop restarts; the intro source stays stopped.
			audioSourcesBegin[i].Stop ();
			audioSourcesBegin[i].volume = GUIGlobals.soundVolume;
			audioSourcesLoop[i].volume = GUIGlobals.soundVolume;
			audioSourcesLoop[i].Play ();
			if (audioSourcesLoop[i].clip != null)
			{
				audioSourcesLoop[i].time = Random.Range(0,audioSourcesLoop[i].clip.length);
			}
		}
	}
	
	public void PlayTapeSound()
	{
		// Keeps a repeated call from restarting the tape clip while it plays.
		if (!tape.isPlaying)
		{
			tape.Play();
		}
	}
	
	public AudioClip GetRandomMotorcycleCrashClip()
	{
		// The integer Random.Range excludes its upper bound, so any element can be picked; an
		// empty array throws.
		return motorcycleCrashClips[Random.Range(0,motorcycleCrashClips.Length)];
	}
	
	public AudioClip GetRandomBandCrashClip()
	{
		return bandCrashClips[Random.Range(0,bandCrashClips.Length)];
	}
	
	public void SetLoopPitchFromVelocity(int index, float velocity)
	{
		audioSourcesLoop[index].pitch = velocityPitch.Evaluate(velocity);
	}
	
	public void SetDirtVolume(int index, float volume)
	{
		// The caller's volume is scaled by the global sound volume.
		audioSourcesDirt[index].volume = volume * GUIGlobals.soundVolume;
	}
}
