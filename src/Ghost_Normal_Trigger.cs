/*
 * Kills any human the dragon's body trigger touches, using this object's nearest RectTransform as
 * the source, and reports an "eat_civilian" quest action with the current zone index.
 */
using UnityEngine;

public class Ghost_Normal_Trigger : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D collision)
	{
		if (collision.CompareTag ("Human"))
		{
			HumanObject humanOb = collision.gameObject.GetComponent<HumanObject>();
			humanOb.KillByGhost (GetComponentInParent<RectTransform> ());

			QuestMgr.Instance.SignalAction ("eat_civilian", "human", "dragon", Gameplay.Instance.zoneIdx);
		}
	}

}
