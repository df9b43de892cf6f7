// Part of the stand-in for the Unity engine: its HOST INTERFACE (not Unity API) and the engine loop behind it.
// Unity runs the player loop itself; here the start program and the tests drive it:
//   Engine.SceneLoader = level => { ...create scene objects... };  // called when a level load happens
//   Engine.Frame(dt);  Engine.Run(seconds, dt);  Engine.Reset();  Engine.QuitRequested;
//   Engine.Downloads  counts WWW requests in flight.
//   Engine.SetPaused(bool)  sends OnApplicationPause(bool), as when the app goes to/comes from background.
// Really does: keeps the live objects, sends the MonoBehaviour messages by reflection (any access level,
// base classes too) in the engine's order, moves the rigid bodies after FixedUpdate, steps coroutines and
// invokes, destroys at the end of the frame, and performs level loads at the end of the frame. Everything
// runs on the caller's thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Creates scene n's objects when a level load of n happens (Application.LoadLevel/LoadLevelAsync).
		/// Objects created inside it get Awake/OnEnable after it returns, as a loaded scene's objects do.</summary>
		public static Action<int> SceneLoader;

		public static bool QuitRequested { get; internal set; }

		/// <summary>WWW requests in flight (their answers come on worker threads).</summary>
		public static int Downloads { get { return System.Threading.Volatile.Read(ref downloads); } }
		internal static int downloads;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		static bool deferring, quitSent;
		internal static int pendingLevel = -1;
		internal static AsyncOperation pendingOp;

		internal class Invocation { public MonoBehaviour owner; public string method; public float due; }

		// ---- host API ----

		/// <summary>One frame: advance Time, Start, FixedUpdate steps (each then moves the rigid bodies), Update,
		/// coroutines and invokes, LateUpdate, end-of-frame coroutines, end-of-frame destroys, pending level load.</summary>
		public static void Frame(float deltaTime = 1f / 30f)
		{
			Input.BeginFrame();
			Time.Advance(deltaTime);
			RunStarts();
			while (Time.timeScale > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				foreach (var mb in Behaviours()) if (mb.live && mb.started) Send(mb, "FixedUpdate");
				Rigidbody.Simulate(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			RunStarts();
			foreach (var mb in Behaviours()) if (mb.live && mb.started) Send(mb, "Update");
			RunInvokes();
			StepCoroutines(Coroutine.Wait.Frame);
			RunStarts();
			foreach (var mb in Behaviours()) if (mb.live && mb.started) Send(mb, "LateUpdate");
			StepCoroutines(Coroutine.Wait.EndOfFrame);
			RunDestroys();
			if (pendingLevel >= 0) LoadLevelNow();
			if (QuitRequested && !quitSent)
			{
				quitSent = true;
				foreach (var mb in Behaviours()) if (mb.live) Send(mb, "OnApplicationQuit");
			}
		}

		/// <summary>Frames for that many seconds of unscaled time.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			for (float t = 0f; t < seconds - deltaTime * 0.001f; t += deltaTime) Frame(deltaTime);
		}

		/// <summary>Sends OnApplicationPause(paused) to every live MonoBehaviour.</summary>
		public static void SetPaused(bool paused)
		{
			foreach (var mb in Behaviours()) if (mb.live) Send(mb, "OnApplicationPause", paused);
		}

		/// <summary>Destroys every object at once (no messages), resets Time, Input, the PlayerPrefs cache,
		/// the Resources registry, pending loads and the quit flag.</summary>
		public static void Reset()
		{
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			deferred.Clear();
			deferring = false;
			pendingLevel = -1;
			pendingOp = null;
			QuitRequested = quitSent = false;
			Application.loadedLevel = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.ResetCache();
			Resources.ResetRegistry();
		}

		// ---- objects ----

		internal static List<GameObject> SceneObjects()
		{
			var r = new List<GameObject>(objects.Count);
			foreach (var go in objects) if (go.InScene) r.Add(go);
			return r;
		}

		static List<MonoBehaviour> Behaviours()
		{
			var r = new List<MonoBehaviour>();
			foreach (var go in objects)
				if (go.InScene) foreach (var c in go.components) if (c is MonoBehaviour mb && !mb.destroyed) r.Add(mb);
			return r;
		}

		internal static void Created(GameObject go)
		{
			Register(go);
			RefreshHierarchy(go);
		}

		static void Register(GameObject go)
		{
			if (go.registered) return;
			go.registered = true;
			objects.Add(go);
			foreach (var child in go.transform.children) Register(child.gameObject);
		}

		// Sends Awake/OnEnable/OnDisable as the object's state asks (active in the scene, enabled).
		internal static void Refresh(MonoBehaviour mb)
		{
			if (!mb.go.registered) return;
			if (deferring && !mb.awoken) { if (!deferred.Contains(mb)) deferred.Add(mb); return; }
			if (!mb.awoken && Active(mb)) { mb.awoken = true; Send(mb, "Awake"); }
			bool want = Active(mb) && mb.enabledFlag;
			if (want && !mb.live) { mb.live = true; Send(mb, "OnEnable"); }
			else if (!want && mb.live) { mb.live = false; Send(mb, "OnDisable"); }
		}

		static bool Active(MonoBehaviour mb) { return !mb.destroyed && mb.go.InScene && mb.go.activeInHierarchy; }

		internal static void RefreshHierarchy(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					if (!go.activeInHierarchy) StopCoroutines(mb);
					Refresh(mb);
				}
			foreach (var child in go.transform.children.ToArray()) RefreshHierarchy(child.gameObject);
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (var c in coroutines.ToArray()) if (c.owner == (object)mb) MonoBehaviour.EndCoroutine(c);
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void RunDestroys()
		{
			foreach (var e in destroyQueue.ToArray())
			{
				if (e.Value > Time.time) continue;
				destroyQueue.Remove(e);
				if (e.Key) DestroyNow(e.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform t) Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) { EndBehaviour(mb); if (mb.awoken) Send(mb, "OnDestroy"); Forget(mb); }
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			var all = new List<GameObject>();
			Subtree(go, all);
			foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb) EndBehaviour(mb);
			foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
			var parent = go.transform.parentT;
			if (parent != null) parent.children.Remove(go.transform);
			foreach (var g in all)
			{
				foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) Forget(mb); }
				g.destroyed = true;
				objects.Remove(g);
			}
		}

		static void Subtree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (var c in go.transform.children) Subtree(c.gameObject, all);
		}

		static void EndBehaviour(MonoBehaviour mb)
		{
			StopCoroutines(mb);
			if (mb.live) { mb.live = false; Send(mb, "OnDisable"); }
		}

		static void Forget(MonoBehaviour mb)
		{
			StopCoroutines(mb);
			invokes.RemoveAll(i => i.owner == (object)mb);
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string), List<MethodInfo>> methodCache = new Dictionary<(Type, string), List<MethodInfo>>();

		static List<MethodInfo> Methods(Type type, string name)
		{
			var key = (type, name);
			if (methodCache.TryGetValue(key, out var list)) return list;
			list = new List<MethodInfo>();
			for (Type k = type; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
				foreach (var m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			return methodCache[key] = list;
		}

		// The method a message reaches: with a value, a one-parameter method that takes it, else one without parameters.
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			MethodInfo none = null, one = null;
			foreach (var m in Methods(type, name))
			{
				var ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; }
				else if (one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
			}
			return value != null ? one ?? none : none ?? one;
		}

		internal static bool Send(MonoBehaviour mb, string name, object value = null)
		{
			var m = FindMethod(mb.GetType(), name, value);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
				if (r is IEnumerator e && !mb.destroyed && mb.go.activeInHierarchy) mb.Begin(e, null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return true;
		}

		internal static bool SendToObject(GameObject go, string name, object value)
		{
			if (!go || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) any |= Send(mb, name, value);
			return any;
		}

		// ---- frame phases ----

		static void RunStarts()
		{
			foreach (var mb in Behaviours())
				if (mb.live && !mb.started) { mb.started = true; Send(mb, "Start"); }
		}

		static void StepCoroutines(Coroutine.Wait kind)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.finished) continue;
				bool ready = false;
				if (kind == Coroutine.Wait.Frame && c.yieldFrame < Time.frameCount)
				{
					if (c.wait == Coroutine.Wait.Frame) ready = true;
					else if (c.wait == Coroutine.Wait.Seconds) ready = Time.time >= c.resumeTime;
					else if (c.wait == Coroutine.Wait.Done) ready = c.waitDone();
				}
				else if (kind != Coroutine.Wait.Frame) ready = c.wait == kind;
				if (ready) c.Step();
			}
		}

		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (inv.due > Time.time || !invokes.Contains(inv)) continue;
				invokes.Remove(inv);
				if (!inv.owner) continue;
				if (!Send(inv.owner, inv.method)) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		// ---- levels ----

		static void LoadLevelNow()
		{
			int level = pendingLevel;
			var op = pendingOp;
			pendingLevel = -1;
			pendingOp = null;
			foreach (var go in SceneObjects())
				if (go.transform.parentT == null && !go.dontDestroyOnLoad && !go.destroyed) DestroyGameObject(go);
			Application.loadedLevel = level;
			deferring = true;
			try { SceneLoader?.Invoke(level); }
			finally { deferring = false; }
			var fresh = deferred.ToArray();
			deferred.Clear();
			foreach (var mb in fresh) Refresh(mb);
			foreach (var mb in Behaviours()) if (mb.live) Send(mb, "OnLevelWasLoaded", level);
			if (op != null) op.done = true;
		}
	}
}
