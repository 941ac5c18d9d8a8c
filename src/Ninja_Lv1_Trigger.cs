using UnityEngine;
using DG.Tweening;

public class Ninja_Lv1_Trigger : MonoBehaviour {

	public GameObject shurikenPrototype;

	void OnTriggerEnter2D(Collider2D collision)
	{
		// Fires a shuriken at the bomb and plays the throw animation. This trigger does not
		// destroy the bomb itself.
		if (collision.CompareTag ("Bomb")) {
			FireShuriken(collision.GetComponent<RectTransform> ());
			GetComponentInParent<NinjaObject> ().ThrowShuriken ();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Pulls a shuriken from the pool and tweens it for one second, snapped to whole values, to the
	/// bomb's position at launch. It does not follow a bomb that moves.
	/// </summary>
	void FireShuriken(RectTransform targetBomb)
	{
        SFXManager.instance.PlaySound(TypeSound.Ninja_Throw_Shuriken);
		//sinh ra mot shuriken di chui tren map - xem:ninja
		var flyingShuriken = CFX_SpawnSystem.GetNextObject (shurikenPrototype, true);

		//1. get position 
		RectTransform rectTrans = flyingShuriken.GetComponent<RectTransform>();
		rectTrans.transform.position = this.transform.position;
		// Position is set in world space first. Assigning transform.parent keeps the world
		// position, so the re-parent does not shift it.
		rectTrans.transform.parent = this.transform.parent;

		//2. di chyen rectTrans
		rectTrans.DOMove(targetBomb.transform.position, 1f, true).onComplete =
		() => {
			//destroy shuriken
			flyingShuriken.gameObject.SetActive(false);

			//remove ref
			targetBomb = null;
			flyingShuriken = null;
		};
	}
}
