/*
 * Provides a lazily created helper that persists across scenes, for building UI from prefabs and
 * reusing pooled list entries. Instance creates its own GameObject on first access. New loads a
 * prefab named after the component type. ResizeListEntries grows a list by cloning, then toggles
 * entries so only the first size ones are active.
 */
using System.Collections.Generic;
using UnityEngine;
using Gamelogic.Extensions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIHelper : MonoBehaviour
{
    // ----------------------------------------------
    // GET INSTANCE
    // ----------------------------------------------
    static UIHelper s_instance = null;
	public static UIHelper Instance { get
        {
            // DontDestroyOnLoad keeps the created helper alive across scene loads, so later
            // accesses reuse it.
            if (s_instance == null) {
                GameObject go = new GameObject("UIHelper");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<UIHelper>();
            }
            return s_instance;
        }
    }

	// Use this for initialization
	void Start () {
		
	}
    	
    public T New<T>(Transform parentHolder) where T : MonoBehaviour
	{
		// The Resources path uses the full type name, so a component MyNs.Panel is loaded from
		// "prefabs/MyNs.Panel".
		string prefabName = typeof(T).FullName;
		GameObject go = Instantiate(Resources.Load($"prefabs/{prefabName}", typeof(GameObject))) as GameObject;
		if (go == null)
		{
			return null;
		}
        
		go.gameObject.SetActive(true);
		T t = go.GetComponent<T>();
        // Passing false puts the instance in the parent's local space instead of keeping its world
        // position; scale and position are then reset to the parent's origin.
        t.transform.SetParent(parentHolder, false);
        t.transform.localScale = Vector3.one;
        RectTransform rectTransform = t.GetComponent<RectTransform>();
        if (rectTransform != null)
        {
            rectTransform.anchoredPosition = Vector3.zero;
        }
        else
        {
            t.transform.localPosition = Vector3.zero;
        }
		return t;
	}

	public void ResizeListEntries<T>(List<T> entries, T sample, Transform pr, int size) where T : MonoBehaviour
    {
        // Grows but never shrinks: with 3 entries and size 5, two clones are added; with size 2,
        // entry 2 is only deactivated and kept for reuse.
        int extra = size - entries.Count;
        if (extra > 0)
        {
            for (int i = 0; i < extra; ++i)
            {
                T entry = Instantiate(sample, pr);
                entries.Add(entry);
            }
        }
        for (int i = size; i < entries.Count; ++i)
        {
            entries[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < size; ++i)
        {
            entries[i].gameObject.SetActive(true);
        }
    }

    public void ResizeListEntries<T>(List<T> entries, int size) where T : MonoBehaviour
    {
        int extra = size - entries.Count;

        if (extra > 0)
        {
            // Clones the first entry under that entry's own parent, so growing needs at least one
            // entry already in the list.
            T sample = entries[0];
            for (int i = 0; i < extra; ++i)
            {
                T entry = Instantiate(sample, sample.transform.parent);
                entries.Add(entry);
            }
        }
        for (int i = size; i < entries.Count; ++i)
        {
            entries[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < size; ++i)
        {
            entries[i].gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
