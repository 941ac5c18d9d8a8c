//
// Class ZombieController
//

using UnityEngine;
using System.Collections.Generic;

public class ZombieController : BaseController {
    /// <summary>
    /// Members by slot. Null marks an empty slot, and the lowest occupied slot holds the head.
    /// </summary>
    protected ZombieObject[] m_zombies = new ZombieObject[100];
    /// <summary>
    /// The order in which empty slots are filled, built by InitAlignX.
    /// </summary>
    protected int[] m_zombieAlignX = new int[100];
    /// <summary>
    /// Tap history with the newest entry at index 0, shifted by ProcessJump so followers repeat the
    /// head's jumps after a delay.
    /// </summary>
    protected bool[] m_jumpStatus = new bool[1000];
    /// <summary>
    /// A reused buffer returned by DectectExtantZombie; its contents are replaced on every call.
    /// </summary>
    private List<ZombieObject> zombieObjects = new List<ZombieObject>();

	void Start () {
		
	}

    //-- Align zombie from center.
    public virtual void InitAlignX() {
        // Entry y*10+i is alignColumn[i]*10+y. The first ten slots filled are 0, 20, 40, 60, 80,
        // 10, 30, 50, 70, 90, followed by 1, 21, 41 and so on.
        int[] alignColumn = new int[]{0, 2, 4, 6, 8, 1, 3, 5, 7, 9};
        for(int y = 0; y < 10; y++) {
            for(int i = 0; i < 10; i++) {
                m_zombieAlignX[y * 10 + i] = alignColumn[i] * 10 + y; 
            }
        }
    }

    //--------------------------------------
    // GameEntry function implementation
    //--------------------------------------
    
    override public void Setup(int initZombieCount, Vector2 initMapPos) {
        base.Setup(initZombieCount, initMapPos);


        // The fill order must exist before any spawn below reads it.
        InitAlignX();
        //-- Clear all
        for(int i = 0; i < m_jumpStatus.Length; i++) {
            m_jumpStatus[i] = false;
        }

        // References are dropped here without deactivating the objects.
        for(int i = 0; i < m_zombies.Length; i++) {
            m_zombies[i] = null;
        }

        //-- Add zombie.
        for (int i = 0; i < initZombieCount; i++) {
            // The first unit is marked leader. Before play starts, each unit is also registered in
            // the init list.
            ZombieObject zomObj = NewInstanseZombieObject(initMapPos);
            zomObj.isLeader = (i == 0);
            
            if(Gameplay.Instance.IsPlaying == false) {
                Gameplay.Instance.AddToInitZombieList(zomObj);
            }
        }
    }

    /// <summary>
    /// Hides and releases every member, then has the gameplay refresh the equipped hats.
    /// </summary>
    override public void Clear() {
        for(int i = 0; i < m_zombies.Length; i++) {
            if(m_zombies[i] == null) {
                continue;
            }

            m_zombies[i].gameObject.SetActive(false);
            m_zombies[i] = null;
        }
        Gameplay.Instance.UpdateEquippedHats();
    }

    /// <summary>
    /// Takes the first empty slot in fill order, then the smallest unit id no current member holds,
    /// and returns null when either runs out. During play an intro sound named after the zombie id
    /// follows, with ids of 6 and up shifted down by one, so id 7 plays IZ_6.
    /// </summary>
    protected virtual ZombieObject NewInstanseZombieObject(Vector2 mapPos) {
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

            // unitId must stay below 100, since idTaken has one entry per alignment slot.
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
        
        ZombieObject rObject = Gameplay.Instance.SpawnGameObject<ZombieObject>();
        rObject.SetMapPos(mapPos);
        rObject.Setup(nextZombieId, nextUnitId);
        m_zombies[nextZombieId] = rObject;

        if(Gameplay.Instance.IsPlaying){
            if(rObject.m_zoombieID < 6)
                SFXManager.instance.PlaySound("IZ_" + rObject.m_zoombieID);
            else SFXManager.instance.PlaySound("IZ_" + (rObject.m_zoombieID - 1));
	    }


        return rObject;
    }

    /// <summary>
    /// Returns -1 for an empty group.
    /// </summary>
    public virtual int GetHeadZombieIdx() {
        for(int i = 0; i < m_zombies.Length; i++) {
            if(m_zombies[i] != null) {
                return i;
            }
        }

        return -1;
    }

