/*
 * Fills one list entry with the name and owned count of the consumable at a slot number, and
 * exposes its serialized button read-only.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StarterItemEntry : MonoBehaviour
{
	[SerializeField]
	private Button m_button;
	public Button button {
		get { return m_button;}
	}

	[SerializeField]
	private TextMeshProUGUI m_nameText;
	[SerializeField]
	private TextMeshProUGUI m_remainText;

	// Use this for initialization
	void Start ()
	{
		
	}
	public void Setup(int comsumeSlot)
	{
		var config = DataConfigMrg.Instance.GetMarketConsumeObject(comsumeSlot);
		// A slot with no config blanks both texts instead of leaving old values.
		if(config == null)
		{
			m_nameText.text = string.Empty;
			m_remainText.text = string.Empty;
			return;
		}

		m_nameText.text = config.Name;
		// The same slot index reads the player's owned-count array, so a count of 3 shows as "x
		// 3".
		int count = LocalPlayerProfile.Instance.gameData.consumeObjects[comsumeSlot];
		m_remainText.text = "x " + count;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
