/*
 * Drives one zombie runner: Setup resets its Spine avatar, jump state and kill flag, equips an
 * unused hat and starts the looping move animation, so it must run first. DoJump starts or extends
 * a scripted jump. OnGameStep turns the elapsed jump time into a vertical velocity and advances
 * the map position. Collisions react by tag, and most contacts end the jump. One-shot animations
 * return to the move loop through a completion callback. Death animations instead call OnDieDone,
 * which reports the kill to gameplay.
 */
using UnityEngine;
using System;
using Spine;
using Spine.Unity;
using TMPro;

public class ZombieObject : BasePlayerObject
{
    [SerializeField]
    protected TextMeshProUGUI m_alignText;

    /// <summary>
    /// Id of the hat taken in WearAHat; empty when no equipped hat was free.
    /// </summary>
    private string wearingHatId = string.Empty;
    /// <summary>
    /// Slot and attachment remembered so KeepHatVisible can put the hat back.
    /// </summary>
    private Slot wearingHatSlot;
    private Attachment wearingHatAttachment;

    /// <summary>
    /// Suffix of every animation and hat slot name: 1 gives "Move_1", "Jump_1" and "Hat_1".
    /// </summary>
    public int m_zoombieID = 1;
    /// <summary>
    /// Set by DieWithReason. It blocks jumps, game steps and the default animation until the next
    /// Setup.
    /// </summary>
    protected bool hasBeenKilled;
    public bool HasBeenKilled { 
        get { 
            return hasBeenKilled; 
        } 
    }
    protected DeathReason killedReason;
    private VehicleObject collisionCar;
    private SkeletonAnimation currentAvatar;

    /// <summary>
    /// Setup clears this flag. While it is false, DieWithReason ignores deaths and DoJump skips its
    /// ground check.
    /// </summary>
    public override bool isSpawnDone
    {
        get { return m_bSpawnDone; }
        set { m_bSpawnDone = value; }
    }
    private bool m_bSpawnDone;

    void Start()
    {
        this.Type = BonusType.None;
        
    }

    #region get/set

    protected int m_alignIdx;
    public int alignIdx
    {
        get { return m_alignIdx; }
    }

    protected int m_unitId;
    public int unitId
    {
        get { return m_unitId; }
    }

    public string WearingHatId
    {
        get
        {
            return wearingHatId;
        }

        set
        {
            wearingHatId = value;
        }
    }

    public bool IsCollsionWithCar
    {
        get{
            return collisionCar != null;
        }
    }
    #endregion

    public virtual void Setup(int alignIdx, int unitId)
    { 
        m_bSpawnDone = false;
        m_unitId = unitId;
        name = "Zom_" + m_unitId;

        isJumping = false;
        m_canKeepJump = false;
        m_jumpTime = 0;
        m_releaseJumpTime = 0;

        hasBeenKilled = false;

        currentAvatar = this.gameObject.GetComponentInChildren<SkeletonAnimation>();

        if (currentAvatar != null)
        {
            if (currentAvatar.AnimationState != null)
            {
                currentAvatar.AnimationState.ClearTracks();
            }
            currentAvatar.Skeleton.SetToSetupPose();

            // All twelve slots Hat_1 to Hat_12 are hidden by zero alpha, so only the slot that
            // WearAHat picks is shown.
            for (int i = 0; i < 12; i++)
            {
                string skinName = "Hat_" + (i + 1);
                Slot slot = currentAvatar.Skeleton.FindSlot(skinName) as Slot;
                if (slot != null)
                {
                    slot.A = 0;
                }
            }

            wearingHatAttachment = null;
            wearingHatSlot = null;
            WearingHatId = string.Empty;
            this.WearAHat();

            if (WearingHatId != string.Empty)
                currentAvatar.GetComponent<MeshRenderer>().sortingOrder = 6;
        }

        SetAlignIdx(alignIdx);

        PlayDefaultAnim(true);

        // Gravity follows the game unit scale, and DoJump zeroes it when a jump starts.
        rigidbody2D.gravityScale = Gameplay.Instance.GameUnitScaled;

        // During the reborn buff the avatar alpha ping-pongs between 0 and 1 every 0.2 seconds. On
        // its first update after the buff ends, the tween restores full alpha and cancels itself.
        if (Gameplay.Instance.isInRebornBuff)
        {
            if (currentAvatar != null)
            {
                // Cancels any earlier tween on this object, so repeated Setup calls don't stack
                // blinks.
                LeanTween.cancel(this.gameObject);
                LeanTween.value(gameObject, 0f, 1f, 0.2f).setLoopPingPong().setOnUpdate((v) =>
                {
                    if (!Gameplay.Instance.isInRebornBuff)
                    {
                        currentAvatar.skeleton.A = 1;
                        LeanTween.cancel(this.gameObject);
                        return;
                    }

                    currentAvatar.skeleton.A = v;
                });
            }
        }
    }

