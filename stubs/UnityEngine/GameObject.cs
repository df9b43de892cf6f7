// Stand-in for UnityEngine.GameObject (Unity 4).
// Really does: name, tag, layer, active state (activeSelf/activeInHierarchy, SetActive sending
// Awake/OnEnable/OnDisable), AddComponent (Awake/OnEnable at once when active), GetComponent(s) also in
// children/parents, FindGameObjectWithTag/FindGameObjectsWithTag over live active objects, and the messages
// SendMessage/BroadcastMessage found by reflection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool dontDestroyOnLoad;
		internal bool registered;
		internal bool isAsset;   // registered with Resources.Register: a prefab, never in the scene
		string tagName = "Untagged";

		/// <summary>
		/// Any int is accepted here, while Unity rejects a layer outside 0 to 31.
		/// Physics.LiveColliders shifts 1 by this value, and .NET masks an int shift count to five
		/// bits, so a layer of 32 tests the same bit as layer 0.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string is stored here, while Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			AddTransform(null);
			Engine.Created(this);
			if (components != null) foreach (var t in components) AddComponent(t);
		}

		// used by Instantiate: a bare copy (name, tag, layer, active flag, local transform), registered by the caller
		internal GameObject(GameObject src, Transform parent)
		{
			name = src.name;
			tagName = src.tagName;
			layer = src.layer;
			activeFlag = src.activeFlag;
			AddTransform(parent);
			var t = transform;
			t.localPos = src.transform.localPos;
			t.localRot = src.transform.localRot;
			t.localScl = src.transform.localScl;
		}

		void AddTransform(Transform parent)
		{
			var t = new Transform();
			t.gameObject = this;
			components.Add(t);
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
		}

		internal bool InScene { get { return !destroyed && !transform.root.gameObject.isAsset; } }

		// ---- active state ----
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentT) if (!t.gameObject.activeFlag) return false;
				return !transform.root.gameObject.isAsset;	// a prefab asset is in no scene
			}
		}
		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			Engine.RefreshHierarchy(this);
		}

		// ---- components ----
		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb) Engine.Refresh(mb);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		Component[] GetComponents(Type type)
		{
			var r = new List<Component>();
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
			return r.ToArray();
		}
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public T GetComponentInChildren<T>()
		{
			var all = GetComponentsInChildren(typeof(T), false);
			return all.Length > 0 ? (T)(object)all[0] : default(T);
		}
		Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var r = new List<Component>();
			Collect(this, type, includeInactive, r);
			return r.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		static void Collect(GameObject g, Type type, bool includeInactive, List<Component> r)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
			foreach (var child in g.transform.children) Collect(child.gameObject, type, includeInactive, r);
		}

		Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parentT)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				var c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		// Unity 4 shortcuts
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		static T[] Cast<T>(Component[] cs)
		{
			var r = new T[cs.Length];
			for (int i = 0; i < cs.Length; i++) r[i] = (T)(object)cs[i];
			return r;
		}

		// ---- finding ----
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null here, and an empty array in
			// FindGameObjectsWithTag below, while Unity throws for an undefined tag.
			foreach (var go in Engine.SceneObjects()) if (go.tagName == tag && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var r = new List<GameObject>();
			foreach (var go in Engine.SceneObjects()) if (go.tagName == tag && go.activeInHierarchy) r.Add(go);
			return r.ToArray();
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.SendToObject(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Broadcast(this, methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		static bool Broadcast(GameObject g, string methodName, object value)
		{
			bool any = Engine.SendToObject(g, methodName, value);
			foreach (var child in g.transform.children.ToArray()) any |= Broadcast(child.gameObject, methodName, value);
			return any;
		}
	}
}
