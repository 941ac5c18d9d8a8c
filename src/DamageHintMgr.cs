/*
 * Shows floating damage labels from a pool of DamageInfo objects kept under this component's
 * transform. AddDamageInfo reuses the first inactive label or clones a new one from the prefab,
 * then hands it text, type and position. Each label deactivates itself when done, which returns it
 * to the pool, and ClearAll hides all active labels at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageHintMgr : MonoBehaviour
{
    private static DamageHintMgr s_instance = null;
    public static DamageHintMgr Instance
    {
        get 
        { 
            // Looked up in the scene on first access and cached; stays null if no DamageHintMgr
            // exists.
            if(s_instance == null)
                s_instance= FindObjectOfType<DamageHintMgr>();
            return s_instance; 
        }
    }

    /// <summary>
    /// Cloned only when every pooled label is currently active.
    /// </summary>
    public DamageInfo m_damageInfoPrefab;

    private List<DamageInfo> m_damageInfos = new List<DamageInfo>();

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void AddDamageInfo(string damage, Vector2 pos, DamageInfo.DamageType damageType)
    {
        int emptyIndex = -1;
        for(int i=0; i<m_damageInfos.Count; ++i)
        {
            if (!m_damageInfos[i].gameObject.activeSelf)
            {
                emptyIndex = i;
                break;
            }
        }
        DamageInfo damageInfo = null; 

        if (emptyIndex != -1)
        {
            damageInfo = m_damageInfos[emptyIndex];
            damageInfo.gameObject.SetActive(true);
        }
        else
        {
            emptyIndex = m_damageInfos.Count;
            damageInfo = Instantiate<DamageInfo>(m_damageInfoPrefab);
            damageInfo.transform.SetParent(transform);
            damageInfo.transform.localScale = new Vector3(1, 1, 1);

            m_damageInfos.Add(damageInfo);
        }

        damageInfo.rectTransform.anchoredPosition = pos;

        // The direction alternates by pool slot. Slots 0 and 2 pass 1 and slots 1 and 3 pass -1,
        // and a new label's slot is the old count.
        damageInfo.SetInfo(damage, damageType, pos, 0.6f, (emptyIndex%2==0 ? 1 : -1));
        
        // Moving the label to the end of its siblings draws it above older labels.
        damageInfo.transform.SetAsLastSibling();
    }

    public void ClearAll()
    {
        for(int i=0; i< m_damageInfos.Count; ++i)
        {
            if (m_damageInfos[i].gameObject.activeSelf)
            {
                m_damageInfos[i].gameObject.SetActive(false);
            }
        }
    }
}
