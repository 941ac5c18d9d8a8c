using UnityEngine;

/// <summary>
/// Sits on the magnet radar under the player; diamonds touching it start flying to the player's
/// RectTransform.
/// </summary>
public class Absorb_Diamond_Trigger : MonoBehaviour {

	private RectTransform currentPlayerTrans;
	private RectTransform radarTransform;

	// Use this for initialization
	void Start () {

		currentPlayerTrans = transform.parent.GetComponentInParent<RectTransform> ();
		radarTransform = GetComponent<RectTransform> ();
	}

	void OnTriggerEnter2D (Collider2D collision)
	{
		// Unity still sends trigger callbacks to disabled components, so this check is what makes
		// enabled switch the magnet off.
		if (!this.enabled)
			return;

		if (collision.CompareTag ("Diamond"))
		{
			DiamondObject diaOb = collision.GetComponent<DiamondObject>();
			diaOb.AbsorbByPlayer (currentPlayerTrans);

			SFXManager.instance.PlaySound (TypeSound.Gold_Magnet);

			//both user and diamond has RectTransform, so we using it to detect and movement
		}
	}
}
