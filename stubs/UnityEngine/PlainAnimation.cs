// Stand-in for the engine's animation types (Animator, RuntimeAnimatorController, Animation,
// AnimationState). Nothing is animated: the Animator keeps its parameters and the state last played;
// the Animation keeps its per-clip states (time, speed, length 0: no clip data), the clip last played
// and the ones queued after it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, int> ints = new Dictionary<string, int>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string stateName;

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { floats.TryGetValue(name, out float v); return v; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bools.TryGetValue(name, out bool v); return v; }

		// A trigger is a bool that stays set until reset (no state machine consumes it).
		public void SetTrigger(string name) { bools[name] = true; }
		public void ResetTrigger(string name) { bools[name] = false; }

		public void Play(string stateName) { this.stateName = stateName; }
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class AnimationState
	{
		public string name;
		public float time;
		public float speed = 1f;
		public float length;
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;
		List<string> queued = new List<string>();

		// The state of the named clip, made on first use.
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s))
					states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		// Without a name: the default clip (named "").
		public bool Play() { return Play(""); }

		public bool Play(string animation)
		{
			playing = animation;
			queued.Clear();
			this[animation].time = 0f;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }

		public AnimationState PlayQueued(string animation)
		{
			queued.Add(animation);
			return this[animation];
		}

		public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }

		public void Stop()
		{
			playing = null;
			queued.Clear();
			foreach (AnimationState s in states.Values)
				s.time = 0f;
		}

		public void Rewind()
		{
			foreach (AnimationState s in states.Values)
				s.time = 0f;
		}
	}
}
