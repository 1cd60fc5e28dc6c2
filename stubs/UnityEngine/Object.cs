// Stand-in for the engine's (UnityEngine's) object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// with destroyed objects comparing equal to null, cloning by Instantiate, and look-ups across the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Models engine objects whose destroyed instances compare equal to null, game objects whose
	/// component lists the look-ups walk by type through the transform tree, and behaviours whose
	/// enable changes and coroutines go through Engine.
	/// </summary>
	public class Object
	{
		static int _nextId = 1;
		readonly int _id = _nextId++;
		internal bool destroyed;

		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return _id; }
		/// <summary>
		/// Gives the short type name, as in "Cube (GameObject)", where the engine's own ToString
		/// shows the namespace-qualified name, as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Clones a GameObject tree (or the tree of a component) with its serialized field values.</summary>
		public static Object Instantiate(Object original) { return Engine.Clone(original, null); }

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (obj != null) Engine.DestroyLater(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is GameObject ? (GameObject)target : target is Component ? ((Component)target).gameObject : null;
			// A child's whole hierarchy is kept here by flagging its root, whereas the engine does
			// nothing for an object that is not a root and logs a warning.
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)) found.Add(c);
			}
			return found.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroyOnLoad;
		internal bool isAsset;
		bool _activeSelf = true;
		Transform _transform;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = Engine.makingAssets;
			_transform = new Transform();
			Attach(_transform);
			Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is kept as a tag here, whereas the engine throws when a tag that is not
		/// defined is set.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// No range check here, whereas the engine reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy { get { return _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>Activates or deactivates the object, running OnEnable/OnDisable through the hierarchy below it.</summary>
		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy) Engine.HierarchyActiveChanged(this, !was);
		}

		internal void SetActiveSilently(bool value) { _activeSelf = value; }

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public T[] GetComponents<T>() where T : class { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T GetComponentInChildren<T>() where T : class { return GetComponentInChildren(typeof(T)) as T; }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			if (!includeInactive && !activeInHierarchy) return found.ToArray();
			found.AddRange(GetComponents(type));
			foreach (Transform child in transform.children.ToList())
				found.AddRange(child.gameObject.GetComponentsInChildren(type, includeInactive));
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(type) != null) return t.gameObject.GetComponent(type);
			return null;
		}
		public T GetComponentInParent<T>() where T : class { return GetComponentInParent(typeof(T)) as T; }

		/// <summary>Finds an active object by name, or by a path "a/b/c" from a root.</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = path.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == path[i];
				}
				if (match) return go;
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		/// <summary>
		/// A tag that is not defined just gives false here, whereas the engine reports an error for
		/// it.
		/// </summary>
		public bool CompareTag(string t) { return gameObject.tag == t; }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : class { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() where T : class { return gameObject.GetComponentInParent<T>(); }

		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Collider2D collider2D { get { return gameObject.collider2D; } }
		public Animation animation { get { return gameObject.animation; } }
		public Camera camera { get { return gameObject.camera; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		/// <summary>Enabling or disabling runs OnEnable/OnDisable while the object is active.</summary>
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Engine.EnabledChanged(this);
			}
		}
		internal void SetEnabledSilently(bool value) { _enabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}
