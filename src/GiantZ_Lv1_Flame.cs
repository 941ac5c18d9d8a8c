/*
 * Applies the giant's flame to whatever it touches. Humans are set on fire. A car is burned, then
 * hit between 1 and 5 times with random ids, and flipped each time a hit returns true. A bomb
 * explodes and is counted as destroyed. A moving car is flipped. Every case except humans also
 * sends the "laze_destroy" quest action.
 */
using Simple_Utility_Template;
using UnityEngine;


public class GiantZ_Lv1_Flame : MonoBehaviour
{
	int hitCount = 0;

	// Use this for initialization
	void Start ()
	{
		hitCount = Random.Range (1, 6); //count = 1 dame, count = 2 : 2dame... etc
	}

	void OnTriggerEnter2D (Collider2D collision)
	{
        string strCategory = string.Empty;
        bool actionTrigered = false;

        // The count is drawn again on every contact. Random.Range with int arguments excludes the
        // upper bound, so the result is 1 to 5.
        hitCount = Random.Range (1, 6);
		if (collision.CompareTag ("Human")) {
			HumanObject humanOb = collision.gameObject.GetComponent<HumanObject> ();
            humanOb.OnFire();

		} else if (collision.CompareTag ("Car")) {
			actionTrigered = true;
            strCategory = "vehicle";

            VehicleObject vehicleOb = collision.gameObject.GetComponent<VehicleObject> ();
			vehicleOb.BurnOnFlame ();
			for (int i = 0; i < hitCount; i++) {
				// Each hit uses a new random id from 1 to int.MaxValue.
				int hitId = Gamelogic.Extensions.GLRandom.Range (1, int.MaxValue);
				if (vehicleOb.OnHit (hitId, null))
					vehicleOb.FlipByGiantZFlame ();
			}

			// Sends the flip quest action once per car, whether or not any hit flipped it.
			QuestMgr.Instance.SignalAction ("flip_vehicle", (int)vehicleOb.vehicleType, "giantz", Gameplay.Instance.zoneIdx);
		} else if (collision.CompareTag ("Bomb")) {
			actionTrigered = true;
            strCategory = "bonb";

            BombObject bombOb = collision.GetComponent<BombObject> ();
			bombOb.Explosion ();

			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.GiantZ);
			QuestMgr.Instance.SignalAction("debomb", "laze");
		} else if (collision.CompareTag ("Moving")) {
			actionTrigered = true;
            strCategory = "moving";

            MovingCar movingCar = collision.gameObject.GetComponent<MovingCar> ();
			movingCar.FlipByGiantZFlame ();
		}

		if (actionTrigered) {
			QuestMgr.Instance.SignalAction ("laze_destroy", strCategory);
		}
	}
}
