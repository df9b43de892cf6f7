// Stand-in for UnityEngine.Object (Unity 4): the base of everything the engine owns.
// Really does: a destroyed object compares equal to null (operator ==, implicit bool), Instantiate makes a
// deep copy of a GameObject hierarchy and its components (fields copied by reflection, references into the
// copied hierarchy remapped to the copies), Destroy at the end of the frame (optionally delayed),
// DestroyImmediate, DontDestroyOnLoad, FindObjectOfType(s) over live, active objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string objName;

		public virtual string name { get { return objName; } set { objName = value; } }

		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other == null ? !Alive(this) : ReferenceEquals(this, other); }
		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null || (object)b == null || a.destroyed || b.destroyed) return !Alive(a) && !Alive(b) || (object)a == (object)b;
			return (object)a == (object)b;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// ---- Instantiate ----
		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// MemberwiseClone is shallow, so the copy's reference-typed fields point at the
				// same instances as the original's. Unity instead copies the object's serialized
				// data.
				var copy = (Object)original.MemberwiseClone();
				copy.id = ++nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = CopyHierarchy(srcGo, null, map);
			clone.name = srcGo.name + "(Clone)";
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			Engine.Created(clone);
			return original is GameObject ? clone : map[original];
		}

		static GameObject CopyHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src, parent);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.children.ToArray()) CopyHierarchy(child.gameObject, go.transform, map);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// The fields Instantiate copies: the engine's own components keep all their values; the game's
		// scripts copy what the engine serializes (public or [SerializeField], not static/readonly/[NonSerialized]).
		static FieldInfo[] CopiedFields(Type t)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(t, out var fs)) return fs;
				var list = new List<FieldInfo>();
				for (Type k = t; k != null && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour) && k != typeof(MonoBehaviour); k = k.BaseType)
					foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (k.Assembly == typeof(Object).Assembly || IsSerialized(f)) list.Add(f);
				return fieldCache[t] = list.ToArray();
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
			if (!f.IsPublic && !HasAttribute(f, "SerializeField")) return false;
			return SerializableType(f.FieldType);
		}

		static bool HasAttribute(MemberInfo m, string name)
		{
			foreach (var a in m.GetCustomAttributes(true)) if (a.GetType().Name == name) return true;
			return false;
		}

		static bool SerializableType(Type t)
		{
			// Arrays of arrays and lists of lists count as serialized here, so Instantiate
			// deep-copies them. Unity does not serialize nested collections, so in Unity the clone
			// keeps the field's initial value.
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == typeof(Object).Assembly) return t.IsValueType;
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			foreach (var f in CopiedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (var e in (System.Collections.IList)v) copy.Add(CopyValue(e, map));
				return copy;
			}
			if (t.Assembly == typeof(Object).Assembly) return v; // engine value types (vectors, colors...)
			if (!t.IsDefined(typeof(SerializableAttribute), false)) return v;
			object c = t.IsValueType ? v : Activator.CreateInstance(t, true);
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
				foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) f.SetValue(c, CopyValue(f.GetValue(v), map));
			return c;
		}

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }
		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			Engine.DestroyNow(obj);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type)
		{
			var all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			var result = new List<Object>();
			foreach (var go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
			return TypedArray(result, type);
		}

		// an array of the asked type (callers cast Object[] to e.g. UILabel[], as the engine allows)
		internal static Object[] TypedArray(List<Object> items, Type type)
		{
			var r = (Object[])Array.CreateInstance(type, items.Count);
			for (int i = 0; i < r.Length; i++) r[i] = items[i];
			return r;
		}
	}
}
