/*
 * Explodes a bomb when a flying shuriken hits it. The shuriken is then deactivated and detached
 * from its parent, and the destroyed bomb is recorded under the Ninja bonus.
 */
using UnityEngine;
using Simple_Utility_Template;

public class Shuriken_Trigger : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag ("Bomb")) {
			collision.gameObject.GetComponent<BombObject> ().Explosion ();
			//deactive for moving then remove
			this.gameObject.SetActive(false);
			// Detaching clears the parent the shuriken was given when it was fired, so the
			// deactivated object no longer sits under that parent.
			this.transform.parent = null;

			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Ninja);
		}
	}
}
