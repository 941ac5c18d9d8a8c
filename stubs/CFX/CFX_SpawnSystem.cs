// Stand-in for Cartoon FX's CFX_SpawnSystem: a pool per prefab; GetNextObject hands out an inactive copy, making one when none is free.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem : MonoBehaviour
{
    static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
    static CFX_SpawnSystem() { Host.OnReset += pools.Clear; }

    public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true)
    {
        if (sourceObj == null) return null;
        if (!pools.TryGetValue(sourceObj, out var pool)) pools[sourceObj] = pool = new List<GameObject>();
        pool.RemoveAll(o => o == null);
        GameObject obj = pool.Find(o => !o.activeSelf);
        if (obj == null)
        {
            obj = Instantiate(sourceObj);
            obj.SetActive(false);
            pool.Add(obj);
        }
        if (activateObject) obj.SetActive(true);
        return obj;
    }
}
