// Stand-in for UnityEngine.MonoBehaviour, its coroutines and Invoke (Unity 4).
// Really does: coroutines stepped by the frame loop (Engine.Frame): yield null, WaitForSeconds on scaled
// time, WaitForEndOfFrame, a yielded Coroutine or IEnumerator runs nested and the caller waits for it, a
// yielded WWW/AsyncOperation waits until isDone; started and stopped by name, by IEnumerator or by
// Coroutine; Invoke/CancelInvoke on scaled time. Coroutines of deactivated
// or destroyed objects stop. The Unity messages themselves are sent by Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Routine, Done }
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool finished;
		internal Wait wait;
		internal int yieldFrame;
		internal float resumeTime;
		internal Coroutine waitingFor;      // nested coroutine
		internal Func<bool> waitDone;       // WWW, AsyncOperation

		// Runs the routine up to its next yield and records what it waits for.
		internal void Step()
		{
			if (finished) return;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (finished) return;  // stopped from inside
			if (!more) { Finish(); return; }
			object y = routine.Current;
			yieldFrame = Time.frameCount;
			waitingFor = null; waitDone = null;
			if (y == null) wait = Wait.Frame;
			else if (y is WaitForSeconds ws) { wait = Wait.Seconds; resumeTime = Time.time + ws.seconds; }
			else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
			else if (y is Coroutine c) WaitFor(c);
			else if (y is IEnumerator e2) WaitFor(owner.StartCoroutine(e2));
			else if (y is WWW www) { wait = Wait.Done; waitDone = () => www.isDone; }
			else if (y is AsyncOperation op) { wait = Wait.Done; waitDone = () => op.isDone; }
			else wait = Wait.Frame;
		}

		void WaitFor(Coroutine c)
		{
			if (c == null || c.finished) { wait = Wait.Frame; return; }
			wait = Wait.Routine;
			waitingFor = c;
		}

		internal void Finish()
		{
			finished = true;
			Engine.coroutines.Remove(this);
			// a caller waiting on this one goes on at once
			foreach (var other in Engine.coroutines.ToArray())
				if (other.waitingFor == this && !other.finished) { other.waitingFor = null; other.Step(); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		public static void print(object message) { Debug.Log(message); }

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
			return e != null ? Begin(e, methodName) : null;
		}

		internal Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (destroyed || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine, methodName = methodName };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.coroutines.ToArray()) if (c.owner == (object)this && c.methodName == methodName) EndCoroutine(c);
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in Engine.coroutines.ToArray()) if (c.owner == (object)this && c.routine == routine) EndCoroutine(c);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) EndCoroutine(routine); }
		internal static void EndCoroutine(Coroutine c) { c.finished = true; Engine.coroutines.Remove(c); }

		// ---- invoke ----
		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time }); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == (object)this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }
	}
}
