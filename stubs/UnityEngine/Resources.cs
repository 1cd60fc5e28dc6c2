// Stand-in for the engine's (UnityEngine's) Resources and ScriptableObject: assets that the host registers by path,
// and blank placeholders of the type asked for any other path, so that missing art and sound are blank.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> _blanks = new Dictionary<string, Object>();

		/// <summary>Host API: the asset that Load returns for a path (a prefab made with Engine.Prefab, a clip, ...).</summary>
		public static void Register(string path, Object asset) { _assets[path] = asset; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		/// <summary>
		/// The asset registered under the path (or its component of the type asked), else a blank one of that type named
		/// after the path's last part: a prefab GameObject when the type is Object or GameObject. The same blank comes back
		/// for the same path and type.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (_assets.TryGetValue(path, out asset) && asset != null)
			{
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
				if (asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
				{
					Component c = ((GameObject)asset).GetComponent(systemTypeInstance);
					if (c != null) return c;
				}
			}
			string key = systemTypeInstance.FullName + ":" + path;
			if (_blanks.TryGetValue(key, out asset) && asset != null) return asset;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Type type = systemTypeInstance;
			if (type == typeof(Object) || type == typeof(GameObject)) asset = Engine.Prefab(name);
			else if (typeof(Component).IsAssignableFrom(type)) asset = Engine.Prefab(name, type).GetComponent(type);
			else if (typeof(ScriptableObject).IsAssignableFrom(type)) asset = ScriptableObject.CreateInstance(type);
			else asset = (Object)Activator.CreateInstance(type);
			asset.name = name;
			return _blanks[key] = asset;
		}

		/// <summary>Done at once; nothing is held.</summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }

		public static void UnloadAsset(Object assetToUnload) { }
	}

	public partial class ScriptableObject : Object
	{
		/// <summary>Makes an instance, calling its Awake and OnEnable as the engine does when an asset loads.</summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type);
			so.name = "";
			foreach (string message in new[] { "Awake", "OnEnable" })
				for (Type t = type; t != typeof(ScriptableObject); t = t.BaseType)
				{
					MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (m == null) continue;
					m.Invoke(so, null);
					break;
				}
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}

namespace UnityEngine
{
	/// <summary>A text file among the resources.</summary>
	public partial class TextAsset : Object
	{
		public string text { get; set; } = "";
	}
}
