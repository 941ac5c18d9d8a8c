/*
 * Runs a group of quarterback units with the shared zombie-group logic, overriding only which
 * object is spawned. Slot and unit id are chosen as in the base class: the first empty slot in
 * fill order and the lowest free unit id, with null when none is left.
 */
using UnityEngine;

public class QuarterbackController : ZombieController {
    
	// Use this for initialization
	void Start () {
		
	}

    override public void Setup(int initZombieCount, Vector2 initMapPos) {
        base.Setup(initZombieCount, initMapPos);
    }

    override protected ZombieObject NewInstanseZombieObject(Vector2 mapPos) {
        int nextZombieId = -1;
        for(int i = 0; i < m_zombieAlignX.Length; i++) {
            if(m_zombies[m_zombieAlignX[i]] == null) {
                nextZombieId = m_zombieAlignX[i];
                break;
            }
        } 

        if(nextZombieId == -1) {
            return null;
        }
        
        //-- Get new unitId.
        bool[] idTaken = new bool[m_zombieAlignX.Length];
        for(int i = 0; i < m_zombies.Length; i++) {
            idTaken[i] = false;
        }

        for(int i = 0; i < m_zombies.Length; i++) {
            if(m_zombies[i] == null) {
                continue;
            }

            idTaken[m_zombies[i].unitId] = true;
        }

        int nextUnitId = -1;
        for(int i = 0; i < idTaken.Length; i++) {
            if(idTaken[i] == false) {
                nextUnitId = i;
                break;
            }
        }

        if(nextUnitId == -1) {
            return null;
        }

        // Spawns silently, unlike the base version. Setup reaches this through the virtual spawn
        // call.
        var rObject = Gameplay.Instance.SpawnGameObject<QuarterbackObject>();
        rObject.SetMapPos(mapPos);
        rObject.Setup(nextZombieId, nextUnitId);
        m_zombies[nextZombieId] = rObject;

        return rObject;
    }
}
