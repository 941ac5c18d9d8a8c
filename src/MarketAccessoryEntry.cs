/*
 * Shows one background row in the market, picked by slot among the zone entries that need potions.
 * Setup sets the slot, fills the texts and starts collapsed; OnCollapse animates the row between
 * its short and tall heights.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MarketAccessoryEntry : MonoBehaviour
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
	/// <summary>
	/// Set while the height tween runs so that clicks during the animation are ignored.
	/// </summary>
	private bool m_bBusy;

	private int m_accessorySlot;
	// Use this for initialization
	void Start()
	{

	}

	/// <summary>
	/// Starts collapsed at height 160, matching the small layer being shown.
	/// </summary>
	public void Setup( int slot)
	{
		m_accessorySlot = slot;

		FillInfo();

		m_bCollaped = true;
		m_smallLayer.SetActive( true);
		m_bigLayer.SetActive( false);

		m_bBusy = false;
		m_rectTransform.sizeDelta = new Vector2( m_rectTransform.sizeDelta.x, 160);
	}

	/// <summary>
	/// Finds the zone whose position among zones with a positive PotionRequire equals the slot;
	/// slot 1 is the second such zone in list order.
	/// </summary>
	public void FillInfo()
	{
		var zoneParams = DataConfigMrg.Instance.zoneParams;

		ZoneParam zoneParam = null;
		int counter = 0;
		for( int k = 0; k < zoneParams.Count; k++)
		{
			if( zoneParams[k].PotionRequire <= 0)
			{
				continue;
			}
			if( counter == m_accessorySlot)
			{
				zoneParam = zoneParams[k];
				break;
			}
			counter++;
		}
		m_nameText.text = string.Format( "{0}", zoneParam.Name);
		m_descText.text = string.Format( "Background: {0}", zoneParam.Name);
		// The requirement text is filled only while the player has fewer potions than needed;
		// otherwise both price texts are empty.
		if( LocalPlayerProfile.Instance.gameData.potion < zoneParam.PotionRequire)
		{
			m_priceBigText.text = string.Format( "Require Potion {0}", zoneParam.PotionRequire);
			m_priceSmallText.text = string.Format( "Require Potion {0}", zoneParam.PotionRequire);
		}
		else
		{
			m_priceBigText.text = string.Empty;
			m_priceSmallText.text = string.Empty;
		}
	}

	public void OnBuyItem()
	{


	}

	/// <summary>
	/// Tweens over 0.3 seconds between 160 and 260 pixels; the layers swap only when the tween
	/// completes.
	/// </summary>
	public void OnCollapse()
	{
		if( m_bBusy)
		{
			return;
		}

		m_bBusy = true;

		m_bCollaped = !m_bCollaped;
		LeanTween.value( gameObject, 0, 1, 0.3f).setOnUpdate( (float v) =>
		{
			float height = 160 + (m_bCollaped? (1 - v) : v)*100;
			m_rectTransform.sizeDelta = new Vector2( m_rectTransform.sizeDelta.x, height);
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
