// Stand-in for the Unity engine's Resources, AssetBundle and scene loading. Resources are the files
// in the Resources folder beside the build output: text assets by name with their extension, and
// prefabs written as JSON (<name>.prefab). Missing art is blank: a prefab, clip, material or texture
// that is not there loads as a blank placeholder; a missing text asset is null. No engine scene is in
// the build, so every scene loads blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>The Resources folder; the build copies it beside the program.</summary>
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T), root, cache, true); }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		internal static Object Load(string path, Type type, string folder, Dictionary<string, Object> loaded, bool blankWhenMissing)
		{
			Object asset;
			string key = type.Name + ":" + path;
			if (loaded.TryGetValue(key, out asset)) return asset;
			string file = Path.Combine(folder, path);
			string shortName = Path.GetFileName(path);
			if (type == typeof(TextAsset))
			{
				var found = textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
				asset = found == null ? null : new TextAsset(File.ReadAllBytes(found)) { name = shortName };
			}
			else if (type == typeof(GameObject))
				asset = File.Exists(file + ".prefab") ? Prefab.Load(File.ReadAllText(file + ".prefab"))
					: blankWhenMissing ? new GameObject(shortName, true, true) : null;
			else if (blankWhenMissing && type.IsSubclassOf(typeof(Object)) && !type.IsSubclassOf(typeof(Component)))
				asset = (Object)Activator.CreateInstance(type);
			if (asset != null) asset.name = shortName;
			return loaded[key] = asset;
		}
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		string folder;

		/// <summary>A bundle here is a folder laid out like Resources.</summary>
		public static AssetBundle LoadFromFile(string path)
		{
			return Directory.Exists(path) ? new AssetBundle { folder = path, name = Path.GetFileName(path) } : null;
		}

		public Object LoadAsset(string name, Type type) { return Resources.Load(name, type, folder, loaded, false); }
	}

	/// <summary>Reads a prefab file: nested objects with name, blank, active, position, components
	/// (type and field values; "@path" names an object of the prefab, "@" its root) and children.</summary>
	static class Prefab
	{
		internal static GameObject Load(string json)
		{
			using (var doc = JsonDocument.Parse(json))
			{
				var links = new List<Action<GameObject>>();
				var root = Build(doc.RootElement, null, false, links);
				foreach (var link in links) link(root);
				return root;
			}
		}

		static GameObject Build(JsonElement e, Transform parent, bool blank, List<Action<GameObject>> links)
		{
			JsonElement v;
			if (e.TryGetProperty("blank", out v)) blank = v.GetBoolean();
			var go = new GameObject(e.GetProperty("name").GetString(), blank, true);
			if (parent != null) go.transform.SetParent(parent, false);
			if (e.TryGetProperty("active", out v)) go.SetActive(v.GetBoolean());
			if (e.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("components", out v))
				foreach (var c in v.EnumerateArray())
				{
					var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(c.GetProperty("type").GetString()))
						.First(t => t != null);
					var component = go.AddComponent(type);
					foreach (var p in c.EnumerateObject())
					{
						if (p.Name == "type") continue;
						var f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
						var value = p.Value.Clone();
						links.Add(r => f.SetValue(component, Convert(value, f.FieldType, r)));
					}
				}
			if (e.TryGetProperty("children", out v))
				foreach (var child in v.EnumerateArray()) Build(child, go.transform, blank, links);
			return go;
		}

		static object Convert(JsonElement v, Type type, GameObject root)
		{
			if (type == typeof(Vector3))
			{
				var a = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
				return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0);
			}
			if (type.IsArray)
			{
				var items = v.EnumerateArray().ToArray();
				var array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], type.GetElementType(), root), i);
				return array;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				string path = v.GetString().Substring(1);
				var t = path.Length == 0 ? root.transform : root.transform.Find(path);
				return type == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(type);
			}
			if (type.IsEnum) return Enum.Parse(type, v.ToString());
			return JsonSerializer.Deserialize(v.GetRawText(), type);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static bool blank;
		static string sActive = string.Empty;

		public static Scene GetActiveScene() { return new Scene { name = sActive }; }

		/// <summary>At the end of the frame the scene's objects go, but those kept by DontDestroyOnLoad;
		/// the scene comes in blank, since no engine scene is in the build.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var operation = new AsyncOperation();
			EngineLoop.endOfFrame.Add(() =>
			{
				foreach (var go in EngineLoop.roots.ToArray())
					if (!go.keep) EngineLoop.DestroyNow(go);
				sActive = sceneName;
				blank = true;
				operation.isDone = true;
			});
			return operation;
		}

		internal static void Reset()
		{
			blank = false;
			sActive = string.Empty;
		}
	}
}