    override public BasePlayerObject GetHeadZombie() {
        int leaderId = GetHeadZombieIdx();

        if(leaderId == -1) {

            return null;
        }
        
        return m_zombies[leaderId];
    }

    /// <summary>
    /// Only checks whether any member is further right than the head. If one is, all members rotate
    /// forward by one occupied slot.
    /// </summary>
    protected virtual void ChangeLeader() {
        int headId = GetHeadZombieIdx();
        if(headId == -1) {
            return;
        }
 
        int outLeaderId = headId;
        for(int i = 0; i < m_zombies.Length; i++) {
            if(m_zombies[i] == null) {
                continue;
            }

            if(m_zombies[i].rectTransform.anchoredPosition.x > m_zombies[outLeaderId].rectTransform.anchoredPosition.x) {
                outLeaderId = i;
            }
        }
        
        if(outLeaderId == headId) {
            return;
        }
        
        ZombieObject oldObj = m_zombies[headId];
        oldObj.isLeader = false;

        int from = headId;
        bool firstGetLeader = true;

        // Each member after the head moves into the previous occupied slot, and the old head goes
        // to the last one. For example, A, B, C in slots 0, 20, 40 become B, C, A, and B becomes
        // leader.
        for(int i = headId + 1; i < m_zombies.Length; i++) {
            if(m_zombies[i] == null) {
                continue;
            }

            m_zombies[from] = m_zombies[i];
            m_zombies[from].SetAlignIdx(from);
            if(firstGetLeader) {
                m_zombies[from].isLeader = true;
                firstGetLeader = false;
            }

            from = i;
        }

        m_zombies[from] = oldObj;
        m_zombies[from].SetAlignIdx(from);
    }

    override public int CountZombie() {
        int count = 0;

        for(int i = 0; i < m_zombies.Length; i++) {
            if(m_zombies[i] == null) {
                continue;
            }

            count += 1;
        }
        
        return count;
    }

    /// <summary>
    /// Counts members at or behind the given unit's map x, including the unit itself when it is a
    /// member.
    /// </summary>
    override public int GetZomForce(BasePlayerObject zom) {
        int force = 0;
        for(int i = 0; i < m_zombies.Length; i++) {
            if(m_zombies[i] == null) {
                continue;
            }

            if(m_zombies[i].mapPos.x <= zom.mapPos.x) {
                force += 1;
            }
        }

        return force;
    }

    override public void SignalStuck(int stuckStep) {
        //-- Change the leader
        if(stuckStep % 10 == 0) {
            // Runs on steps 0, 10, 20 and so on.
            ChangeLeader();
        }
    }

    override public void ProcessJump(int dtTimeStep) {
        //-- Cache Hop status
        for(int i = m_jumpStatus.Length - 1; i >= dtTimeStep; i--) {
            // Copying from the top down moves each older entry before it can be overwritten. The
            // newest dtTimeStep entries then record the current tap.
            m_jumpStatus[i] = m_jumpStatus[i - dtTimeStep];
        }
        for(int i = 0; i < dtTimeStep; i++) {
            m_jumpStatus[i] = m_pendingTap;
        }

        DetectStartAndLastZombieInList();
        int headId = GetHeadZombieIdx();
        if(headId != -1) {
            if(m_pendingTap) {
                // The head jumps on a pending tap, and whatever DoJump returns becomes the pending
                // state. Without a tap, a running jump is broken off.
                m_pendingTap = m_zombies[headId].DoJump();
            }
            else if(m_zombies[headId].isJumping) {
                m_zombies[headId].BreakJump();
            }
        }
        
        //-- Do jump
        if(headId != -1) {
            for(int i = headId + 1; i < m_zombies.Length; i++) {
                if(m_zombies[i] == null) {
                    continue;
                }

                // A follower in slot i reads entries 2i to 2i+dtTimeStep-1, so slot 20 repeats a
                // tap recorded 40 entries earlier. With 100 slots this stays inside the 1000
                // entries while dtTimeStep is at most 802.
                int jumpOffset = (int) (i * 2);
                bool needJump = false;
                for(int k = 0; k < dtTimeStep; k++) {
                    if(m_jumpStatus[jumpOffset + k]) {
                        needJump = true;
                        break;
                    }
                }

                if(needJump) {
                    m_zombies[i].DoJump();
                }
                else if(m_zombies[i].isJumping){
                    m_zombies[i].BreakJump();
                }
            }
        }
    }
	
