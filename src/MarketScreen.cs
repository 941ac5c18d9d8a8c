using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class MarketScreen : MonoBehaviour
{
    [SerializeField]
    private Button[] m_tabButtons;
    [SerializeField]
    private TextMeshProUGUI m_potionText;
    [SerializeField]
    private TextMeshProUGUI m_coinText;
    [SerializeField]
    private TextMeshProUGUI m_gemText;

    /// <summary>
    /// Fixed five tabs; the indices must match m_tabButtons and the order in Show.
    /// </summary>
    private BaseMarketPanel[] m_marketPanels = new BaseMarketPanel[5];

    private int m_lastPotion = -1;
    private int m_lastCoin = -1;
    private int m_lastGem = -1;

    // Use this for initialization
    void Start()
    {

    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Includes inactive children, because OnShowTab hides every panel but the current one.
        m_marketPanels[0] = GetComponentInChildren<MarketObjectPanel>(true);

        m_marketPanels[1] = GetComponentInChildren<MarketAccessoryPanel>(true);
        m_marketPanels[2] = GetComponentInChildren<MarketUpgradePanel>(true);
        m_marketPanels[3] = GetComponentInChildren<MarketBirdPanel>(true);
        m_marketPanels[4] = GetComponentInChildren<MarketCoinPanel>(true);
        for (int i = 0; i < m_marketPanels.Length; ++i)
        {
            // A missing panel is skipped; its tab button still toggles in OnShowTab.
            if (m_marketPanels[i] == null)
                continue;
            m_marketPanels[i].Setup();
        }
        OnShowTab(0);

        // Caches the shown values so Update rewrites text only when a value changes.
        m_lastPotion = LocalPlayerProfile.Instance.gameData.potion;
        m_potionText.text = "Potion: " + m_lastPotion.ToString();
        m_lastCoin = LocalPlayerProfile.Instance.gameData.gold;
        m_coinText.text = "Gold: " + m_lastCoin.ToString("N0");
        m_lastGem = LocalPlayerProfile.Instance.gameData.gem;
        m_gemText.text = "Gem: " + m_lastGem.ToString("N0");
    }

    public void RefreshInfo()
    {
        for (int i = 0; i < m_marketPanels.Length; ++i)
        {
            if (m_marketPanels[i] == null)
                continue;
            if (m_marketPanels[i].gameObject.activeSelf)
            {
                m_marketPanels[i].RefreshInfo();
            }
        }
    }

    public void OnShowTab(int tab)
    {
        for (int i = 0; i < m_marketPanels.Length; ++i)
        {
            // m_tabButtons needs at least five entries, even for tabs with no panel.
            m_tabButtons[i].interactable = tab != i;
            if (m_marketPanels[i] == null)
                continue;
            m_marketPanels[i].gameObject.SetActive(tab == i);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (m_lastPotion != LocalPlayerProfile.Instance.gameData.potion)
        {
            m_lastPotion = LocalPlayerProfile.Instance.gameData.potion;
            m_potionText.text = "Potion: " + m_lastPotion.ToString();
        }
        if (m_lastCoin != LocalPlayerProfile.Instance.gameData.gold)
        {
            m_lastCoin = LocalPlayerProfile.Instance.gameData.gold;
            m_coinText.text = "Gold: " + m_lastCoin.ToString("N0");
        }
        if (m_lastGem != LocalPlayerProfile.Instance.gameData.gem)
        {
            m_lastGem = LocalPlayerProfile.Instance.gameData.gem;
            m_gemText.text = "Gem: " + m_lastGem.ToString("N0");
        }
    }
}
