/*
 * Registers each prefab with the object pool on Awake, paired by index with counts, which
 * therefore needs at least as many entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class RequiredPrefabs : MonoBehaviour {

    public List<GameObject> prefabs = new List<GameObject>();
    public List<int> counts = new List<int>();

    void Awake()
    {
        int len = prefabs.Count;

        for (int i = 0; i < len; i++)
        {
            ObjectPool.instance.AddType(prefabs[i], counts[i]);
        }
    }


}