    /// <summary>
    /// Flags the first and last occupied slots. When the gameplay count exceeds the jump sound
    /// limit, only every soundStride-th member between them may play sound. For example, 20 units
    /// with a limit of 6 give 4 voices and stride 5, so list positions 0, 5, 10 and 15 are allowed.
    /// </summary>
    private void DetectStartAndLastZombieInList(){
        int startIdx = 0, lastIdx = 0;

        for(int i = m_zombies.Length - 1; i >= 0; --i){
            if(m_zombies[i] != null){
                lastIdx = i;
                break;
            }
        }
        
        for(int i = 0; i < m_zombies.Length; ++i){
            if(m_zombies[i] != null){
                startIdx = i;
                break;
            }
        }

        for(int i = 0; i < m_zombies.Length; ++i){
            if(m_zombies[i] != null){
                if(i == lastIdx)
                    m_zombies[i].isLaster = true;
                if(i != lastIdx)
                    m_zombies[i].isLaster = false;

                if(i == startIdx)
                    m_zombies[i].IsLeaderInList = true;
                else if(i != startIdx)
                    m_zombies[i].IsLeaderInList = false;
            } 
        }

        if(Gameplay.Instance.CountZombie() > SFXManager.instance.maxMultiSoundJump){
            List<ZombieObject> listMinusHeaderAndLast = DectectExtantZombie();
            int maxZombieHasSound = SFXManager.instance.maxMultiSoundJump - 2;
            int soundStride = (Gameplay.Instance.CountZombie() / maxZombieHasSound);
        
            for(int i = 0; i < listMinusHeaderAndLast.Count; ++i){   
                if(listMinusHeaderAndLast[i] != null && i % soundStride == 0)
                    listMinusHeaderAndLast[i].isAllowPlaySound = true;
                else if(listMinusHeaderAndLast[i] != null && i % soundStride != 0)
                    listMinusHeaderAndLast[i].isAllowPlaySound = false;

            }
        }
    }

    private List<ZombieObject> DectectExtantZombie(){
        zombieObjects.Clear();
        for(int i = 0; i < m_zombies.Length; ++i){ 
            if(m_zombies[i] != null && m_zombies[i].IsLeaderInList == false && m_zombies[i].isLaster == false){ 
                zombieObjects.Add(m_zombies[i]);
            }
        }
        return zombieObjects;
    }

    override public void SignalGainZombie(Vector2 mapPos) {
        NewInstanseZombieObject(mapPos);
    }

    /// <summary>
    /// Hides the unit and empties the highest slot holding it. An object that is not in the group
    /// is only hidden.
    /// </summary>
    override public void SignalKillZombie(BasePlayerObject zomObject) {
        zomObject.gameObject.SetActive(false);

        for(int i = m_zombies.Length - 1; i >= 0; i--) {
            if(m_zombies[i] == zomObject) {
                m_zombies[i] = null;
                break;
            }
        }
    }

