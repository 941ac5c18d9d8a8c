/*
 * Scrolls a milestone with the map. Once it is past −24 map units, it deactivates and reports
 * "through_tunnel" with the tunnel index minus one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MilestoneObject : BaseObject
{
	[SerializeField]
	private TextMeshProUGUI m_valueText;
	public string valueText
	{
		get 
		{ 
			return m_valueText.text;
		}
		set { m_valueText.text = value; }
	}

	protected Vector2 m_mapSize;
	public Vector2 mapSize
	{
		get
		{
			return m_mapSize;
		}
	}

	/// <summary>
	/// Size is in map units. The rect uses 120 per unit, so (2, 1) gives 240 × 120, while the
	/// sprite is scaled by the raw size.
	/// </summary>
	public void SetSize(Vector2 size)
	{
		m_mapSize = size;
		rectTransform.sizeDelta = size * 120;
		spriteRenderer.transform.localScale = size;
	}

	void Start()
	{
		m_hasReachTunnel = false;
	}

	public void ResetTrigger()
	{
		m_hasReachTunnel = false;
	}

	bool m_hasReachTunnel;

	public override void OnGameStep(float dtTime)
	{
		base.OnGameStep(dtTime);
		if (m_mapPos.x < -24)
		{
			gameObject.SetActive(false);
			QuestMgr.Instance.SignalAction("through_tunnel", Gameplay.Instance.realTunnelIdx -1);
		}
	}
}
