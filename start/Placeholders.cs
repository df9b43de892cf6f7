// The start program's share of the engine's scene loading: it fills the serialized fields of the
// components it creates, as a scene file would. Values come from src/SceneValues.json, keyed by the
// component's full type name and field name (a string for an asset field is its Resources path; a
// number for an array of objects is that many blank placeholders; "@Type" is the live component of
// that type, or its object; "+Animator,BoxCollider" a blank object with those components; "$active": false starts the object hidden); references to the game's
// own components point at the live ones; the rest are blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

public static class Placeholders
{
	// As the engine's serializer, values go into fields; constructors are not called.
	static readonly JsonSerializerOptions options = new JsonSerializerOptions
	{
		IncludeFields = true,
		Converters = { new JsonStringEnumConverter() },
		TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { info =>
		{
			if (info.Kind == JsonTypeInfoKind.Object && info.Type.IsClass && info.Type.GetConstructor(Type.EmptyTypes) == null)
				info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(info.Type);
			// The engine's serializer also fills private fields marked [SerializeField].
			if (info.Kind == JsonTypeInfoKind.Object)
				foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
					if (f.IsDefined(typeof(SerializeField), false))
					{
						JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
						p.Get = f.GetValue;
						p.Set = f.SetValue;
						info.Properties.Add(p);
					}
		} } },
	};
	static JsonElement? values;
	/// <summary>Told of each component of the game's own that a placeholder carries, so that it is filled too.</summary>
	public static Action<Component> Added;

	static JsonElement Values
	{
		get
		{
			if (values == null)
			{
				string path = Path.Combine(AppContext.BaseDirectory, "SceneValues.json");
				values = JsonDocument.Parse(File.Exists(path) ? File.ReadAllText(path) : "{}").RootElement;
			}
			return values.Value;
		}
	}

	static IEnumerable<FieldInfo> SerializedFields(Type type)
	{
		for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
					yield return f;
	}

	/// <summary>Applies the data file's values for this component's type, then fills what is still empty.</summary>
	public static void Fill(Component c, Func<Type, Component> live)
	{
		if (Values.TryGetProperty(c.GetType().FullName, out JsonElement given))
			foreach (JsonProperty p in given.EnumerateObject())
			{
				if (p.Name == "$active")
				{
					c.gameObject.SetActive(p.Value.GetBoolean());
					continue;
				}
				FieldInfo f = SerializedFields(c.GetType()).FirstOrDefault(x => x.Name == p.Name);
				if (f == null)
					throw new InvalidOperationException(c.GetType().Name + " has no field " + p.Name);
				f.SetValue(c, Read(p.Value, f.FieldType, c.transform, f.Name, live));
			}
		FillObject(c, c.GetType(), c.transform, live, 0);
	}

	static object Read(JsonElement v, Type type, Transform owner, string name, Func<Type, Component> live)
	{
		if (IsReference(type) && v.ValueKind == JsonValueKind.String)
		{
			string text = v.GetString();
			if (text.StartsWith("@"))
				return Part(live(Type.GetType(text.Substring(1) + ", Game")), type);
			if (!text.StartsWith("+"))
				return Resources.Load(text, type);
			GameObject go = ((Component)Make(typeof(Transform), owner, name, live)).gameObject;
			foreach (string component in text.Substring(1).Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				Type game = Type.GetType(component + ", Game");
				Component added = go.AddComponent(game ?? Type.GetType("UnityEngine." + component + ", UnityEngine") ?? Type.GetType(component + ", Plugins"));
				if (game != null)
					Added(added);
			}
			return type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : go.GetComponent(type);
		}
		if (type.IsArray && IsReference(type.GetElementType()) && v.ValueKind == JsonValueKind.Array)
		{
			Array a = Array.CreateInstance(type.GetElementType(), v.GetArrayLength());
			for (int i = 0; i < a.Length; i++)
				a.SetValue(Read(v[i], type.GetElementType(), owner, name + i, live), i);
			return a;
		}
		if (type.IsArray && IsReference(type.GetElementType()) && v.ValueKind == JsonValueKind.Number)
		{
			Array a = Array.CreateInstance(type.GetElementType(), v.GetInt32());
			for (int i = 0; i < a.Length; i++)
				a.SetValue(Make(type.GetElementType(), owner, name + i, live), i);
			return a;
		}
		object value = v.Deserialize(type, options);
		FillValue(value, owner, live, 1);
		return value;
	}

	/// <summary>The live component itself, its object or its transform, as the field needs.</summary>
	static UnityEngine.Object Part(Component c, Type type) => type == typeof(GameObject) ? c.gameObject : type == typeof(Transform) ? c.transform : c;

	static bool IsReference(Type t) => typeof(UnityEngine.Object).IsAssignableFrom(t);

	static void FillValue(object value, Transform owner, Func<Type, Component> live, int depth)
	{
		if (value is IList list && !(value is string))
		{
			for (int i = 0; i < list.Count; i++)
			{
				object item = list[i];
				FillValue(item, owner, live, depth);
				if (item != null && item.GetType().IsValueType)
					list[i] = item; // a struct element was filled in its boxed copy
			}
		}
		else if (value != null && !IsReference(value.GetType()) && (value.GetType().IsClass || !value.GetType().IsPrimitive && !value.GetType().IsEnum) && value.GetType().IsSerializable && depth < 4)
			FillObject(value, value.GetType(), owner, live, depth);
	}

	static void FillObject(object target, Type type, Transform owner, Func<Type, Component> live, int depth)
	{
		foreach (FieldInfo f in SerializedFields(type))
		{
			object value = f.GetValue(target);
			Type t = f.FieldType;
			if (value == null || (value is UnityEngine.Object o && o == null))
			{
				if (IsReference(t))
					value = Make(t, owner, f.Name, live);
				else if (t.IsArray)
					value = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					value = Activator.CreateInstance(t);
				else if (t.IsClass && t != typeof(string) && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null && depth < 4)
					value = Activator.CreateInstance(t);
				else
					continue;
				f.SetValue(target, value);
			}
			FillValue(value, owner, live, depth + 1);
			if (t.IsValueType)
				f.SetValue(target, value);
		}
	}

	/// <summary>A live component of the game's own, or a blank placeholder named after the field (on its owner's layer).</summary>
	static UnityEngine.Object Make(Type t, Transform owner, string name, Func<Type, Component> live)
	{
		if (t.Assembly == typeof(GameManager).Assembly)
			return live(t);
		if (t == typeof(GameObject) || t == typeof(Transform) || typeof(Component).IsAssignableFrom(t))
		{
			GameObject go = new GameObject(name);
			go.transform.parent = owner;
			go.layer = owner.gameObject.layer;
			if (t == typeof(GameObject))
				return go;
			if (t == typeof(Transform))
				return go.transform;
			return t.IsAbstract ? null : go.AddComponent(t);
		}
		if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null)
			return null;
		UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(t);
		asset.name = name;
		return asset;
	}
}
