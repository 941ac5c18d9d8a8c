/*
 * Drives one quarterback zombie. Setup names it, shows the level-2 radar and plays an entry
 * animation that hands control back to the move loop through OnAnimDone. OnGameStep moves it each
 * frame and, while a jump is active, replaces its vertical velocity with a parabolic jump arc.
 * OnCollisionEnter2D reacts to the other object's tag: it kills humans, flips vehicles, explodes
 * bombs or turns cars and bombs into a diamond, then ends or keeps the jump. Jump and landing
 * sounds share one throttle: the leader or last unit always plays them, and other units play them
 * only while the zombie count is within the sound limit or the unit is allowed to play.
 */
using UnityEngine;
using Spine;
using Simple_Utility_Template;

public class QuarterbackObject : ZombieObject {

    /// <summary>
    /// Active only when the quarterback bonus level is 2 or more; Setup reapplies this each time it
    /// runs.
    /// </summary>
    public GameObject lvl2Radar;
    // Use this for initialization
    void Start () {
        Type = BonusType.Quarterback;
    }

    public override void Setup(int alignIdx, int unitId)
    {
        base.Setup(alignIdx, unitId);
        name = "Quarterback_" + m_unitId;
        lvl2Radar.SetActive(Gameplay.Instance.GetBonusLevel(BonusType.Quarterback) >= 2);
        // The entry animation completes into OnAnimDone, which switches to the looping Move
        // animation.
        PlayAnim("Xuathien2", false, OnAnimDone);
    }

