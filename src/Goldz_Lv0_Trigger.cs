/*
 * Turns whatever the gold unit's trigger touches into gold, for bombs, cars and moving cars alike.
 * Only bombs are recorded in the local statistics as destroyed, under the GoldZ bonus.
 */
using UnityEngine;
using Simple_Utility_Template;

public class Goldz_Lv0_Trigger : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D collision)
	{
		if (collision.CompareTag ("Bomb")) {//infect nearby bomb => bomb turn to gold
			BombObject bombOb = collision.GetComponent<BombObject> ();
			bombOb.TurnIntoGold ();

			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.GoldZ);
		} else if (collision.CompareTag ("Car")) {
			VehicleObject vehicleOb = collision.GetComponent<VehicleObject> ();
			vehicleOb.TurnIntoGold();
		}
		else if (collision.CompareTag ("Moving"))
		{
			//infect moving car
			MovingCar movingCarOb = collision.GetComponent<MovingCar> ();
			movingCarOb.TurnIntoGold ();
		}
	}
}
