/*
 * Shows the fusion picker, where the player takes two different non-Legendary bird types of the
 * same kind, each with at least three owned eggs, and turns them into one egg of the next kind.
 * Show resets the selection through OnCancel, which calls Reload to list every bird that can be
 * picked first. OnSelectBird stores the left choice and reloads the list so that only birds of
 * that same kind remain, then stores the right choice and switches to the confirm layer. OnConfirm
 * spends three eggs from each chosen bird, adds one target egg, saves the profile and opens the
 * break-egg popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FusionEggPopup : MonoBehaviour
{
	/// <summary>
	/// Parent under which extra fusion rows are cloned.
	/// </summary>
	[SerializeField]
	private Transform m_contentHolder;
	[SerializeField]
	private GameObject m_closeButton;

	[SerializeField]
	private GameObject m_selectorLayer;
	[SerializeField]
	private GameObject m_emptyLayer;
	[SerializeField]
	private GameObject m_confirmingLayer;

	/// <summary>
	/// Pool of row views; the first entry is the template for clones, so at least one must be
	/// assigned.
	/// </summary>
	[SerializeField]
	private List<FusionEntry> m_fusionEntries;

	[SerializeField]
	private Transform m_sideTF;
	[SerializeField]
	private GameObject[] m_selectedLayers;
	[SerializeField]
	private TextMeshProUGUI[] m_selectedNames;

	/// <summary>
	/// Bird indices of the first and second choice; -1 means no choice yet, which is what Show and
	/// OnCancel set.
	/// </summary>
	private int m_leftBirdId;
	private int m_rightBirdId;

	// Use this for initialization
	void Start()
	{

	}

	public void Show()
	{
		gameObject.SetActive(true);
		OnCancel();
	}

	/// <summary>
	/// Rebuilds the selectable list from the owned egg counts, in one of two modes set by
	/// m_leftBirdId.
	/// </summary>
	private void Reload()
	{
		var birdInfos = DataConfigMrg.Instance.birdInfos;

		// Walks only the indices present in both the config list and the saved counts.
		int minLength = Mathf.Min( birdInfos.Count, LocalPlayerProfile.Instance.gameData.ownedEggs.Length);

		List<int> eggIds = new List<int>();
		int[] counters = new int[5];
		for( int k = 0; k < counters.Length; k++)
		{
			counters[k] = 0;
		}
		// First pass counts, per kind, how many birds have at least three eggs; Legendary birds
		// are never counted.
		for( int k = 0; k < minLength; k++)
		{
			if( birdInfos[k].Kind == BirdKind.Legendary)
			{
				continue;
			}

			int ownedEgg = LocalPlayerProfile.Instance.gameData.ownedEggs[k];
			if( ownedEgg >= 3)
			{
				counters[(int)birdInfos[k].Kind]++;
			}
		}

		// Second pass keeps only birds whose kind has at least two such birds, since a fusion
		// needs two different ones; Legendary kinds stay at zero and drop out here.
		for( int k = 0; k < minLength; k++)
		{
			if( counters[(int)birdInfos[k].Kind] <= 1)
			{
				continue;
			}

			int ownedEgg = LocalPlayerProfile.Instance.gameData.ownedEggs[k];
			if( ownedEgg >= 3)
			{
				if( m_leftBirdId == -1)
				{
					eggIds.Add( k);
				}
				else
				{
					// Once a left bird is chosen, only other birds of its kind are offered, so the
					// same bird cannot fill both sides.
					if( k != m_leftBirdId
						&& birdInfos[k].Kind == birdInfos[m_leftBirdId].Kind)
					{
						eggIds.Add( k);
					}
				}
			}
		}

		m_confirmingLayer.SetActive( false);

		int totalCount = eggIds.Count;
		if( totalCount == 0)
		{
			m_selectorLayer.SetActive( false);
			m_emptyLayer.SetActive( true);
		}
		else
		{
			m_selectorLayer.SetActive( true);
			m_emptyLayer.SetActive( false);

			// Clones the template until the pool holds as many rows as candidates; rows are kept
			// and only hidden later, never destroyed.
			int differenceCount = totalCount - m_fusionEntries.Count;
			var sampleFusion = m_fusionEntries[0];
			for( int k = 0; k < differenceCount; k++)
			{
				var newFusion = Instantiate<FusionEntry>( sampleFusion, m_contentHolder.transform);
				m_fusionEntries.Add( newFusion);
			}

			for( int k = totalCount; k < m_fusionEntries.Count; k++)
			{
				m_fusionEntries[k].gameObject.SetActive( false);
			}

			for( int k = 0; k < totalCount; k++)
			{
				FusionEntry fusionEntry = m_fusionEntries[k];
				fusionEntry.gameObject.SetActive( true);

				int eggId = eggIds[k];
				// Pooled rows are reused, so old click handlers are removed before binding the new
				// bird id.
				fusionEntry.button.onClick.RemoveAllListeners();
				fusionEntry.button.onClick.AddListener( () => { OnSelectBird( eggId); });

				fusionEntry.Setup( eggId);
			}
		}
	}

	public void Hide()
	{
		gameObject.SetActive( false);
	}

	public void OnSelectBird( int birdId)
	{
		if( m_leftBirdId == -1)
		{
			m_selectedLayers[0].SetActive( true);
			m_selectedNames[0].text = DataConfigMrg.Instance.birdInfos[birdId].Name;

			// Mirrors the side marker horizontally after the first choice; OnCancel puts it back
			// to normal scale.
			m_sideTF.localScale = new Vector3( -1, 1, 1);
			m_leftBirdId = birdId;

			Reload();
		}
		else
		{
			m_selectedLayers[1].SetActive( true);
			m_selectedNames[1].text = DataConfigMrg.Instance.birdInfos[birdId].Name;

			m_rightBirdId = birdId;

			m_closeButton.SetActive( false);
			m_selectorLayer.SetActive( false);
			m_confirmingLayer.SetActive( true);
		}
	}

	/// <summary>
	/// Picks the result from the next kind by adding the offsets of both chosen birds from the
	/// first bird of their kind and wrapping by the size of the next kind.
	/// </summary>
	public void OnConfirm()
	{
		var birdInfos = DataConfigMrg.Instance.birdInfos;
		BirdKind leftKind = birdInfos[m_leftBirdId].Kind;
		BirdKind workingKind = (BirdKind)( (int)leftKind + 1);

		int sameKindAmount = 0;
		int firstBirdId = -1;
		int workingKindAmount = 0;
		int firstWorkingBirdId = -1;

		for( int k = 0; k < birdInfos.Count; k++)
		{
			if( birdInfos[k].Kind == workingKind)
			{
				if( firstWorkingBirdId == -1)
				{
					firstWorkingBirdId = k;
				}
				workingKindAmount++;
			}
			else if( birdInfos[k].Kind == leftKind)
			{
				if( firstBirdId == -1)
				{
					firstBirdId = k;
				}
				sameKindAmount++;
			}
		}

		// Example: left kind starts at index 0 and next kind at index 4 with 4 birds; choosing 1
		// and 3 gives 4 + (1 + 3) % 4 = 4.
		int targetBirdId = firstWorkingBirdId +
			( m_leftBirdId - firstBirdId + m_rightBirdId - firstBirdId)%workingKindAmount;

		LocalPlayerProfile.Instance.gameData.ownedEggs[m_leftBirdId] -= 3;
		LocalPlayerProfile.Instance.gameData.ownedEggs[m_rightBirdId] -= 3;
		LocalPlayerProfile.Instance.gameData.ownedEggs[targetBirdId]++;

		// If a spent bird has no eggs left, the equip slot holding it is cleared, so the market
		// never shows an equipped bird the player no longer owns.
		if( LocalPlayerProfile.Instance.gameData.ownedEggs[m_leftBirdId] <= 0)
		{
			if( LocalPlayerProfile.Instance.gameData.equipedBird0 == m_leftBirdId)
			{
				LocalPlayerProfile.Instance.gameData.equipedBird0 = -1;
			}
			else if( LocalPlayerProfile.Instance.gameData.equipedBird1 == m_leftBirdId)
			{
				LocalPlayerProfile.Instance.gameData.equipedBird1 = -1;
			}
		}
		if( LocalPlayerProfile.Instance.gameData.ownedEggs[m_rightBirdId] <= 0)
		{
			if( LocalPlayerProfile.Instance.gameData.equipedBird0 == m_rightBirdId)
			{
				LocalPlayerProfile.Instance.gameData.equipedBird0 = -1;
			}
			else if( LocalPlayerProfile.Instance.gameData.equipedBird1 == m_rightBirdId)
			{
				LocalPlayerProfile.Instance.gameData.equipedBird1 = -1;
			}
		}

		// Saves before opening the result popup so the changed counts are stored first.
		LocalPlayerProfile.Instance.SaveCommonData( false);

		MainMenu.Instance.OnShowBreakEggPopup( targetBirdId);
		Hide();
	}

	public void OnCancel()
	{
		m_leftBirdId = -1;
		m_rightBirdId = -1;

		m_closeButton.SetActive( true);
		m_selectorLayer.SetActive( true);
		m_confirmingLayer.SetActive( false);

		m_sideTF.localScale = Vector3.one;
		m_selectedLayers[0].SetActive( false);
		m_selectedLayers[1].SetActive( false);

		Reload();
	}

	// Update is called once per frame
	void Update()
	{

	}
}
