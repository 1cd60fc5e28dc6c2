// Stand-in for the engine's (UnityEngine's) player loop: the registry of objects, the lifecycle messages called by
// reflection (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, ...), coroutines, destruction at the end
// of the frame, cloning, and the scenes that the host registers. The host drives it with Step().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each call of Step advances time by the fixed FrameTime, so deltaTime is always 1/30 s times
	/// timeScale. Unity measures the real length of each frame instead.
	/// </summary>
	public static class Engine
	{
		/// <summary>The fixed length of one frame, in seconds.</summary>
		public const float FrameTime = 1f / 30f;

		/// <summary>Every line that Debug printed since the last Reset.</summary>
		public static readonly List<string> log = new List<string>();

		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<MonoBehaviour> _pending = new List<MonoBehaviour>();
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		static readonly List<Scene> _scenes = new List<Scene>();
		static Scene _sceneToLoad;
		internal static bool isLoading { get { return _sceneToLoad != null; } }
		static bool _loadAdditive;
		static AsyncOperation _loadOperation;
		static int _deferDepth;
		internal static bool makingAssets;

		class Scene
		{
			public int index;
			public string name;
			public System.Action build;
		}

		#region Host API

		/// <summary>Registers the builder of a scene, which creates its objects in code.</summary>
		public static void RegisterScene(int index, string name, System.Action build)
		{
			_scenes.RemoveAll(s => s.index == index);
			_scenes.Add(new Scene { index = index, name = name, build = build });
		}

		/// <summary>Creates a prefab: an object kept out of the scene, with no lifecycle, for Instantiate and Resources to clone.</summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			makingAssets = true;
			try { return new GameObject(name, components); }
			finally { makingAssets = false; }
		}

		/// <summary>Runs a builder with Awake and OnEnable held back until all its objects and fields are set, as a scene load does.</summary>
		public static void Build(System.Action build)
		{
			_deferDepth++;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { _deferDepth--; Flush(); }
		}

		/// <summary>Forgets every object, coroutine, scene and time, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in _objects) go.destroyed = true;
			_objects.Clear(); _coroutines.Clear(); _destroyQueue.Clear(); _pending.Clear(); _scenes.Clear(); log.Clear();
			_sceneToLoad = null; _loadOperation = null; _deferDepth = 0;
			Time.Reset();
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
		}

		/// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, end-of-frame coroutines, destruction and scene loads.</summary>
		public static void Step()
		{
			Time.Advance(FrameTime);
			foreach (MonoBehaviour mb in Live())
				if (!mb.started && mb.enabled) StartBehaviour(mb);
			// FixedUpdate runs exactly once per Step here, before Update and with the frame's
			// deltaTime. Unity calls it zero or more times per frame on its own fixed timestep.
			foreach (MonoBehaviour mb in Live()) if (mb.enabled) Call(mb, "FixedUpdate");
			foreach (MonoBehaviour mb in Live()) if (mb.enabled) Call(mb, "Update");
			Resume(false);
			foreach (MonoBehaviour mb in Live()) if (mb.enabled) Call(mb, "LateUpdate");
			Resume(true);
			foreach (var d in _destroyQueue.ToList())
				if (d.Value <= Time.time) { _destroyQueue.Remove(d); DestroyNow(d.Key); }
			LoadPendingScene();
		}

		/// <summary>Sends OnApplicationPause to every live behaviour.</summary>
		public static void Pause(bool paused) { foreach (MonoBehaviour mb in Live()) Call(mb, "OnApplicationPause", paused); }

		/// <summary>Sends OnApplicationQuit to every live behaviour.</summary>
		public static void Quit() { foreach (MonoBehaviour mb in Live()) Call(mb, "OnApplicationQuit"); }

		/// <summary>Every GameObject of the scene (not prefabs, not destroyed), active or not.</summary>
		public static IEnumerable<GameObject> SceneObjects() { return _objects.Where(g => !g.destroyed && !IsAsset(g)).ToList(); }

		#endregion

		internal static void Write(string line)
		{
			log.Add(line);
			Console.WriteLine(line);
		}

		internal static bool IsAsset(GameObject go) { return go.transform.root.gameObject.isAsset; }

		static List<MonoBehaviour> Live()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in _objects.ToList())
				if (!go.destroyed && go.activeInHierarchy && !IsAsset(go))
					foreach (Component c in go.components.ToList())
						if (c is MonoBehaviour && !c.destroyed && ((MonoBehaviour)c).enabledCalled) list.Add((MonoBehaviour)c);
			return list;
		}

		#region Lifecycle

		internal static void Register(GameObject go) { _objects.Add(go); }

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return _methods[key] = m;
		}

		/// <summary>Calls a method by name as the engine does, logging what it throws; false when there is none.</summary>
		internal static bool Invoke(Component c, string name, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
				if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
		static void Call(MonoBehaviour mb, string name, object value = null) { if (!mb.destroyed) Invoke(mb, name, value); }

		static void StartBehaviour(MonoBehaviour mb)
		{
			mb.started = true;
			Call(mb, "Start");
		}

		static void Activate(MonoBehaviour mb)
		{
			if (_deferDepth > 0) { if (!_pending.Contains(mb)) _pending.Add(mb); return; }
			if (mb.destroyed || !mb.gameObject.activeInHierarchy || IsAsset(mb.gameObject)) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.enabledCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.enabledCalled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (!mb.enabledCalled) return;
			mb.enabledCalled = false;
			Call(mb, "OnDisable");
		}

		static void Flush()
		{
			if (_deferDepth > 0) return;
			while (_pending.Count > 0)
			{
				MonoBehaviour mb = _pending[0];
				_pending.RemoveAt(0);
				Activate(mb);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour) Activate((MonoBehaviour)c);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.gameObject.activeInHierarchy || IsAsset(mb.gameObject)) return;
			if (mb.enabled) Activate(mb);
			else Deactivate(mb);
		}

		static IEnumerable<MonoBehaviour> Tree(GameObject go)
		{
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour && !c.destroyed) yield return (MonoBehaviour)c;
			foreach (Transform child in go.transform.children.ToList())
				foreach (MonoBehaviour mb in Tree(child.gameObject)) yield return mb;
		}

		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			if (IsAsset(go)) return;
			foreach (MonoBehaviour mb in Tree(go).ToList())
			{
				if (active) Activate(mb);
				else
				{
					Deactivate(mb);
					StopCoroutines(mb, c => true);
				}
			}
			Flush();
		}

		internal static void DestroyLater(Object obj, float t) { _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) if (!(c is Transform)) DestroyNow(c);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.transform.destroyed = true;
				go.destroyed = true;
				_objects.Remove(go);
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Deactivate(mb);
					StopCoroutines(mb, x => true);
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in _coroutines.ToList())
				if (co.owner == (object)owner && !co.done && which(co)) Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			_coroutines.Remove(co);
			foreach (Coroutine waiter in _coroutines.ToList())
				if (waiter.waitFor == co && !waiter.done) { waiter.waitFor = null; Advance(waiter); }
		}

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				co.frame = Time.frameCount;
				co.resumeAt = -1;
				co.endOfFrame = false;
				co.waitFor = null;
				if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is WaitForEndOfFrame) co.endOfFrame = true;
				else if (y is Coroutine) { if (((Coroutine)y).done) continue; co.waitFor = y; }
				else if (y is AsyncOperation) { if (((AsyncOperation)y).isDone) continue; co.waitFor = y; }
				else if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				return;
			}
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in _coroutines.ToList())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				bool ready;
				if (endOfFrame) ready = co.endOfFrame;
				else if (co.endOfFrame) ready = false;
				else if (co.waitFor is Coroutine) ready = false;
				else if (co.waitFor is AsyncOperation) ready = ((AsyncOperation)co.waitFor).isDone;
				else if (co.resumeAt >= 0) ready = Time.time >= co.resumeAt - 1e-4f;
				else ready = co.frame < Time.frameCount;
				if (ready) Advance(co);
			}
		}

		#endregion

		#region Cloning

		internal static Object Clone(Object original, Transform parent)
		{
			if (original is GameObject || original is Component)
			{
				GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
				var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				GameObject clone = null;
				_deferDepth++;
				try
				{
					clone = CloneTree(source, map);
					clone.name = source.name + "(Clone)";
					foreach (var pair in map.ToList())
						if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
				}
				finally { _deferDepth--; }
				foreach (MonoBehaviour mb in Tree(clone)) Activate(mb);
				Flush();
				return (Object)map[original];
			}
			Object copy = (Object)Activator.CreateInstance(original.GetType());
			// Objects that are neither GameObjects nor components get every instance field copied
			// here, private ones included. Unity's Instantiate carries over only the serialized
			// fields.
			CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name);
			go.SetActiveSilently(source.activeSelf);
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				go.Attach(copy);
				if (c is Behaviour) ((Behaviour)copy).SetEnabledSilently(((Behaviour)c).enabled);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParentSilently(go.transform);
			}
			return go;
		}

		static bool Serialized(FieldInfo f, bool all)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			// Auto-property backing fields count as serialized here, so Instantiate copies them.
			// Unity does not serialize auto-properties unless their backing field is marked with
			// SerializeField.
			return all || f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.Name.EndsWith("k__BackingField");
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, bool all = false)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f, all)) continue;
					object v = f.GetValue(from);
					object copy;
					if (CopyValue(v, f.FieldType, map, out copy)) f.SetValue(to, copy);
				}
		}

		static bool CopyValue(object v, Type type, Dictionary<object, object> map, out object copy)
		{
			copy = v;
			if (v == null || v is string || type.IsPrimitive || type.IsEnum) return true;
			if (v is Object) { object mapped; if (map.TryGetValue(v, out mapped)) copy = mapped; return true; }
			if (v is Delegate) return false;
			if (type.IsValueType) return true;
			if (v is Array)
			{
				Array a = (Array)v, b = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (CopyValue(a.GetValue(i), type.GetElementType(), map, out e)) b.SetValue(e, i); }
				copy = b;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList a = (IList)v, b = (IList)Activator.CreateInstance(type);
				Type et = type.GetGenericArguments()[0];
				foreach (object item in a) { object e; CopyValue(item, et, map, out e); b.Add(e); }
				copy = b;
				return true;
			}
			if (v.GetType().IsDefined(typeof(SerializableAttribute), false))
			{
				copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
				CopyFields(v, copy, map, true);
				return true;
			}
			return false;
		}

		#endregion

		#region Scenes

		internal static AsyncOperation LoadLevel(int index, string name, bool additive)
		{
			Scene s = _scenes.FirstOrDefault(x => name != null ? x.name == name : x.index == index);
			if (s == null)
			{
				Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			_sceneToLoad = s;
			_loadAdditive = additive;
			_loadOperation = new AsyncOperation();
			return _loadOperation;
		}

		static void LoadPendingScene()
		{
			if (_sceneToLoad == null) return;
			if (!_loadOperation.allowSceneActivation) { _loadOperation.progress = 0.9f; return; }
			Scene s = _sceneToLoad;
			AsyncOperation op = _loadOperation;
			_sceneToLoad = null;
			if (!_loadAdditive)
				foreach (GameObject go in SceneObjects())
					if (go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
			Application.loadedLevel = s.index;
			Application.loadedLevelName = s.name;
			Build(s.build);
			op.progress = 1;
			op.isDone = true;
		}

		#endregion
	}

	public class YieldInstruction { }

	/// <summary>A running coroutine, which another coroutine can wait for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeAt = -1;
		internal bool endOfFrame, done;
		internal int frame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			// realtimeSinceStartup grows by the same fixed step as each frame and ignores
			// timeScale. It does not follow the wall clock as Unity's does.
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// These are fixed answers in this stub: isPlaying is always true, isEditor always false
		/// and platform always LinuxPlayer. Unity reports the actual run mode and platform.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get { return Engine.isLoading; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>
		/// This defaults to 30 here, where Unity's default is -1. Setting it has no effect on frame
		/// length, because Step always advances by FrameTime.
		/// </summary>
		public static int targetFrameRate { get; set; } = 30;

		/// <summary>The folder of saved data, which the host sets.</summary>
		public static string persistentDataPath { get; set; } = "savedata";

		public static void LoadLevel(int index) { Engine.LoadLevel(index, null, false); }
		public static void LoadLevel(string name) { Engine.LoadLevel(0, name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadLevel(0, name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Engine.LoadLevel(index, null, true); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Write(Convert.ToString(message)); }
		public static void LogWarning(object message) { Engine.Write("Warning: " + message); }
		public static void LogError(object message) { Engine.Write("Error: " + message); }
		public static void LogException(Exception exception) { Engine.Write("Exception: " + exception); }
	}
}
