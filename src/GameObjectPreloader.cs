// The game's pools of gameplay objects, keyed by type name ("HumanObject", "VehicleObject_3", ...).
// Prefabs load from Resources "prefabs/<key>"; a skinned key may also have "<key>_1".."<key>_9".
using System.Collections.Generic;
using UnityEngine;

public static class GameObjectPreloader
{
    const string PATH = "prefabs/";
    /// <summary>
    /// Base keys that Fetch loads; ZombieObject and HumanObject also try numbered skin variants.
    /// </summary>
    static readonly string[] s_keys = { "ZombieObject", "HumanObject", "MovingCar", "BombObject", "DiamondObject",
        "NinjaObject", "DragonObject", "QuarterbackObject", "RiderZObject", "TsunamiObject", "BalloonObject", "GoldZObject",
        "BonusObject", "GroundBufferObject", "HoleObject", "GroundObject", "GiantZObject", "VehicleObject_1", "VehicleObject_2",
        "VehicleObject_3", "VehicleObject_4", "VehicleObject_5", "VehicleObject_6", "VehicleObject_7", "VehicleObject_8" };
    static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// For each base key, the prefab names that loaded, base name first.
    /// </summary>
    static readonly Dictionary<string, List<string>> s_skins = new Dictionary<string, List<string>>();
    /// <summary>
    /// Pools keyed by the concrete prefab name, so each skin has its own pool.
    /// </summary>
    static readonly Dictionary<string, List<BaseObject>> s_pools = new Dictionary<string, List<BaseObject>>();

    public static bool AllObjectsLoaded { get; private set; }

    /// Loads every key's prefabs (and skins); done at once, so AllObjectsLoaded is true on return.
    public static void Fetch()
    {
        // Reset first so the flag reads false while the caches are rebuilt.
        AllObjectsLoaded = false;
        s_prefabs.Clear();
        s_skins.Clear();
        foreach (string key in s_keys)
        {
            var skins = new List<string>();
            // ZombieObject and HumanObject try the base name plus _1 to _9 (10 names); every other
            // key tries only itself.
            int n = key == "ZombieObject" || key == "HumanObject" ? 10 : 1;
            for (int i = 0; i < n; i++)
            {
                string skin = i == 0 ? key : key + "_" + i;
                // Only names with a prefab are listed; a key whose prefab is missing ends with an
                // empty list, which Skins treats as the key alone.
                if (LoadPrefab(skin) != null) skins.Add(skin);
            }
            s_skins[key] = skins;
        }
        AllObjectsLoaded = true;
    }

    static GameObject LoadPrefab(string key)
    {
        GameObject go;
        // A cached null is not kept: a missing or destroyed prefab is loaded again on every call.
        if (!s_prefabs.TryGetValue(key, out go) || go == null)
            s_prefabs[key] = go = Resources.Load(PATH + key, typeof(GameObject)) as GameObject;
        return go;
    }

    static List<BaseObject> Pool(string key)
    {
        List<BaseObject> pool;
        if (!s_pools.TryGetValue(key, out pool)) s_pools[key] = pool = new List<BaseObject>();
        // Destroyed objects compare equal to null in Unity and are dropped before the pool is
        // used.
        pool.RemoveAll(o => o == null);
        return pool;
    }

    static BaseObject Create(string key)
    {
        GameObject prefab = LoadPrefab(key);
        // The copy is made with no parent and keeps the prefab's active state; SpawnGameObject and
        // PreloadLevel set that state afterwards.
        BaseObject bo = prefab == null ? null : Object.Instantiate(prefab).GetComponent<BaseObject>();
        if (bo == null) Debug.LogError("GameObjectPreloader: no prefab for " + key);
        else Pool(key).Add(bo);
        return bo;
    }

