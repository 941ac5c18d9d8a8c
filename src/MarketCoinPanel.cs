/*
 * Lists one coin entry per configured offer, in config order, cloning the content holder's first
 * child when more rows are needed and hiding any spare children.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketCoinPanel : BaseMarketPanel
{
	[SerializeField]
	private Transform m_contentHolder;

	private List<MarketCoinEntry> m_coinEntries = new List<MarketCoinEntry>();
	// Use this for initialization
	void Start()
	{

	}

	public override void Setup()
	{
		var marketCoinInfos = DataConfigMrg.Instance.marketCoinInfos;
		int totalCount = marketCoinInfos.Count;

		// The first child is the template, so the holder must have at least one child.
		var sampleEntry = m_contentHolder.GetChild( 0).gameObject;
		int differenceNumber = totalCount - m_contentHolder.childCount;
		for( int k = 0; k < differenceNumber; k++)
		{
			Instantiate( sampleEntry, m_contentHolder);
		}
		for( int k = totalCount; k < m_contentHolder.childCount; k++)
		{
			m_contentHolder.GetChild( k).gameObject.SetActive( false);
		}

		// The list is rebuilt on each Setup so that it holds only the rows now active.
		m_coinEntries.Clear();
		for( int k = 0; k < totalCount; k++)
		{
			MarketCoinEntry coinEntry = m_contentHolder.GetChild( k).GetComponent<MarketCoinEntry>();
			coinEntry.gameObject.SetActive( true);
			coinEntry.SetInfo( marketCoinInfos[k]);
			m_coinEntries.Add( coinEntry);
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
