/*
 * Shows one left and one right zone object picked by index, hiding the pair shown by the previous
 * Setup call.
 */
using System.Collections.Generic;
using UnityEngine;


public class TransitionObject : BaseObject 
{
	/// <summary>
	/// Zones currently shown, null until the first Setup, kept so the next call can hide them.
	/// </summary>
	GameObject lastLeft;
	GameObject lastRight;

	[SerializeField] List<GameObject> leftZones = new List<GameObject>();
	[SerializeField] List<GameObject> rightZones = new List<GameObject>();

	void Start () 
	{
		
	}

	/// <summary>
	/// Indices outside the lists throw, after the old pair is already hidden.
	/// </summary>
	public void Setup(int fromZone, int toZone)
	{
		// Esconde los zonas anteriores
		if(lastLeft != null) lastLeft.SetActive(false);
		if(lastRight != null) lastRight.SetActive(false);

		// Actualiza los zonas actuales
		lastLeft = leftZones[fromZone];
		lastRight = rightZones[toZone];

		// Activa los zonas
		lastLeft.SetActive(true);
		lastRight.SetActive(true);
	}

	public override void OnGameStep(float dtTime)
	{
		base.OnGameStep(dtTime);
	}
}
