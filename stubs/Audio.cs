// Stand-in for the game engine's sound types and animation curves. No sound is output: each source
// keeps what it would play (clip, volume, pitch, position) for the host to print.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = lengthSamples / (float)frequency };
		}
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Engine.unscaledTime; } }
	}

	/// <summary>Playback runs in unscaled time; a source that doesn't loop stops at its clip's end.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float _volume = 1f;
		public float pitch = 1f;
		public float time;
		public bool loop;
		public bool playOnAwake = true;
		bool playing;
		double startAt;

		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return playing; } }
		internal bool audible { get { return playing && enabled && gameObject.activeInHierarchy && AudioSettings.dspTime >= startAt; } }

		public void Play() { PlayScheduled(AudioSettings.dspTime); }

		public void PlayScheduled(double when)
		{
			if (clip == null) return;
			if (time >= clip.length) time = 0f;
			playing = true;
			startAt = when;
		}

		public void Stop()
		{
			playing = false;
			time = 0f;
		}

		internal override void OnBecameEnabled() { if (playOnAwake) Play(); }
		internal override void OnBecameDisabled() { Stop(); }

		internal void Advance(float dt)
		{
			if (!audible) return;
			time += dt * Math.Abs(pitch);
			if (time < clip.length) return;
			if (loop) time %= clip.length;
			else Stop();
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Linear between keys; the end values hold outside them.</summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float t)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
				}
			return keys[keys.Length - 1].value;
		}
	}
}
