/*
 * Lays out one accessory row per zone that needs potions, cloning the content holder's first child
 * as needed and hiding spare children. It counts zones with the same filter
 * MarketAccessoryEntry.FillInfo uses, so row k shows the k-th such zone.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketAccessoryPanel : BaseMarketPanel
{
	[SerializeField]
	private Transform m_contentHolder;

	private List<MarketAccessoryEntry> m_accessoryEntries = new List<MarketAccessoryEntry>();
	// Use this for initialization
	void Start()
	{

	}

	public override void Setup()
	{
		var zoneParams = DataConfigMrg.Instance.zoneParams;
		int counter = 0;
		for( int k = 0; k < zoneParams.Count; k++)
		{
			if( zoneParams[k].PotionRequire <= 0)
			{
				continue;
			}
			counter++;
		}


		// The first child is the template, so the holder must have at least one child.
		var sampleEntry = m_contentHolder.GetChild( 0).gameObject;
		int differenceNumber = counter - m_contentHolder.childCount;
		for( int k = 0; k < differenceNumber; k++)
		{
			Instantiate( sampleEntry, m_contentHolder);
		}
		// Extra children from an earlier, longer list are hidden, not destroyed.
		for( int k = counter; k < m_contentHolder.childCount; k++)
		{
			m_contentHolder.GetChild( k).gameObject.SetActive( false);
		}

		m_accessoryEntries.Clear();
		for( int k = 0; k < counter; k++)
		{
			MarketAccessoryEntry accessoryEntry = m_contentHolder.GetChild( k).GetComponent<MarketAccessoryEntry>();
			accessoryEntry.gameObject.SetActive( true);
			m_accessoryEntries.Add( accessoryEntry);
		}
		for( int k = 0; k < counter; k++)
		{
			m_accessoryEntries[k].Setup(k);
		}
	}

	public override void RefreshInfo()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
