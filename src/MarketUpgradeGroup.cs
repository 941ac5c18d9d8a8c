using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// A row of up to four upgrade tiles; group groupIdx covers indices groupIdx*4 to groupIdx*4+3.
/// </summary>
public class MarketUpgradeGroup : MonoBehaviour
{
    private List<MarketUpgradeEntry> m_upgradeEntries = new List<MarketUpgradeEntry>();

    // Use this for initialization
    void Start()
    {
    }

    public void Setup(int groupIdx, System.Action<int> focusSkillCB)
    {
        List<MarketUpgradeInfo> marketInfos = DataConfigMrg.Instance.marketUpgradeInfos;
        int tileCount = 4;
        // The last group holds the remainder, e.g. 10 upgrades puts 2 tiles in group 2. With an
        // exact multiple of four this index is never passed by the panel.
        if (groupIdx == marketInfos.Count/4)
        {
            tileCount = marketInfos.Count % 4;
        }

        GameObject childObject = transform.GetChild(0).gameObject;

        int numChildToCreate = tileCount - transform.childCount;
        for (int i = 0; i < numChildToCreate; ++i)
        {
            GameObject.Instantiate(childObject, transform);
        }
        for (int i = tileCount; i < transform.childCount; ++i)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        m_upgradeEntries.Clear();
        for (int i = 0; i < tileCount; ++i)
        {
            MarketUpgradeEntry entry = transform.GetChild(i).GetComponent<MarketUpgradeEntry>();
            entry.gameObject.SetActive(true);
            m_upgradeEntries.Add(entry);
        }

        for (int i = 0; i < tileCount; ++i)
        {
            // idx is copied per iteration so each click handler keeps its own index.
            int idx = groupIdx*4 + i;
            m_upgradeEntries[i].SetInfo(idx, focusSkillCB);
            // Tiles are reused across Setup calls, so old listeners are removed to stop a single
            // click from firing several times.
            m_upgradeEntries[i].button.onClick.RemoveAllListeners();
            m_upgradeEntries[i].button.onClick.AddListener(()=> {
                focusSkillCB.Invoke(idx);
            });
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
