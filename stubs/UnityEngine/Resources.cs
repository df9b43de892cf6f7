// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject (Unity 4).
// Really does: Load/LoadAll answer first from a registry the host fills (Resources.Register, not Unity API),
// else with TextAssets read from the game's Resources folder on disk: "<dir>/<path>.<any extension>", where
// dir is the environment variable GAME_RESOURCES or else "<app base directory>/Resources".
// A GameObject registered becomes a prefab asset: it leaves the scene (no messages, not found by Find,
// survives level loads); Instantiate makes live copies of it. FindObjectsOfTypeAll also sees inactive objects
// and assets. Unloading does nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data;
		public TextAsset() { data = new byte[0]; }
		internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
		public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return data; } }
	}

	public class ScriptableObject : Object { }

	public static class Resources
	{
		static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

		/// <summary>Host interface (not Unity API): makes `asset` loadable at `path` (a GameObject becomes a prefab).</summary>
		public static void Register(string path, Object asset)
		{
			registry[path] = asset;
			if (asset is GameObject go) go.isAsset = true;
		}

		internal static void ResetRegistry() { registry.Clear(); }

		static string Folder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES");
				return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "Resources") : dir;
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (registry.TryGetValue(path, out var asset) && asset && systemTypeInstance.IsInstanceOfType(asset)) return asset;
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string file = Path.Combine(Folder, path);
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir)) return null;
			foreach (var f in Directory.GetFiles(dir, Path.GetFileName(file) + ".*"))
				if (!f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == Path.GetFileName(file))
					return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(f));
			return null;
		}

		public static Object[] LoadAll(string path)
		{
			var r = new List<Object>();
			string prefix = path.TrimEnd('/') + "/";
			foreach (var kv in registry) if ((kv.Key == path || kv.Key.StartsWith(prefix)) && kv.Value) r.Add(kv.Value);
			string dir = Path.Combine(Folder, path);
			if (Directory.Exists(dir))
				foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
					if (!f.EndsWith(".meta")) r.Add(new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f)));
			return r.ToArray();
		}

		// every object of the type: live, inactive, and the registered assets
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var r = new List<Object>();
			foreach (var go in Engine.objects)
			{
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			foreach (var asset in registry.Values) if (asset && type.IsInstanceOfType(asset) && !r.Contains(asset)) r.Add(asset);
			return Object.TypedArray(r, type);
		}

		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
	}
}
