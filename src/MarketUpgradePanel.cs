using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class MarketUpgradePanel : BaseMarketPanel
{
    [SerializeField]
    private Transform m_contentHolder;
    [SerializeField]
    private GameObject m_fullDetailLayer;
    [SerializeField]
    private GameObject m_fullDetailSmallLayer;
    [SerializeField]
    private GameObject m_fullDetailBigLayer;

    [SerializeField]
    private TextMeshProUGUI m_smallDescText;
    [SerializeField]
    private TextMeshProUGUI m_bigDescText;
    [SerializeField]
    private TextMeshProUGUI m_priceText;

    private int m_focusingUpgradeIdx;
    private List<MarketUpgradeGroup> m_upgradeGroups = new List<MarketUpgradeGroup>();

    // Use this for initialization
    void Start()
    {
    }

    public override void Setup()
    {
        List<MarketUpgradeInfo> marketInfos = DataConfigMrg.Instance.marketUpgradeInfos;
        // Rounds up to whole groups, e.g. 10 upgrades make 3 groups.
        int totalGroupNb = (marketInfos.Count + 3) / 4;

        GameObject childObject = m_contentHolder.GetChild(0).gameObject;

        int numChildToCreate = totalGroupNb - m_contentHolder.childCount;
        for (int i = 0; i < numChildToCreate; ++i)
        {
            GameObject.Instantiate(childObject, m_contentHolder);
        }
        for (int i = totalGroupNb; i < m_contentHolder.childCount; ++i)
        {
            m_contentHolder.GetChild(i).gameObject.SetActive(false);
        }

        m_upgradeGroups.Clear();
        for (int i = 0; i < totalGroupNb; ++i)
        {
            MarketUpgradeGroup upgradeGroup = m_contentHolder.GetChild(i).GetComponent<MarketUpgradeGroup>();
            upgradeGroup.gameObject.SetActive(true);
            upgradeGroup.Setup(i, OnFocusSkill);

            m_upgradeGroups.Add(upgradeGroup);
        }
        m_focusingUpgradeIdx = -1;
        m_fullDetailLayer.SetActive(false);
    }

    public void OnFocusSkill(int idx)
    {
        m_focusingUpgradeIdx = idx;
        MarketUpgradeInfo focusingUpgradeInfo = DataConfigMrg.Instance.marketUpgradeInfos[idx];
        m_fullDetailLayer.SetActive(true);

        bool bought;
        bool lockedByPrev = true;
        // Repeats the unlock rules of MarketUpgradeEntry.SetInfo; the two must change together.
        if (idx % 4 == 0)
        {
            lockedByPrev = false;
            bought = LocalPlayerProfile.Instance.gameData.potion >= focusingUpgradeInfo.PotionRequire;
        }
        else
        {
            bought = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[idx];
            MarketUpgradeInfo prevMarketUpgradeInfo = DataConfigMrg.Instance.marketUpgradeInfos[idx - 1];
            if (LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[idx - 1] || (LocalPlayerProfile.Instance.gameData.potion >= prevMarketUpgradeInfo.PotionRequire && prevMarketUpgradeInfo.Price == 0))
            {
                lockedByPrev = false;
            }
        }


        // The buy layer shows only when the tile is not owned, the previous tier is unlocked and
        // the potion requirement is met.
        if (bought || lockedByPrev || LocalPlayerProfile.Instance.gameData.potion < focusingUpgradeInfo.PotionRequire)
        {
            m_fullDetailSmallLayer.SetActive(true);
            m_fullDetailBigLayer.SetActive(false);
            m_smallDescText.text = focusingUpgradeInfo.Desc;
        }
        else
        {
            m_fullDetailSmallLayer.SetActive(false);
            m_fullDetailBigLayer.SetActive(true);
            m_bigDescText.text = focusingUpgradeInfo.Desc;
            m_priceText.text = string.Format("{0:N0}\nBuy", focusingUpgradeInfo.Price);
        }
    }

    public void HideFocusSkillLayer()
    {
        m_focusingUpgradeIdx = -1;
        m_fullDetailLayer.SetActive(false);
    }
    /// <summary>
    /// Does nothing with no focus, when already bought, or when potions are short; with too little
    /// gold it shows a popup instead.
    /// </summary>
    public void OnBuySkill()
    {
        if (m_focusingUpgradeIdx == -1)
            return;

        // Group-first tiles are treated as owned through potions elsewhere, but this check reads
        // only the bought flag.
        if (LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[m_focusingUpgradeIdx])
        {
            return;
        }
        MarketUpgradeInfo focusingUpgradeInfo = DataConfigMrg.Instance.marketUpgradeInfos[m_focusingUpgradeIdx];
        if (LocalPlayerProfile.Instance.gameData.potion < focusingUpgradeInfo.PotionRequire)
        {
            return;
        }
        if (LocalPlayerProfile.Instance.gameData.gold < focusingUpgradeInfo.Price)
        {
            MainMenu.Instance.ShowNotEnoughGoldPopup();
            return;
        }

        // The quest signal fires before gold is deducted.
        QuestMgr.Instance.SignalAction("market_buy");
        LocalPlayerProfile.Instance.gameData.gold -= focusingUpgradeInfo.Price;
        LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[m_focusingUpgradeIdx] = true;
        // Rebuilds every group and also closes the detail layer, since Setup resets the focus.
        Setup();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
