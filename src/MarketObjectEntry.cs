using UnityEngine;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// One shop row: a collapsed small layer or an expanded big layer, for a single item or a multipack
/// of it.
/// </summary>
public class MarketObjectEntry : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_rectTransform;
    [SerializeField]
    private Image m_iconImage;
    [SerializeField]
    private TextMeshProUGUI m_nameText;
    [SerializeField]
    private TextMeshProUGUI m_descText;
    [SerializeField]
    private TextMeshProUGUI m_priceSmallText;
    [SerializeField]
    private TextMeshProUGUI m_priceBigText;
    [SerializeField]
    private GameObject m_smallLayer;
    [SerializeField]
    private GameObject m_bigLayer;
    [SerializeField]
    private Button m_buyButton;

    public Button buyButton
    {
        get
        {
            return m_buyButton;
        }
    }

    private bool m_bCollaped;
    private bool m_bBusy;
    private MarketObjectInfo m_marketObjectInfo;
    private int m_multipack;

    // Use this for initialization
    void Start()
    {
    }
    /// <summary>
    /// Always resets to the collapsed 160-unit height with the small layer shown, so reused rows
    /// never keep an earlier expanded state.
    /// </summary>
    public void Setup(MarketObjectInfo marketObjectInfo, int multipack = 1)
    {
        m_marketObjectInfo = marketObjectInfo;
        m_multipack = multipack;
        FillInfo();
        m_bCollaped = true;
        m_smallLayer.SetActive(true);
        m_bigLayer.SetActive(false);
        m_bBusy = false;
        m_rectTransform.sizeDelta = new Vector2(m_rectTransform.sizeDelta.x, 160.0f);
    }
    public void FillInfo()
    {
        // Both price texts show the whole row's price: the unit price times the pack size.
        if (m_multipack == 1)
        {
            m_nameText.text = m_marketObjectInfo.Name;
            m_priceSmallText.text = (m_marketObjectInfo.Price*m_multipack).ToString();
            m_priceBigText.text = "BUY\n" + m_marketObjectInfo.Price.ToString();
        }
        else
        {
            m_nameText.text = string.Format("{0} x{1}", m_marketObjectInfo.Name, m_multipack);
            m_priceSmallText.text = (m_marketObjectInfo.Price * m_multipack).ToString();
            // Multipack price is unit price times pack size, e.g. 250 x 5 shows "BUY\n1250".
            m_priceBigText.text = "BUY\n" + (m_marketObjectInfo.Price * m_multipack).ToString();
        }

        string descText = m_marketObjectInfo.Desc;
        // Only consumables show an owned count; their Slot indexes consumeObjects, so it must be
        // in range. A skip-mission row's Slot is its quest slot.
        if (m_marketObjectInfo.Slot!=-1 && m_marketObjectInfo.ObjectType == MarketObjectType.Consume)
        {
            int leftCount = LocalPlayerProfile.Instance.gameData.consumeObjects[m_marketObjectInfo.Slot];
            if (leftCount>0)
            {
                descText += string.Format(" ({0} left)", leftCount);
            }
        }
        
        m_descText.text = descText;
    }
    public void OnBuyItem()
    {
        if (m_marketObjectInfo.ObjectType == MarketObjectType.Consume)
        {
            MainMenu.Instance.OnBuyConsumeObject(m_marketObjectInfo, m_multipack); 
        }
        else if (m_marketObjectInfo.ObjectType == MarketObjectType.Hat)
        {
            MainMenu.Instance.OnBuyLotteryTicket(m_marketObjectInfo);
        }
        else if (m_marketObjectInfo.ObjectType == MarketObjectType.SkipMission)
        {
            if (MainMenu.Instance.OnBuySkipMission(m_marketObjectInfo) == true)
            {
                m_buyButton.interactable = false; 
            }
        }
        // Refreshes the description so the "left" count follows the purchase.
        FillInfo();
    }

    /// <summary>
    /// Toggles between 160 and 260 units over 0.3 seconds; clicks during the tween are ignored.
    /// </summary>
    public void OnCollapse()
    {
        if (m_bBusy)
        {
            return;
        }
        m_bBusy = true;
        // The flag flips before the tween so the update lambda knows which way to animate.
        m_bCollaped = !m_bCollaped;
        LeanTween.value(gameObject, 0.0f, 1.0f, 0.3f)
            .setOnUpdate((float v) =>
            {
                float height = 160.0f + (m_bCollaped? (1.0f-v) : v) * 100.0f;
                m_rectTransform.sizeDelta = new Vector2(m_rectTransform.sizeDelta.x, height);
            }).setOnComplete(() =>
            {
                m_bBusy = false;
                // Layers swap only after the tween finishes, so the content does not jump while
                // the height changes.
                if (m_bCollaped)
                {
                    m_smallLayer.SetActive(true);
                    m_bigLayer.SetActive(false);
                }
                else
                {
                    m_smallLayer.SetActive(false);
                    m_bigLayer.SetActive(true);
                }
            });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
