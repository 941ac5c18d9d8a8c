using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists every market object once, then one multipack row per object with Multipack &gt; 0, then
/// three skip-mission rows.
/// </summary>
public class MarketObjectPanel : BaseMarketPanel
{
    [SerializeField]
    private Transform m_contentHolder;

    private List<MarketObjectEntry> m_objectEntries = new List<MarketObjectEntry>();

    // Use this for initialization
    void Start()
    {
    }

    public override void Setup()
    {
        List<MarketObjectInfo> marketInfos = DataConfigMrg.Instance.marketObjectInfos;
        int extraCount = 0;
        for (int i = 0; i < marketInfos.Count; ++i)
        {
            if (marketInfos[i].Multipack <= 0)
            {
                continue;
            }
            ++extraCount;
        }
        // The +3 reserves rows for the three active quest slots; e.g. 6 infos with 2 multipacks
        // gives 11 rows.
        int totalNb = marketInfos.Count + extraCount + 3;

        // Child 0 is the template row cloned to reach the needed count; spare rows are hidden
        // rather than destroyed.
        GameObject childObject = m_contentHolder.GetChild(0).gameObject;

        int numChildToCreate = totalNb - m_contentHolder.childCount;
        for (int i = 0; i < numChildToCreate; ++i)
        {
            GameObject.Instantiate(childObject, m_contentHolder);
        }
        for (int i = totalNb; i < m_contentHolder.childCount; ++i)
        {
            m_contentHolder.GetChild(i).gameObject.SetActive(false);
        }

        m_objectEntries.Clear();
        for (int i = 0; i < totalNb; ++i)
        {
            MarketObjectEntry entry = m_contentHolder.GetChild(i).GetComponent<MarketObjectEntry>();
            entry.gameObject.SetActive(true);
            m_objectEntries.Add(entry);
        }
        int idx = 0;
        // The first entry is set up apart from the loop and does not get its buy button
        // re-enabled, so it keeps its previous interactable state.
        m_objectEntries[idx].Setup(marketInfos[idx], 1);
        ++idx;
        for (; idx < marketInfos.Count; ++idx)
        {
            m_objectEntries[idx].Setup(marketInfos[idx], 1);
            m_objectEntries[idx].buyButton.interactable = true;
        }
        // idx continues from marketInfos.Count, so multipack rows follow the single-item rows in
        // config order.
        for (int i = 0; i < marketInfos.Count; ++i)
        {
            if (marketInfos[i].Multipack <= 0)
            {
                continue;
            }
            m_objectEntries[idx].Setup(marketInfos[i], marketInfos[i].Multipack);
            ++idx;
        }
        for (int i = 0; i < 3; ++i)
        {
            QuestDetail questDetail = LocalPlayerProfile.Instance.gameData.activeQuests[i];
            QuestInfo questInfo = null;
            if (questDetail != null)
            {
                questInfo = DataConfigMrg.Instance.FindQuestById(questDetail.id);
            }
            // Each skip row carries its quest slot in Slot, so FillInfo reads consumeObjects at 0
            // to 2 for it.
            MarketObjectInfo skipMissionInfo = CreatSkipMissionInfo(i);
            if (questInfo != null)
            {
                string questDescText = questInfo.FormatText;
                questDescText = questDescText.Replace("%nb01", questDetail.maxProcess.ToString());
                questDescText = questDescText.Replace("%nb02", questDetail.nb02.ToString());
                // bg -1 means no zone, and %bg is left in the text.
                if (questDetail.bg != -1)
                {
                    questDescText = questDescText.Replace("%bg", DataConfigMrg.Instance.zoneParams[questDetail.bg].Name);
                }
                skipMissionInfo.Desc = questDescText;
            }
            m_objectEntries[idx].Setup(skipMissionInfo, 1);
            // Empty or finished slots get a disabled skip button.
            m_objectEntries[idx].buyButton.interactable = questDetail != null && !questDetail.IsDone();
            ++idx;
        }
    }

    public override void RefreshInfo()
    {
        foreach (MarketObjectEntry entry in m_objectEntries)
        {
            if (entry.gameObject.activeSelf)
            {
                entry.FillInfo();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    private MarketObjectInfo CreatSkipMissionInfo(int slot)
    {
        MarketObjectInfo skipMissionInfo = new MarketObjectInfo
        {
            ObjectType = MarketObjectType.SkipMission,
            Name = "Skip Mission",
            Price = 1000,
            Slot = slot,
            Multipack = 0,
            Desc = string.Empty
        };
        return skipMissionInfo;
    }
}
