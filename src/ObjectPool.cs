using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps ready copies of prefabs, known by the prefab's name (the object type), so effects,
/// popups and labels are reused instead of made and destroyed. Pooled copies wait inactive under
/// this object. The pool is made on first use and kept across scenes; scenes add their prefabs
/// through AddType (RequiredPrefabs).
/// </summary>
public class ObjectPool : MonoBehaviour
{

#region Fields

	private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
	private Dictionary<string, List<GameObject>> _pooled = new Dictionary<string, List<GameObject>>();

	/// <summary>
	/// The type of each copy the pool made, so it goes back to the right list.
	/// </summary>
	private Dictionary<GameObject, string> _types = new Dictionary<GameObject, string>();

	private static ObjectPool _instance;

#endregion

#region Properties

	public static ObjectPool instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("ObjectPool");
				_instance = go.AddComponent<ObjectPool>();
			}
			return _instance;
		}
	}

#endregion

#region Custom Methods

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}

		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Makes the prefab's name an object type and puts count copies in the pool. A type already
	/// known only gets more copies, up to count.
	/// </summary>
	public void AddType(GameObject prefab, int count)
	{
		if (prefab == null)
		{
			return;
		}

		string objectType = prefab.name;
		if (!_prefabs.ContainsKey(objectType))
		{
			_prefabs[objectType] = prefab;
			_pooled[objectType] = new List<GameObject>();
		}

		List<GameObject> pooled = _pooled[objectType];
		pooled.RemoveAll(obj => obj == null);
		while (pooled.Count < count)
		{
			GameObject obj = MakeCopy(objectType);
			PoolObject(obj);
		}
	}

	/// <summary>
	/// A copy of the object type, out of the pool, unparented and at position, and active when
	/// asked. When none is waiting, a new copy is made unless onlyPooled is set, in which case
	/// (or for an unknown type) the result is null.
	/// </summary>
	public GameObject GetObjectForType(string objectType, bool onlyPooled, Vector3 position = default(Vector3), bool active = true)
	{
		List<GameObject> pooled;
		if (objectType == null || !_pooled.TryGetValue(objectType, out pooled))
		{
			Debug.LogError("ObjectPool: unknown object type " + objectType);
			return null;
		}

		GameObject obj = null;
		while (obj == null && pooled.Count > 0)
		{
			obj = pooled[pooled.Count - 1];
			pooled.RemoveAt(pooled.Count - 1);
		}

		if (obj == null)
		{
			if (onlyPooled)
			{
				return null;
			}
			obj = MakeCopy(objectType);
		}

		obj.transform.parent = null;
		obj.transform.position = position;
		obj.SetActive(active);
		return obj;
	}

	/// <summary>
	/// The component T of a copy of the object type (see GetObjectForType), active unless
	/// active is false.
	/// </summary>
	public T GetObjectByComponent<T>(string objectType, bool active = true) where T : Component
	{
		GameObject obj = GetObjectForType(objectType, false, default(Vector3), active);
		return obj != null ? obj.GetComponent<T>() : null;
	}

	/// <summary>
	/// Puts a copy back in the pool, inactive. An object that the pool did not make is not taken;
	/// false is returned.
	/// </summary>
	public bool PoolObject(GameObject obj)
	{
		string objectType;
		if (obj == null || !_types.TryGetValue(obj, out objectType))
		{
			return false;
		}

		obj.SetActive(false);
		obj.transform.parent = transform;

		List<GameObject> pooled = _pooled[objectType];
		if (!pooled.Contains(obj))
		{
			pooled.Add(obj);
		}
		return true;
	}

	/// <summary>
	/// Puts a copy back in the pool, safe to call when the pool is gone (while quitting). An
	/// object that cannot be pooled is deactivated, or destroyed if destroyIfNotPooled is set.
	/// </summary>
	public static void PoolObject2(GameObject obj, bool destroyIfNotPooled = true)
	{
		if (obj == null)
		{
			return;
		}

		if (_instance != null && _instance.PoolObject(obj))
		{
			return;
		}

		if (destroyIfNotPooled)
		{
			Destroy(obj);
		}
		else
		{
			obj.SetActive(false);
		}
	}

	private GameObject MakeCopy(string objectType)
	{
		GameObject obj = (GameObject)Instantiate(_prefabs[objectType]);
		obj.name = objectType;
		_types[obj] = objectType;
		return obj;
	}

#endregion

}