    /// An inactive pooled object of the key, or a new one, activated; null when the key has no prefab.
    public static BaseObject SpawnGameObject(string key)
    {
        // The first inactive pooled object is reused; a new one is made only when none is free.
        BaseObject bo = Pool(key).Find(o => !o.gameObject.activeSelf) ?? Create(key);
        if (bo != null) bo.gameObject.SetActive(true);
        return bo;
    }

    static List<string> Skins(string key)
    {
        List<string> skins;
        // With no listed skins, for example before Fetch, the key itself is the only choice.
        return s_skins.TryGetValue(key, out skins) && skins.Count > 0 ? skins : new List<string> { key };
    }

    public static BaseObject SpawnGameObjectWithAnySkin(string key)
    {
        List<string> skins = Skins(key);
        // Random.Range with ints excludes the upper bound, so every listed skin is equally likely.
        return SpawnGameObject(skins[Random.Range(0, skins.Count)]);
    }

    public static void QueryActivated<T>(ref List<T> list) where T : BaseObject
    {
        // The caller's list is reused and cleared, so it holds only this call's results.
        if (list == null) list = new List<T>();
        list.Clear();
        foreach (var pool in s_pools.Values)
            foreach (BaseObject o in pool)
                if (o != null && o.gameObject.activeSelf && o is T) list.Add((T)o);
    }

    public static void QueryAllActivated(ref List<BaseObject> list)
    {
        // With T as BaseObject every active pooled object matches.
        QueryActivated(ref list);
    }

    /// Deactivates every pooled object, which returns it to its pool.
    public static void ClearAll()
    {
        foreach (var pool in s_pools.Values)
            foreach (BaseObject o in pool)
                if (o != null) o.gameObject.SetActive(false);
    }

    /// Makes sure enough inactive objects exist for the level's placements and the horde.
    public static void PreloadLevel(LevelConfig level, int zombieCount)
    {
        AllObjectsLoaded = false;
        var need = new Dictionary<string, int> { { "ZombieObject", zombieCount } };
        foreach (PlacementObjectInfo po in level.PlacementObjects)
        {
            string key = null;
            int n = 1;
            switch (po.ObjectType)
            {
                // A ground placement at MapY 0 or above is a ground tile; a negative MapY uses the
                // buffer object.
                case ObjectType.Ground: key = po.MapY >= 0 ? "GroundObject" : "GroundBufferObject"; break;
                case ObjectType.Hole: key = "HoleObject"; break;
                case ObjectType.Human: key = "HumanObject"; n = po.Count; break;
                // The vehicle's Count picks the prefab: Count 2 gives VehicleObject_3.
                case ObjectType.Vehicle: key = "VehicleObject_" + (po.Count + 1); break;
                case ObjectType.Bomb: key = "BombObject"; n = po.Count; break;
                case ObjectType.CarRace: case ObjectType.PlaneRace: key = "MovingCar"; break;
                // Each diamond placement reserves nine objects.
                case ObjectType.Diamond: key = "DiamondObject"; n = 9; break;
                case ObjectType.Bonus: key = "BonusObject"; break;
            }
            if (key == null) continue;
            int have;
            // TryGetValue leaves have at 0 for a key not yet counted.
            need.TryGetValue(key, out have);
            need[key] = have + n;
        }
        foreach (var kv in need)
        {
            List<string> skins = Skins(kv.Key);
            int free = 0;
            // Free objects are counted across all of the key's skins. Example: 5 humans needed
            // with 3 inactive spread over HumanObject and HumanObject_2 creates 2 more, each of a
            // random skin.
            foreach (string s in skins) free += Pool(s).FindAll(o => !o.gameObject.activeSelf).Count;
            for (; free < kv.Value; free++)
            {
                BaseObject bo = Create(skins[Random.Range(0, skins.Count)]);
                // With no prefab the key gets no objects and the loop stops after one logged
                // error.
                if (bo == null) break;
                // New objects stay inactive so SpawnGameObject finds them as free.
                bo.gameObject.SetActive(false);
            }
        }
        AllObjectsLoaded = true;
    }
}
