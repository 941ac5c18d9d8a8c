/*
 * Shows one bird in the market: name, tip, level pips from the owned egg count, and equip or
 * unequip buttons based on the two equip slots. Setup binds the bird id and starts collapsed;
 * FillInfo can be run again to refresh after equip changes; OnCollapse animates the row open.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MarketBirdEntry : MonoBehaviour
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
	private GameObject m_bigLayer;
	[SerializeField]
	private MarketBirdLevelGroup[] m_levelGroups;
	[SerializeField]
	private Button m_equipButton;
	[SerializeField]
	private Button m_unequipButton;

	private bool m_bCollaped;
	private bool m_bBusy;

	private int m_birdId;

	public Button equipButton
	{
		get
		{
			return m_equipButton;
		}
	}

	public Button unequipButton
	{
		get
		{
			return m_unequipButton;
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	/// <summary>
	/// Starts collapsed at height 160 with the detail layer hidden.
	/// </summary>
	public void Setup( int birdId)
	{
		m_birdId = birdId;

		FillInfo();

		m_bCollaped = true;
		m_bigLayer.SetActive( false);

		m_bBusy = false;
		m_rectTransform.sizeDelta = new Vector2( m_rectTransform.sizeDelta.x, 160);
	}

	public void FillInfo()
	{
		var birdInfo = DataConfigMrg.Instance.birdInfos[m_birdId];

		m_nameText.text = birdInfo.Name;
		m_descText.text = birdInfo.Tip;

		int ownedEggCount = LocalPlayerProfile.Instance.gameData.ownedEggs[m_birdId];

		int levelGroup = 0;
		// Same grouping as the fusion row: three eggs per group, the last group holding the
		// remainder. Birds with no eggs get a gray icon and no groups.
		if( ownedEggCount > 0)
		{
			levelGroup = 1  + (ownedEggCount - 1)/3;
			m_iconImage.color = Color.white;
		}
		else
		{
			m_iconImage.color = Color.gray;
		}

		for( int k = 0; k < m_levelGroups.Length; k++)
		{
			m_levelGroups[k].gameObject.SetActive( k < levelGroup);

			if( k < levelGroup - 1)
			{
				m_levelGroups[k].Level = 3;
			}
			else if( k == levelGroup - 1)
			{
				m_levelGroups[k].Level = 1 + (ownedEggCount - 1)%3;
			}
		}

		// An equipped bird shows only the unequip button; an owned one shows equip; an unowned one
		// shows neither.
		if( LocalPlayerProfile.Instance.gameData.equipedBird0 == m_birdId
			|| LocalPlayerProfile.Instance.gameData.equipedBird1 == m_birdId)
		{
			m_equipButton.gameObject.SetActive( false);
			m_unequipButton.gameObject.SetActive( true);
		}
		else
		{
			if( LocalPlayerProfile.Instance.gameData.ownedEggs[m_birdId] > 0)
			{
				m_equipButton.gameObject.SetActive( true);
				m_unequipButton.gameObject.SetActive( false);
			}
			else
			{
				m_equipButton.gameObject.SetActive( false);
				m_unequipButton.gameObject.SetActive( false);
			}
		}
	}

	public void OnBuyItem()
	{


	}

	/// <summary>
	/// Tweens over 0.3 seconds between 160 and 320 pixels; the detail layer turns on only after
	/// opening completes.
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
			float height = 160 + (m_bCollaped? (1 - v) : v)*160;
			m_rectTransform.sizeDelta = new Vector2( m_rectTransform.sizeDelta.x, height);
		}).setOnComplete( () =>
		{
			m_bBusy = false;
			if( m_bCollaped)
			{
				m_bigLayer.SetActive( false);
			}
			else
			{
				m_bigLayer.SetActive( true);
			}
		});

	}

	public void OnEquip()
	{

	}

	public void OnUnequip()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