    /// <summary>
    /// Only align index 0 keeps the avatar at local z 0; any other index moves it to z 1.
    /// </summary>
    public void SetAlignIdx(int alignIdx)
    {
        m_alignIdx = alignIdx;

        if (currentAvatar == (null))
            return;

        Vector2 v = currentAvatar.transform.localPosition;
        currentAvatar.transform.localPosition = new Vector3(v.x, v.y, alignIdx == 0 ? 0 : 1);
    }

    /// <summary>
    /// Returns false when a dead zombie is asked to jump, or when a jump younger than 0.45 s can no
    /// longer be extended. An airborne, already spawned zombie gets true without starting a jump.
    /// </summary>
    public override bool DoJump()
    {
        if (hasBeenKilled)
        {
            return false;
        }

        if (m_bJumping)
        {
            if (m_jumpTime < 0.45f)
            {
                if (m_canKeepJump)
                {
                    // Extending lengthens the arc in OnGameStep. A press at 0.2 s sets the release
                    // time to 0.22, so the arc lasts 0.82 s instead of 0.61 s.
                    m_releaseJumpTime = m_jumpTime * 1.1f;
                    PlayLongJumpAnim();
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Past 0.45 s the extension window is over, and the jump is left unchanged. The
                // result is just the inverse of m_canKeepJump.
                return !m_canKeepJump;
            }
        }
        else
        {
            if (isSpawnDone)
            {
                // After spawning, a zombie not standing on ground cannot start a jump.
                if (!Gameplay.Instance.IsInGround(this.rectTransform.anchoredPosition, this.rectTransform.rect.width / 2))
                    return true;
            }
            if (!m_bJumping)
            {
                m_canKeepJump = true;
                // Gravity is zeroed because OnGameStep sets the vertical velocity directly along
                // the scripted arc.
                rigidbody2D.gravityScale = 0;
                m_releaseJumpTime = 0.01f;
                isJumping = true;
                m_jumpTime = 0;
                m_trackBeginJumpTime = Time.fixedTime;
                // The arc height is measured from the map y at the start of the jump.
                m_beginJumpY = this.m_mapPos.y;
                this.PlayShortJumpAnim();

                // The leader and the last zombie always play the jump sound. Others play it only
                // while the zombie count is within maxMultiSoundJump, or when isAllowPlaySound is
                // set.
                if (this.isLeaderInList || this.isLaster)
                {
                    SFXManager.instance.PlaySound(TypeSound.ZombieJumpNormal);
                }
                else
                {
                    if (Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump)
                    {
                        SFXManager.instance.PlaySound(TypeSound.ZombieJumpNormal);
                    }
                    else
                    {
                        if (this.isAllowPlaySound)
                            SFXManager.instance.PlaySound(TypeSound.ZombieJumpNormal);
                    }
                }
            }
        }
        return true;
    }
    
    private bool isGrounding = false;
    /// <summary>
    /// Applies tag-specific effects first, then decides whether the contact ends the current jump.
    /// </summary>
    public override void OnCollisionEnter2D(Collision2D coll)
    {
        bool inLeftSide = false;
        bool inTopSide = false;
        if (coll.collider.enabled == false)
            return;

        var otherObj = coll.gameObject.GetComponent<BaseObject>();

        // The side tests need a BaseObject. Without one, both stay false, so roof and left-side
        // effects and the jump-end branch for objects are skipped.
        if (otherObj != null)
        {
            inLeftSide = IsInLeftSide(otherObj);
            inTopSide = IsInTopSide(otherObj);
        }

        if (coll.gameObject.tag == "Ground")
        {
            if ((m_bJumping && inLeftSide) )
            {
                isGrounding = true;
            }
        }
        else if (coll.gameObject.tag == "Human")
        {
            // Humans are eaten on contact from any side.
            var target = coll.gameObject.GetComponent<HumanObject>();
            target.Kill(this.rectTransform);
            this.PlayAnim("Collide_" + m_zoombieID, false, ZombieObject_Complete);
            QuestMgr.Instance.SignalAction("eat_civilian", "human", "zombie", Gameplay.Instance.zoneIdx);
        }
        else if (coll.gameObject.tag == "Car")
        {
            if (coll.contacts.Length > 0)
            {
                var target = coll.gameObject.GetComponent<VehicleObject>();
                // Touching a car's top signals its roof. Hitting it from the left plays the
                // collide animation, and when OnHit reports a flip, a quest action and a per-type
                // statistic are recorded.
                if (inTopSide)
                {
                    collisionCar = null;
                    target.SignalHasAnythingOnRoof();
                }

                if (inLeftSide)
                {
                    this.PlayAnim("Collide_" + m_zoombieID, false, ZombieObject_Complete);

                    if (target.OnHit(m_unitId, this))
                    {
                        QuestMgr.Instance.SignalAction("flip_vehicle", (int)target.vehicleType, "zombie", Gameplay.Instance.zoneIdx);

                        if(target.vehicleType == VehicleType.TRUCK)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE);
                        }
                        else if(target.vehicleType == VehicleType.CAR)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR);
                        }
                        else if(target.vehicleType == VehicleType.BUS)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS);
                        }
						else if(target.vehicleType == VehicleType.TANK)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK);
                        }
                    }
                }
            }
        }
        else if (coll.gameObject.tag == "Moving")
        {
            if (coll.contacts.Length > 0)
            {
                var target = coll.gameObject.GetComponent<MovingCar>();
                if (inTopSide)
                {
                    target.SignalHasAnythingOnRoof();
                }

                if (inLeftSide)
                {
                    // When RandomCoinCar returns false, the vehicle is hit and the zombie dies.
                    // Otherwise the vehicle becomes one diamond with a gold effect and the zombie
                    // survives.
                    if (!Gameplay.Instance.RandomCoinCar())
                    {
                        SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);

                        target.HitByPlayer();
						// Car_ID bands pick the statistic: below 3 counts a vehicle, 3–4 a car,
						// 5–6 a bus and 7–8 a tank. An id of 9 or more records nothing.
						if(target.Car_ID < 3)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE);
                        }
                        else if(target.Car_ID < 5)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR);
                        }
                        else if(target.Car_ID < 7)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS);
                        }
                        else if(target.Car_ID < 9)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK);
                        }

                        DieWithReason(target.isHelicopter ? DeathReason.HelicopterVehicle : DeathReason.MovingVehicle);

                    }
                    else
                    {
                        Gameplay.Instance.GainDiamon(1, -1);

                        coll.gameObject.SetActive(false);
                        AnimationFxManager.Instance.CreateNewAnimationFx("goldenObject", coll.transform.position);
                    }
                }
            }
        }
        else if (coll.gameObject.tag == "Bomb")
        {
            // A bomb kills the zombie and explodes unless RandomCoinBomb turns it into one diamond
            // and a quest signal.
            if (!Gameplay.Instance.RandomCoinBomb())
            {
                DieWithReason(DeathReason.Bomb);

                coll.gameObject.GetComponent<BombObject>().Explosion();

                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 
                    (int)BOMB_TYPE.NORMAL);
            }
            else
            {
                coll.gameObject.SetActive(false);

                AnimationFxManager.Instance.CreateNewAnimationFx("goldenObject", coll.transform.position);

                Gameplay.Instance.GainDiamon(1, -1);

                QuestMgr.Instance.SignalAction("bomb_coin");
            }
        }

        // A jumping contact with a BaseObject ends the jump, unless it is on that object's top
        // within the first 0.1 s; that case counts as a takeoff from the surface.
        if (isJumping && otherObj != null)
        {
            bool isBottomJump = false;
            if(inTopSide && this.m_jumpTime < 0.1f)
            {
                isBottomJump = true;
            }

            if (isJumping && !isBottomJump)
            {
                Vector2 newVelocity = this.rigidbody2D.velocity;
                // Upward speed is capped at 360 before the jump ends.
                if (newVelocity.y > 360f)
                    newVelocity.y = 360f;
                rigidbody2D.velocity = newVelocity;
            }

            if (!isBottomJump)
            {
                SolveLiftJump(otherObj);
                EndJump();
            }
        }
        else
        {
            // Contacts while not jumping, or with objects that have no BaseObject, end any jump at
            // once.
            EndJump();
        }
    }

    /// <summary>
    /// Skipped entirely once killed. Steps of 0.01 s or less still move the zombie, but they don't
    /// advance the jump arc.
    /// </summary>
    public override void OnGameStep(float dtTime)
    {
        if (hasBeenKilled)
            return;

        if (m_bJumping && dtTime > 0.01f)
        {
            m_jumpTime += dtTime;
            
            float t = m_jumpTime;
            float Tr = 0.6f + m_releaseJumpTime;
            float D = 6f * Tr;
            // The height is a parabola, zero at t = 0 and t = Tr, peaking at D/4 when t = Tr/2.
            // With Tr = 0.61, D = 3.66 and the peak is 0.915 above the start at t = 0.305. Past Tr
            // the target drops below the start height.
            float newY = m_beginJumpY + D * (0.25f - (t / Tr - 0.5f) * (t / Tr - 0.5f));

            Vector2 v = rigidbody2D.velocity;
            // This is the velocity needed to reach newY in this step, converted from map units to
            // physics units by GameUnitScaled.
            v.y = (newY - m_mapPos.y) / dtTime * Gameplay.Instance.GameUnitScaled;
            //target velocity
            rigidbody2D.velocity = v;

            m_maxYJump = Mathf.Max(m_maxYJump, this.mapPos.y);
        }

        // The map position advances by the physics velocity divided by the same scale, keeping
        // both in step.
        Vector2 vnewPos = this.mapPos + (rigidbody2D.velocity * dtTime / Gameplay.Instance.GameUnitScaled);
        SetMapPos(vnewPos);
    }

    /// <summary>
    /// A request is ignored while the current track-0 animation name contains animName and is still
    /// unfinished, so repeated contacts don't restart it. The callback is attached only to the
    /// newly set entry.
    /// </summary>
    public override void PlayAnim(string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null)
    {
        if (currentAvatar == null)
            return;

        if (currentAvatar.AnimationState.GetCurrent(0) != null)
        {
            if (currentAvatar.AnimationName.Contains(animName) && currentAvatar.AnimationState.GetCurrent(0).IsComplete == false)
                return;
        }

        var trackEntry = currentAvatar.AnimationState.SetAnimation(0, animName, bLoop);

        if (onCompleteCallBack != null)
        {
            trackEntry.Complete += onCompleteCallBack;
        }

    }

    private void ZombieObject_Complete(TrackEntry trackEntry)
    {
        this.PlayDefaultAnim();
    }

    /// <summary>
    /// Clears all tracks first, so the loop replaces any one-shot animation. The call is ignored
    /// once the zombie is killed, which leaves death animations in place.
    /// </summary>
    public override void PlayDefaultAnim(bool bForce = false)
    {
        if (hasBeenKilled || currentAvatar == null)
        {
            return;
        }

        currentAvatar.AnimationState.ClearTracks();
        this.PlayAnim("Move_" + m_zoombieID, true);
    }

    public virtual void PlayShortJumpAnim()
    {

        this.PlayAnim("Lowjump_" + m_zoombieID, false, ZombieObject_Complete);
    }

    public virtual void PlayLongJumpAnim()
    {
        this.PlayAnim("Jump_" + m_zoombieID, false, ZombieObject_Complete);
    }

    /// <summary>
    /// Takes the first equipped hat not already in the shared worn list and adds it there, so a
    /// later zombie's Setup skips it. If slot "Hat_&lt;id&gt;" is missing, the hat still counts as
    /// worn and WearingHatId is set, but nothing is shown.
    /// </summary>
    public void WearAHat()
    {
        string hatId = Gameplay.Instance.EquippedHatIdx.Find((item) => !Gameplay.Instance.WearingHatId.Contains(item));
        if (hatId != null)
        {
            Gameplay.Instance.WearingHatId.Add(hatId);

            string hatSlot = "Hat_" + m_zoombieID;
            Slot slot = currentAvatar.Skeleton.FindSlot(hatSlot) as Slot;
            if (slot != null)
            {
                slot.A = 1;
                var attachment = currentAvatar.Skeleton.GetAttachment(hatSlot, hatId) as Attachment;
                slot.Attachment = attachment;

                this.wearingHatSlot = slot;
                this.wearingHatAttachment = attachment;
            }

            this.WearingHatId = hatId;
        }
        else
        {
            this.WearingHatId = string.Empty;
        }
    }

    /// <summary>
    /// Restores the remembered slot's alpha and attachment. It does nothing when WearAHat attached
    /// no hat.
    /// </summary>
    private void KeepHatVisible()
    {
        if (wearingHatAttachment != null)
        {
            this.wearingHatSlot.A = 1;
            this.wearingHatSlot.Attachment = this.wearingHatAttachment;
        }
    }

    /// <summary>
    /// Deaths before the spawn is done, or during the reborn buff, are ignored. Otherwise the
    /// zombie is marked killed, its tracks are cleared, and the completion of the death animation
    /// reports the kill.
    /// </summary>
    protected virtual void DieWithReason(DeathReason reason)
    {
        if (!isSpawnDone)
            return;

        if (Gameplay.Instance.isInRebornBuff)
            return;

        hasBeenKilled = true;
        killedReason = reason;

        currentAvatar.AnimationState.ClearTracks();

        switch (reason)
        {
            case DeathReason.Bomb:
                this.PlayAnim("Die_Bomb_" + m_zoombieID, false, OnDieDone);
                break;
            case DeathReason.MovingVehicle:
            case DeathReason.Helicopter:
                this.PlayAnim("Die_Car_" + m_zoombieID, false, OnDieDone);
                break;
        }
    }

    /// <summary>
    /// Passes this zombie and the stored reason to gameplay once the death animation completes.
    /// </summary>
    protected virtual void OnDieDone(TrackEntry trackEntry)
    {
        Gameplay.Instance.SignalKillZombie(this, killedReason);
    }

}
