// The map editor's pool of sample objects: New<T>() gives an active object holding T under the holder
// (prefab from Resources "prefabs/<type name>"), ClearAll() deactivates them all for reuse.
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool : MonoBehaviour
{
    Transform m_holder;
    readonly List<GameObject> m_objects = new List<GameObject>();

    public void SerDefaultHolder(Transform holder)
    {
        m_holder = holder;
    }

    public T New<T>() where T : Component
    {
        m_objects.RemoveAll(o => o == null);
        GameObject go = m_objects.Find(o => !o.activeSelf && o.GetComponent<T>() != null);
        if (go == null)
        {
            GameObject prefab = Resources.Load("prefabs/" + typeof(T).FullName, typeof(GameObject)) as GameObject;
            go = Instantiate(prefab, m_holder != null ? m_holder : transform);
            m_objects.Add(go);
        }
        go.SetActive(true);
        return go.GetComponent<T>();
    }

    public void ClearAll()
    {
        foreach (GameObject go in m_objects)
            if (go != null) go.SetActive(false);
    }
}
