/*
 * Shows one coin offer. SetInfo builds the name from placeholder text, sets price labels by item
 * type and resets the row to collapsed; OnBuyItem hands the stored offer to MainMenu by type;
 * OnCollapse animates the row and its name box together.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MarketCoinEntry : MonoBehaviour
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

	private bool m_bCollaped;
	private bool m_bBusy;

	private MarketCoinInfo m_marketCoinInfo;

	// Use this for initialization
	void Start()
	{

	}

	public void SetInfo( MarketCoinInfo marketCoinInfo)
	{
		m_marketCoinInfo = marketCoinInfo;

		// "[GainValue]" is replaced by GainValue with thousand separators; in an English culture
		// 12500 becomes "12,500".
		string nameText = marketCoinInfo.Name.Replace( "[GainValue]", marketCoinInfo.GainValue.ToString("N0"));

		// The newline is added only when the name part is not empty, so an empty name leaves just
		// the gain text.
		if( !string.IsNullOrEmpty( nameText))
		{
			nameText += "\n";
		}
		nameText += marketCoinInfo.GainText.Replace("[GainValue]", marketCoinInfo.GainValue.ToString("N0"));
		m_nameText.text = nameText;

		m_descText.text = marketCoinInfo.Desc;

		// Diamond offers show their pay value; RealMoney and Custom offers show "Free". Any other
		// type leaves the labels as they were.
		if( marketCoinInfo.ItemType == MarketCoinItemType.RealMoney)
		{
			m_priceSmallText.text = "Free";
			m_priceBigText.text = "Free";
		}
		else if( marketCoinInfo.ItemType == MarketCoinItemType.Diamond)
		{
			m_priceSmallText.text = marketCoinInfo.PayValue.ToString("N0");
			m_priceBigText.text = "Buy " + marketCoinInfo.PayValue.ToString("N0");
		}
		else if( marketCoinInfo.ItemType == MarketCoinItemType.Custom)
		{
			m_priceSmallText.text = "Free";
			m_priceBigText.text = "Free";
		}

		m_bCollaped = true;
		m_smallLayer.SetActive( true);
		m_bigLayer.SetActive( false);

		m_bBusy = false;
		m_rectTransform.sizeDelta = new Vector2( m_rectTransform.sizeDelta.x, 160);
		// The name box starts at 160 to match the collapsed row.
		m_nameText.rectTransform.sizeDelta = new Vector2( m_nameText.rectTransform.sizeDelta.x, 160);
	}

	public void OnBuyItem()
	{
		if( m_marketCoinInfo.ItemType == MarketCoinItemType.RealMoney)
		{
			MainMenu.Instance.OnBuyCoinIAPItem( m_marketCoinInfo);
		}
		else if( m_marketCoinInfo.ItemType == MarketCoinItemType.Diamond)
		{
			MainMenu.Instance.OnBuyCoinDiamondItem( m_marketCoinInfo);
		}
		else if( m_marketCoinInfo.ItemType == MarketCoinItemType.Custom)
		{
			MainMenu.Instance.OnBuyCoinCustomItem( m_marketCoinInfo);
		}
	}

	public void OnCollapse()
	{
		if( m_bBusy)
		{
			return;
		}

		m_bBusy = true;

		m_bCollaped = !m_bCollaped;
		// Over 0.3 seconds the row grows from 160 to 260 while the name box shrinks from 160 to
		// 100, and the reverse on collapse; clicks during the tween are ignored.
		LeanTween.value( gameObject, 0, 1, 0.3f).setOnUpdate( (float v) =>
		{
			float height = 160 + (m_bCollaped? (1 - v) : v)*100;
			m_rectTransform.sizeDelta = new Vector2( m_rectTransform.sizeDelta.x, height);

			float nameHeight = 160 - (m_bCollaped? (1 - v) : v)*60;
			m_nameText.rectTransform.sizeDelta = new Vector2( m_nameText.rectTransform.sizeDelta.x, nameHeight);
		}).setOnComplete( () =>
		{
			m_bBusy = false;
			if( m_bCollaped)
			{
				m_smallLayer.SetActive( true);
				m_bigLayer.SetActive( false);
			}
			else
			{
				m_smallLayer.SetActive( false);
				m_bigLayer.SetActive( true);
			}
		});

	}

	// Update is called once per frame
	void Update()
	{

	}
}
