/*
 * Runs a group of rider units on top of the shared zombie-group logic. Setup and Clear bracket the
 * group's life: after the base setup the rider loop sound and the motor speed-up are switched on,
 * and after the base clear both are switched off. Each chop first makes the head unit smoke, and
 * riders that drop low are thrown up instead of being killed in a hole.
 */
using UnityEngine;

public class RiderZController : ZombieController {
	// Use this for initialization
	void Start () {
		
	}
	
    override public void Setup(int initZombieCount, Vector2 initMapPos) {
        base.Setup(initZombieCount, initMapPos);

        MusicManager.instance.PlaySound (MusicManager.instance.riderExistSound);
        Gameplay.Instance.GainMotorSpeedUp (true);
    }
    override public void Clear() {
        base.Clear();

        MusicManager.instance.StopSound (MusicManager.instance.riderExistSound);
        Gameplay.Instance.GainMotorSpeedUp (false);

    }

    /// <summary>
    /// The cast relies on every member having been spawned as a RiderZObject by the override below.
    /// </summary>
    override public float ChopX(float dtTime) {
        ((RiderZObject)GetHeadZombie()).ActiveSmoke();
        return base.ChopX(dtTime);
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

        var rObject = Gameplay.Instance.SpawnGameObject<RiderZObject>();
        rObject.SetMapPos(mapPos);
        rObject.Setup(nextZombieId, nextUnitId);
        m_zombies[nextZombieId] = rObject;

        return rObject;
    }

    override protected void KillOutBoundZombie() {
        for(int i = 0; i < m_zombies.Length; i++) {
            if(m_zombies[i] == null) {
                continue;
            }
                
            // This uses the same left-bound test as the base, with a rider death sound. With
            // stuckWeight 10, a rider at map x 3.5 gives -6.5 and is killed as blocked. A rider
            // below map y -2 is thrown up rather than killed.
            if(-Gameplay.Instance.stuckWeight + m_zombies[i].mapPos.x < -6) {
                SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Rider);
                Gameplay.Instance.SignalKillZombie(m_zombies[i], DeathReason.BeBlocked);
            }
            else if(m_zombies[i].mapPos.y < -2) {
                ((RiderZObject)m_zombies[i]).ThowUp();
            }
        }
    }
}
