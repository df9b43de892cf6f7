// Stand-in for the engine's audio types (AudioSource, AudioClip). Nothing is heard: a source only keeps
// its clip, volume and pitch, and counts as playing from Play until Stop (no clip ever ends by itself).
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }

		// A one-shot overlaps the source's own clip and leaves its state alone.
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AudioClip : Object
	{
	}
}
