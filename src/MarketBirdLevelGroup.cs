using UnityEngine;

public class MarketBirdLevelGroup : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_levels;

	public int Level
	{
		set
		{
			// Exactly three pips are expected; a value of 0 hides them all and 3 or more shows
			// them all.
			for( int k = 0; k < 3; k++)
			{
				m_levels[k].SetActive( k < value);
			}
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