    /// <summary>
    /// Steers every member horizontally toward a spot behind the head. It then returns the head's x
    /// in map units clamped to plus or minus MaxChop, or 0 for an empty group. Out-of-bounds kills
    /// and ground fixing run after the steering.
    /// </summary>
    override public float ChopX(float dtTime) {
        int headIdx = GetHeadZombieIdx();
        bool isCollisionWithCar = false;

        if(headIdx != -1) {
            isCollisionWithCar = m_zombies[headIdx].IsCollsionWithCar;

            //-- Set velocity for every one.
            for(int i = 0; i < m_zombies.Length; i++) {
                if(m_zombies[i] == null) {
                    continue;
                }

                Vector2 colVelocity = m_zombies[i].rigidbody2D.velocity;

                //-- Get pos to the head.
                float leaderTargetPos = m_zombies[headIdx].rectTransform.anchoredPosition.x + (headIdx - i) * 0.02f * 120; 


                //-- If not spawn done yet.
                if(!m_zombies[i].isSpawnDone) {
                    // The target lies 2.4 pixels per slot index behind the head, so a head in slot
                    // 0 at x 600 gives 552 for slot 20. A new member only steers until it is
                    // within 12 pixels, and is then marked done.
                    if(Mathf.Abs(m_zombies[i].rectTransform.anchoredPosition.x - leaderTargetPos) < 12) {
                        m_zombies[i].isSpawnDone = true;
                    }
                    else {
                        
                        // Velocity is three times the gap to the target plus the scaled move
                        // speed, so a member already on target moves with the group.
                        colVelocity.x = (leaderTargetPos - m_zombies[i].rectTransform.anchoredPosition.x) * 3 + Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
                        m_zombies[i].rigidbody2D.velocity = colVelocity;

                        continue;
                    }
                }

                // A member moving left is handed to SolveStuck instead of being steered.
                if(colVelocity.x < -0.001f) {
                    //-- Solve stuck.
                    m_zombies[i].SolveStuck();
                }
                else {
                    
                    // A jumping member with nearly zero velocity counts as hanging and is pushed
                    // down at one scaled unit.
                    bool isHanging = false;
                    if(m_zombies[i].isJumping) {
                        isHanging = m_zombies[i].rigidbody2D.velocity.sqrMagnitude < 0.0001f;
                    }
                    if(isHanging) {
                        m_zombies[i].rigidbody2D.velocity = new Vector2(0, - Gameplay.Instance.GameUnitScaled);
                    }
                    else {
                        //-- Lock to the leader.
                        if(isCollisionWithCar) {
                            // While the head touches a car, every member aims at one point, 1.2
                            // pixels per head slot index ahead of the head.
                            leaderTargetPos = m_zombies[headIdx].rectTransform.anchoredPosition.x + headIdx * 0.01f * 120;
                        }

                        colVelocity.x = (leaderTargetPos - m_zombies[i].rectTransform.anchoredPosition.x) * 3 + Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
                        m_zombies[i].rigidbody2D.velocity = colVelocity;
                    }
                    
                }

                // Mass is ten times the current move speed.
                m_zombies[i].rigidbody2D.mass = Gameplay.Instance.GetCurrenMoveXSpeed() * 10;
            }
            float maxChop = Gameplay.Instance.MaxChop;
            float chopX = m_zombies[headIdx].rectTransform.anchoredPosition.x / 120;
            if(Mathf.Abs(chopX) >= maxChop) {
                chopX = Mathf.Sign(chopX) * maxChop;
            }

            KillOutBoundZombie();
            FixZombieInGround();

            return chopX;
        }

        return 0;
    }


    /// <summary>
    /// Gives a new random id to members whose id is 0 or less. It then kills members that fall
    /// behind the stuck line or below the ground, playing a death sound named like the intro sound.
    /// </summary>
    virtual protected void KillOutBoundZombie() {
        for(int i = 0; i < m_zombies.Length; i++) {
            if(m_zombies[i] == null) {
                continue;
            }
            if(m_zombies[i].m_zoombieID <= 0){
                m_zombies[i].m_zoombieID = Gamelogic.Extensions.GLRandom.Range(0, 12);
            }
                
            // A member is blocked when -stuckWeight + x drops below -6, so stuckWeight 10 and x
            // 3.5 give -6.5. Falling below map y -3 counts as a hole death.
            if(-Gameplay.Instance.stuckWeight + m_zombies[i].mapPos.x < -6) {
                if(m_zombies[i].m_zoombieID < 6)
                    SFXManager.instance.PlaySound("DZ_" + m_zombies[i].m_zoombieID);
                else SFXManager.instance.PlaySound("DZ_" + (m_zombies[i].m_zoombieID - 1));


                Gameplay.Instance.SignalKillZombie(m_zombies[i], DeathReason.BeBlocked);
            }
            else if(m_zombies[i].mapPos.y < -3) {
                
                if(m_zombies[i].m_zoombieID < 6)
                    SFXManager.instance.PlaySound("DZ_" + m_zombies[i].m_zoombieID);
                else SFXManager.instance.PlaySound("DZ_" + (m_zombies[i].m_zoombieID - 1));

                Gameplay.Instance.SignalKillZombie(m_zombies[i], DeathReason.Hole);
            }
        }
    }

    /// <summary>
    /// Loops over the fixed 100 slots of m_zombies.
    /// </summary>
    protected void FixZombieInGround() {
        for(int i = 0; i < 100; i++) {
            if(m_zombies[i] == null) {
                continue;
            }

            Gameplay.Instance.FixObjectInGround(m_zombies[i]);
        }
    }
}
