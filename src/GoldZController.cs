/*
 * Drives a group of gold units that reuse the inherited ZombieController behaviour. Only spawning
 * is overridden, so that each new unit is a GoldZObject placed in the first free slot in
 * m_zombieAlignX order, with the lowest unit id not yet in use.
 */
using UnityEngine;

public class GoldZController : ZombieController {
	// Use this for initialization
	void Start () {
	
	}

	public override
	void Setup(int initZombieCount, Vector2 initMapPos)
	{
		base.Setup(initZombieCount, initMapPos);
	}

	protected override
	ZombieObject NewInstanseZombieObject(Vector2 mapPos)
	{
		// find align
		int align = -1;
		for(int i = 0; i < m_zombieAlignX.Length; ++i)
		{
			if(m_zombies[m_zombieAlignX[i]] == null)
			{
				align = m_zombieAlignX[i];
				break;
			}
		}

		// When no slot is free, nothing is spawned and null is returned. The same happens below
		// when no unit id is free.
		if(align == -1)
		{
			return null;
		}

		// find unitId
		// create map unitId status
		bool[] unitIdList = new bool[m_zombieAlignX.Length];
		for(int i = 0; i < m_zombies.Length; ++i)
		{
			unitIdList[i] = false;
		}
		// Marks the ids already in use. If ids 0 and 2 are taken, the new unit gets id 1.
		for(int i = 0; i < m_zombies.Length; ++i)
		{
			if( m_zombies[i] != null )
			{
				unitIdList[m_zombies[i].unitId] = true;
			}
		}
		// fill unitId
		int unitId = -1;
		for(int i = 0; i < unitIdList.Length; ++i)
		{
			if( unitIdList[i] == false )
			{
				unitId = i;
				break;
			}
		}
		if( unitId == -1 ) return null;

		GoldZObject goldZ = Gameplay.Instance.SpawnGameObject<GoldZObject>();
		goldZ.SetMapPos(mapPos);
		goldZ.Setup(align, unitId);
		m_zombies[align] = goldZ;

		return goldZ;
	}
}
