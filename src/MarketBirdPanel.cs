/*
 * Builds the bird market list: one entry per configured bird, with a kind header placed before
 * each run of birds of one kind. The list is built once, then each Setup rebinds every entry and
 * its equip and unequip buttons. Equip changes write to the two saved equip slots and call
 * RefreshInfo, which refills every entry and the slot labels.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MarketBirdPanel : BaseMarketPanel
{
	[SerializeField]
	private Transform m_contentHolder;
	[SerializeField]
	private MarketBirdKindHeader m_sampleKindHeader;
	[SerializeField]
	private MarketBirdEntry m_sampleBirdEntry;
	/// <summary>
	/// Stays null until the first Setup; the index of each entry equals its bird id.
	/// </summary>
	private List<MarketBirdEntry> m_birdEntries;

	[SerializeField]
	private TextMeshProUGUI m_slot1Text;
	[SerializeField]
	private TextMeshProUGUI m_slot2Text;

	// Use this for initialization
	void Start()
	{

	}

	public override void Setup()
	{
		var birdInfos = DataConfigMrg.Instance.birdInfos;
		if( m_birdEntries == null)
		{
			m_birdEntries = new List<MarketBirdEntry>();
			// The scene's template header and entry stand for bird 0, so the header is labelled
			// Classic and cloning starts at index 1.
			BirdKind previousKind = BirdKind.Classic;
			m_sampleKindHeader.kindNameText.text = previousKind.ToString();
			m_birdEntries.Add( m_sampleBirdEntry);
			for( int k = 1; k < birdInfos.Count; k++)
			{
				var birdInfo = birdInfos[k];
				// A new header is cloned whenever a bird's kind differs from the one before, so a
				// kind that appears in two separate runs gets two headers.
				if( birdInfo.Kind != previousKind)
				{
					var kindHeader = Instantiate<MarketBirdKindHeader>( m_sampleKindHeader, m_contentHolder);
					previousKind = birdInfo.Kind;
					kindHeader.kindNameText.text = previousKind.ToString();
				}

				var newEntry = Instantiate<MarketBirdEntry>( m_sampleBirdEntry, m_contentHolder);
				m_birdEntries.Add( newEntry);
			}
		}

		for( int k = 0; k < m_birdEntries.Count; k++)
		{
			// Copied into a local so each lambda captures its own id, not the loop variable.
			int birdId = k;
			m_birdEntries[k].Setup( k);
			m_birdEntries[k].equipButton.onClick.RemoveAllListeners();
			m_birdEntries[k].equipButton.onClick.AddListener( () => { OnEquipBird( birdId); });

			m_birdEntries[k].unequipButton.onClick.RemoveAllListeners();
			m_birdEntries[k].unequipButton.onClick.AddListener( () => { OnUnequipBird( birdId); });
		}

		ReloadEquipedBird();
	}

	public void OnBuyButtonClicked()
	{
		MainMenu.Instance.OnShowBuyEggPopup();
	}

	public void OnFusionButtonClicked()
	{
		MainMenu.Instance.OnShowFusionEggPopup();
	}

	private void ReloadEquipedBird()
	{
		if( LocalPlayerProfile.Instance.gameData.equipedBird0 == -1)
		{
			m_slot1Text.text = string.Empty;
		}
		else
		{
			m_slot1Text.text = DataConfigMrg.Instance.birdInfos[LocalPlayerProfile.Instance.gameData.equipedBird0].Name;
		}
		if( LocalPlayerProfile.Instance.gameData.equipedBird1 == -1)
		{
			m_slot2Text.text = string.Empty;
		}
		else
		{
			m_slot2Text.text = DataConfigMrg.Instance.birdInfos[LocalPlayerProfile.Instance.gameData.equipedBird1].Name;
		}
	}

	/// <summary>
	/// Fills the first empty slot; when both slots are taken, nothing changes.
	/// </summary>
	public void OnEquipBird( int birdId)
	{
		if( LocalPlayerProfile.Instance.gameData.equipedBird0 == -1)
		{
			LocalPlayerProfile.Instance.gameData.equipedBird0 = birdId;
			RefreshInfo();
		}
		else if( LocalPlayerProfile.Instance.gameData.equipedBird1 == -1)
		{
			LocalPlayerProfile.Instance.gameData.equipedBird1 = birdId;
			RefreshInfo();
		}
		else
		{
		}
	}

	/// <summary>
	/// Clears whichever slot holds the bird; if neither does, nothing changes.
	/// </summary>
	public void OnUnequipBird( int birdId)
	{
		if( LocalPlayerProfile.Instance.gameData.equipedBird0 == birdId)
		{
			LocalPlayerProfile.Instance.gameData.equipedBird0 = -1;
			RefreshInfo();
		}
		else if( LocalPlayerProfile.Instance.gameData.equipedBird1 == birdId)
		{
			LocalPlayerProfile.Instance.gameData.equipedBird1 = -1;
			RefreshInfo();
		}
		else
		{
		}
	}

	public override void RefreshInfo()
	{
		//reload all infos
		for( int k = 0; k < m_birdEntries.Count; k++)
		{
			m_birdEntries[k].FillInfo();
		}

		ReloadEquipedBird();
	}

	// Update is called once per frame
	void Update()
	{

	}
}
