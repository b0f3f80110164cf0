// Stand-in for the Unity engine: audio sources, clips and the mixer. No sound is output; only the play time runs.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float level = 1;
		public float time;
		public bool loop;
		public bool playOnAwake = true;
		public AudioMixerGroup outputAudioMixerGroup;
		// Host side: the last clip played with PlayOneShot.
		public AudioClip lastOneShot;

		public bool isPlaying { get; private set; }

		public float volume { get => level; set => level = Mathf.Clamp01(value); }

		public void Play()
		{
			isPlaying = true;
			time = 0;
		}

		public void Stop() => isPlaying = false;

		public void PlayOneShot(AudioClip clip, float volumeScale = 1) => lastOneShot = clip;

		internal void Advance(float dt)
		{
			if (!isPlaying || clip == null)
				return;
			time += dt;
			if (time < clip.length)
				return;
			isPlaying = loop;
			time = loop ? time % clip.length : 0;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}

	public class AudioMixer : Object
	{
		Dictionary<string, float> values = new Dictionary<string, float>();

		/// <summary>
		/// Any name is stored and true always comes back here, unlike Unity, which returns false
		/// for a name the mixer does not expose.
		/// </summary>
		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}
}
