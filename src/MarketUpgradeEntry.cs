using UnityEngine;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// One tile in a group of four skill upgrades; the first tile of each group unlocks by potions
/// alone.
/// </summary>
public class MarketUpgradeEntry : MonoBehaviour
{
    public Button button
    {
        get
        {
            return m_button;
        }
    }
    [SerializeField]
    private Image m_iconImage;
    [SerializeField]
    private TextMeshProUGUI m_nameText;
    
    [SerializeField]
    private GameObject m_lockLayer;
    [SerializeField]
    private TextMeshProUGUI m_potionRequiteText;

    [SerializeField]
    private Button m_button;
    // Use this for initialization
    void Start()
    {
    }

    public void SetInfo(int slot, System.Action<int> focusSkillCB)
    {
        MarketUpgradeInfo marketUpgradeInfo = DataConfigMrg.Instance.marketUpgradeInfos[slot];
        m_nameText.text = marketUpgradeInfo.Name;
        bool bought;
        bool lockedByPrev = true;
        // Index % 4 == 0 starts a group; that tile counts as owned once the potion requirement is
        // met, without a purchase.
        if (slot % 4 == 0)
        {
            lockedByPrev = false;
            bought = LocalPlayerProfile.Instance.gameData.potion >= marketUpgradeInfo.PotionRequire;
        }
        else
        {
            bought = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[slot];
            MarketUpgradeInfo prevMarketUpgradeInfo = DataConfigMrg.Instance.marketUpgradeInfos[slot-1];
            // The previous tier counts as unlocked if bought, or if it is free and its potion
            // requirement is met.
            if (LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[slot-1] || (LocalPlayerProfile.Instance.gameData.potion >= prevMarketUpgradeInfo.PotionRequire && prevMarketUpgradeInfo.Price==0))
            {
                lockedByPrev = false;
            }
        }
        m_lockLayer.SetActive(!bought);
        if (lockedByPrev)
        {
            m_potionRequiteText.text = "LockByPrev";
        }
        else if (LocalPlayerProfile.Instance.gameData.potion < marketUpgradeInfo.PotionRequire)
        {
            m_potionRequiteText.text = marketUpgradeInfo.PotionRequire.ToString();
        }
        else
        {
            m_potionRequiteText.text = string.Empty;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
