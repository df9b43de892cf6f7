// Stand-in for the engine's particle types (ParticleSystem, and Unity 4's legacy ParticleEmitter).
// No particle exists: they keep their settings, whether they were told to play, and how many particles
// they were told to emit.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float playbackSpeed = 1f;
		bool playing;
		bool paused;
		int emitted;

		public void Play() { playing = true; paused = false; }
		public void Pause() { paused = true; }
		public void Emit(int count) { emitted += count; }
	}

	public class ParticleEmitter : Component
	{
		int emitted;

		public void Emit(int count) { emitted += count; }
	}
}
