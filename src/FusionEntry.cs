/*
 * Draws one row of the fusion picker: the bird's name and level groups worked out from its owned
 * egg count. The popup sets the row up and binds its button through the button property.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FusionEntry : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI m_nameText;
	[SerializeField]
	private Image[] m_iconImages;
	[SerializeField]
	private MarketBirdLevelGroup[] m_levelGroups;
	[SerializeField]
	private GameObject m_subLayer;

	[SerializeField]
	private Button m_button;


	private int m_birdId;


	public Button button
	{
		get
		{
			return m_button;
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	/// <summary>
	/// Every three eggs fill one group of three pips. Example: 7 eggs gives levelGroup 1 + 6/3 = 3;
	/// groups 0 and 1 get Level 3 and group 2 gets 1 + 6 % 3 = 1.
	/// </summary>
	public void Setup( int birdId)
	{
		m_birdId = birdId;

		var birdInfo = DataConfigMrg.Instance.birdInfos[m_birdId];

		m_nameText.text = birdInfo.Name;

		int ownedEggCount = LocalPlayerProfile.Instance.gameData.ownedEggs[m_birdId];

		int levelGroup = 0;
		if( ownedEggCount > 0)
		{
			levelGroup = 1  + (ownedEggCount - 1)/3;
		}
		else
		{
		}

		// The extra layer shows only when a second group is needed, that is from four eggs up.
		m_subLayer.SetActive( levelGroup > 1);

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
	}

	// Update is called once per frame
	void Update()
	{

	}
}
