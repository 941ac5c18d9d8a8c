/*
 * Reacts when the dragon's blow attack touches another object. A car is flipped away from the
 * dragon only when the Dragon bonus level is at least 3. A bomb is frozen and counted as
 * destroyed. An object tagged "Moving" is deactivated. Each of these hits also sends a
 * "laze_destroy" quest action with its category.
 */
using Simple_Utility_Template;
using UnityEngine;


public class Ghost_LV24_Blow : MonoBehaviour
{
	void OnTriggerEnter2D (Collider2D collision)
	{
        string strCategory = string.Empty;
        bool actionTrigered = false;
		// The level check comes first, so at Dragon bonus levels below 3 a car falls through to
		// the other tags and matches none of them.
		if (Gameplay.Instance.GetBonusLevel (BonusType.Dragon) >= 3 && collision.CompareTag ("Car")) {
            actionTrigered = true;
            strCategory = "vehicle";
            var carOb = collision.gameObject.GetComponent<VehicleObject> ();
			// Passes the RectTransform of the nearest ancestor above this object's parent, which
			// the car flips away from.
			carOb.FlipByGhostBlow (transform.parent.GetComponentInParent<RectTransform> ());

			QuestMgr.Instance.SignalAction ("dragon_strike");

		} else if (collision.CompareTag ("Bomb")) {
			actionTrigered = true;
            strCategory = "bonb";
        
            BombObject bombOb = collision.GetComponent<BombObject> ();
			bombOb.FreezeByGhost ();

			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Dragon);
			QuestMgr.Instance.SignalAction("debomb", "laze");
		} else if (collision.CompareTag ("Moving")) {
			actionTrigered = true;
            strCategory = "moving";

            collision.gameObject.SetActive (false);
		}

		if (actionTrigered) {
			QuestMgr.Instance.SignalAction ("laze_destroy", strCategory);
		}
	}
}
