/*
 * Detects targets near the dragon. A human who is not a vehicle human makes the dragon scare
 * humans. A car at Dragon bonus level 3 or more, or a bomb at level 1 or more, starts the ghost
 * blow. This matches the car rule that Ghost_LV24_Blow applies.
 */
using UnityEngine;

public class Ghost_Radar_Trigger : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D collision)
	{
		if (collision.CompareTag ("Human"))
		{
			if (!collision.GetComponent<HumanObject> ().IsVehicleHuman)
				GetComponentInParent<DragonObject> ().ScareHuman ();
		}
		else if ((Gameplay.Instance.GetBonusLevel (BonusType.Dragon) >= 3 && collision.CompareTag ("Car"))
			|| (Gameplay.Instance.GetBonusLevel (BonusType.Dragon) >= 1 && collision.CompareTag ("Bomb"))) {
			GetComponentInParent<DragonObject> ().PlayGhostBlow ();
		}
	}
}
