using UnityEngine;
using TMPro;

/// <summary>
/// Section header showing a bird kind's name.
/// </summary>
public class MarketBirdKindHeader : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI m_kindNameText;

	public TextMeshProUGUI kindNameText
	{
		get
		{
			return m_kindNameText;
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