    public override void OnCollisionEnter2D(Collision2D coll)
    {
        // Contacts with disabled colliders are dropped entirely, so they do not end the jump
        // either.
        if (coll.collider.enabled == false) return;

        // Both side flags stay false for objects without a BaseObject, so such contacts never flip
        // cars or stop the unit.
        bool bLeftSide = false;
        bool bTop = false;
        BaseObject baseObj = coll.gameObject.GetComponent<BaseObject>();
        if (baseObj != null)
        {
            bLeftSide = IsInLeftSide(baseObj);
            bTop = IsInTopSide(baseObj);
        }

        if (coll.gameObject.tag == "Ground")
        {
            if (m_bJumping)
            {
                // Landing sound throttle: the leader or last unit always plays it. Other units
                // play it while CountZombie is at most maxMultiSoundJump (for example 3 zombies
                // with a limit of 5), and beyond that only when isAllowPlaySound is set.
                if (isLeaderInList || isLaster)
                {
                    SFXManager.instance.PlaySound(TypeSound.Quarterback_Grounding);
                }
                else if(Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump)
                {
                    SFXManager.instance.PlaySound(TypeSound.Quarterback_Grounding);
                }
                else
                {
                    if (isAllowPlaySound)
                    {
                        SFXManager.instance.PlaySound(TypeSound.Quarterback_Grounding);
                    }
                }

                if (bLeftSide)
                {
                    // A side hit on ground during a jump zeroes both axes of velocity. OnGameStep
                    // then sets only the y part from the jump arc, so x stays at zero until other
                    // code changes it.
                    rigidbody2D.velocity = Vector2.zero;
                }
            }
        }
        else if (coll.gameObject.tag == "Human")
        {
            HumanObject humanObj = coll.gameObject.GetComponent<HumanObject>();
            humanObj.Kill();
            PlayAnim("Collide", false, OnAnimDone);
            QuestMgr.Instance.SignalAction("eat_civilian", "human", "quarterback", Gameplay.Instance.zoneIdx);
        }
        else if (coll.gameObject.tag == "Car")
        {
            if (coll.contacts.Length > 0)
            {
                VehicleObject vehicleObj = coll.gameObject.GetComponent<VehicleObject>();

                // Roof contact and side contact are checked separately, so one collision can both
                // mark the roof and flip the vehicle.
                if (bTop)
                {
                    vehicleObj.SignalHasAnythingOnRoof();
                }
                if (bLeftSide)
                {
                    // The quest signal carries the vehicle type as an int and is sent before the
                    // flip calls.
                    QuestMgr.Instance.SignalAction("flip_vehicle", (int)vehicleObj.vehicleType, "quarterback", Gameplay.Instance.zoneIdx);
                    SlowImpact();
                    PlayAnim("Collide", false, OnAnimDone);
                    vehicleObj.FlipByQuarterback();
                    vehicleObj.PlayFlipCarAnim(rectTransform);
                }
            }
        }
        else if (coll.gameObject.tag == "Moving")
        {
            if (coll.contacts.Length > 0)
            {
                MovingCar vehicleObj = coll.gameObject.GetComponent<MovingCar>();

                if (bTop)
                {
                    vehicleObj.SignalHasAnythingOnRoof();
                }
                if (bLeftSide)
                {
                    // RandomCoinCar decides each hit. False gives a normal flip with statistics.
                    // True turns the car into one diamond, hides the car and plays the golden
                    // effect.
                    if (Gameplay.Instance.RandomCoinCar() == false)
                    {
                        SlowImpact();
                        vehicleObj.HitByPlayer();
                        // INGAME_FLIP_VEHICLE is counted for every flip here. The extra action
                        // follows Car_ID: below 5 adds a car flip, 5–6 a bus, 7–8 a tank, and 9 or
                        // more adds nothing.
                        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Quarterback);
                        if(vehicleObj.Car_ID < 3)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Quarterback);
                        }else if(vehicleObj.Car_ID < 5)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Quarterback);
                        }
                        else if (vehicleObj.Car_ID < 7)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Quarterback);
                        }
                        else if (vehicleObj.Car_ID < 9)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Quarterback);
                        }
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
            // Runs before the coin roll, so it happens for both outcomes.
            SlowImpact();


            // False explodes the bomb and records it; true turns it into one diamond with the
            // golden effect and a bomb_coin quest signal.
            if (Gameplay.Instance.RandomCoinBomb() == false)
            {
                coll.gameObject.GetComponent<BombObject>().Explosion();
                QuestMgr.Instance.SignalAction("debomb", "quarterback");
                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Quarterback);
            }
            else
            {
                coll.gameObject.SetActive(false);

                AnimationFxManager.Instance.CreateNewAnimationFx("goldenObject", coll.transform.position);
                Gameplay.Instance.GainDiamon(1, -1);
                QuestMgr.Instance.SignalAction("bomb_coin");
            }
        }

        // A collision with a BaseObject during a jump is resolved here and returns early; all
        // other collisions fall through to EndJump.
        if (isJumping && baseObj != null)
        {
            //Check if bottom to move up
            bool bLiftExit = false;
            // Touching the top of an object within the first 0.1 s of a jump counts as a lift exit
            // and the jump continues. For example, m_jumpTime 0.05 keeps jumping and 0.15 ends it.
            if(bTop && m_jumpTime < 0.1f)
            {
                bLiftExit = true;
            }

            if (isJumping && !bLiftExit)
            {
                //Cap max speed
                Vector2 newVelocity = rigidbody2D.velocity;

                // Upward speed is clamped to 360 before SolveLiftJump; falling speeds are left as
                // they are.
                if (newVelocity.y > 360f)
                {
                    newVelocity.y = 360f;
                }
                rigidbody2D.velocity = newVelocity;
            }

            if (!bLiftExit)
            {
                SolveLiftJump(baseObj);
                EndJump();
            }
            return;
        }

        // Reached when the unit is not jumping or the other object has no BaseObject.
        EndJump();

    }

    public override void OnGameStep(float dtTime)
    {
        // The jump arc offset is MAX_HEIGHT*(0.25-(t/T-0.5)^2), with T = 0.5 + m_releaseJumpTime
        // and MAX_HEIGHT = 5T. For a release time of 0.3, T is 0.8 and MAX_HEIGHT is 4, so the
        // peak of 1.0 map unit comes at t = 0.4. The offset returns to 0 at t = 0.8 and turns
        // negative after that. Steps of 0.01 s or less leave velocity untouched.
        if (m_bJumping && dtTime > 0.01f)
        {
            m_jumpTime += dtTime;
            float fT = m_jumpTime;
            float fTimeJump = 0.5f + m_releaseJumpTime;
            float MAX_HEIGHT = 5.0f * fTimeJump; 
            float newY = m_beginJumpY + MAX_HEIGHT * (0.25f - ((fT / fTimeJump) - 0.5f) * ((fT / fTimeJump) - 0.5f));
            Vector2 velocity = rigidbody2D.velocity;
            // Vertical speed is the distance to the arc point divided by dtTime, times
            // GameUnitScaled, so the position step below moves y by newY minus the stored y.
            velocity.y = (newY - m_mapPos.y) / dtTime * Gameplay.Instance.GameUnitScaled;
            rigidbody2D.velocity = velocity;
        }
        // Position is integrated from the rigidbody velocity and converted back to map units by
        // dividing by GameUnitScaled.
        Vector2 newMapPos = mapPos + (rigidbody2D.velocity) * dtTime / Gameplay.Instance.GameUnitScaled;
        SetMapPos(newMapPos);
    }

    public override void PlayDefaultAnim(bool bForce = false)
    {
        PlayAnim("Move", true);
    }

    public override void PlayShortJumpAnim()
    {
        string name = "LowJump";
        // Returns while a LowJump animation is still running, so repeated calls neither restart it
        // nor replay the sound.
        if (skeletonAnimation.AnimationState.GetCurrent(0) != null && skeletonAnimation.AnimationName.Contains(name) && skeletonAnimation.AnimationState.GetCurrent(0).IsComplete == false)
        {
            return;
        }
        PlayAnim("LowJump");
        if (isLeaderInList || isLaster)
        {
            SFXManager.instance.PlaySound(TypeSound.Quaterback_Jump);
        }
        else if (Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump)
        {
            SFXManager.instance.PlaySound(TypeSound.Quaterback_Jump);
        }
        else
        {
            if (isAllowPlaySound)
            {
                SFXManager.instance.PlaySound(TypeSound.Quaterback_Jump);
            }
        }
    }

    public override void PlayLongJumpAnim()
    {
        string name = "Jump";
        // Contains("Jump") also matches LowJump, so a long jump request is ignored while a short
        // jump animation is still playing.
        if (skeletonAnimation.AnimationState.GetCurrent(0) != null && skeletonAnimation.AnimationName.Contains(name) && skeletonAnimation.AnimationState.GetCurrent(0).IsComplete == false)
        {
            return;
        }
        PlayAnim("Jump");
        if (isLeaderInList || isLaster)
        {
            SFXManager.instance.PlaySound(TypeSound.Quaterback_Jump);
        }
        else if (Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump)
        {
            SFXManager.instance.PlaySound(TypeSound.Quaterback_Jump);
        }
        else
        {
            if (isAllowPlaySound)
            {
                SFXManager.instance.PlaySound(TypeSound.Quaterback_Jump);
            }
        }
    }



    /// <summary>
    /// Completion handler for the entry and collide animations. It resets the skeleton to its setup
    /// pose and clears every track before starting the Move loop.
    /// </summary>
    void OnAnimDone(TrackEntry trackEntry)
    {
        skeletonAnimation.Skeleton.SetToSetupPose();
        skeletonAnimation.AnimationState.ClearTracks();
        PlayDefaultAnim();
    }

    void SlowImpact()
    {
    }
 
}
