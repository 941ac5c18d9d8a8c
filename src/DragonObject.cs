/*
 * A dragon bonus character built on ZombieObject. It spawns with gravity off and enables its
 * ghost-flame trigger from Dragon bonus level 1. DoJump sets up a scripted arc; OnGameStep turns
 * that arc into a vertical velocity each step and then moves the object from that velocity itself.
 * EndJump hands control back to gravity and reports jump statistics. OnCollisionEnter2D reacts by
 * tag to cars, moving cars and bombs, where higher bonus levels turn hits that would kill into
 * quest signals. After the tag handling, every collision either settles the jump against the
 * object or ends it.
 */
using UnityEngine;
using DG.Tweening;
using Simple_Utility_Template;

public class DragonObject : ZombieObject
{       
	/// <summary>
	/// Switched off in Setup, then on again only when the Dragon bonus level is at least 1.
	/// </summary>
	public GameObject ghostFlame_Trigger;

    bool m_bInAir = false;
    // Use this for initialization
    void Start()
    {
		Type = BonusType.Dragon;
    }


    public override void Setup(int alignIdx, int unitId)
    {

        base.Setup(alignIdx, unitId);        
        // m_unitId is read after base.Setup, which receives unitId.
        this.name = "Dragon_" + m_unitId.ToString();

        // The dragon starts floating; gravity returns only through EndJump.
        rigidbody2D.gravityScale = 0;

        m_bInAir = false;
        PlayAnim("Xuathien", false, OnAnimDone);
        
		// It is cleared first so a reused dragon does not keep the flame from an earlier, higher
		// level.
		ghostFlame_Trigger.gameObject.SetActive (false);
		if (Gameplay.Instance.GetBonusLevel (BonusType.Dragon) >= 1) {
			ghostFlame_Trigger.gameObject.SetActive (true);
		}
    }

    public override bool DoJump()
    {
        // The hold window runs for the first 0.45 s of a jump. A press then stretches the arc
        // instead of starting a new one: at m_jumpTime 0.3, m_releaseJumpTime becomes 0.33, giving
        // a 0.83 s arc. Without m_canKeepJump the press is refused.
        if (m_bJumping && m_jumpTime < 0.45f)
        {
            if (m_canKeepJump)
            {
                m_releaseJumpTime = m_jumpTime * 1.10f;
                return true;
            }
            else
            {
                return false;
            }
        }


        rigidbody2D.gravityScale = 0;
        // Every other accepted press restarts the arc from the current height, so the dragon can
        // keep climbing in the air.
        m_releaseJumpTime = 0.01f;
        m_canKeepJump = true;
        isJumping = true;
        m_jumpTime = 0;
        // This is the baseline height of the arc that OnGameStep computes from.
        m_beginJumpY = m_mapPos.y;

        return true;
    }

	public override void OnCollisionEnter2D(Collision2D coll)
    {
        // Contacts from disabled colliders are dropped before any tag handling or jump ending.
        if (!coll.collider.enabled)
        {
            return;
        }       

        bool bInLeftSide = false;
        bool bInTopSide = false;

        // The side tests only run for BaseObject targets; for anything else both flags stay false.
        BaseObject baseObject = coll.gameObject.GetComponent<BaseObject>();
        if (baseObject != null)
        {
            bInLeftSide = IsInLeftSide(baseObject);
            bInTopSide = IsInTopSide(baseObject);
        }

        if (coll.gameObject.tag == "Ground")       
        {            
            if (m_bJumping)
            {
				if (bInLeftSide) { 
					rigidbody2D.velocity = Vector2.zero;				 
				}
            }            
        }       
     
        else if (coll.gameObject.tag == "Human")
        {
            
        }
        else if (coll.gameObject.tag == "Car")
        {
			if (coll.contacts.Length > 0) {
				VehicleObject vehicle = coll.gameObject.GetComponent<VehicleObject> ();
				if (bInLeftSide) {   
					// This is the number of OnHit attempts, with indices 0 up to the count minus
					// 1. Handling stops at the first index that succeeds, so at most one flip is
					// recorded per contact.
					int currentSpawn = Gameplay.Instance.CountZombie ();

					// From level 3 the vehicle is flipped by FlipByGhostBlow, and no flip
					// statistics are recorded.
					if (Gameplay.Instance.GetBonusLevel (BonusType.Dragon) >= 3) {
						vehicle.FlipByGhostBlow (rectTransform);
						QuestMgr.Instance.SignalAction ("dragon_strike");
					} else {
						for (int i = 0; i < currentSpawn; i++) {
							if (vehicle.OnHit (i, this)) {                        
								QuestMgr.Instance.SignalAction ("flip_vehicle", (int)vehicle.vehicleType, "dragon", Gameplay.Instance.zoneIdx);
								if (vehicle.vehicleType == VehicleType.VEHICLE) {
									Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Dragon);
								} else if (vehicle.vehicleType == VehicleType.CAR) {
									Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Dragon);
								} else if (vehicle.vehicleType == VehicleType.BUS) {
									Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Dragon);
								} else if (vehicle.vehicleType == VehicleType.TANK) {
									Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Dragon);	
								}
								break;
							}
						}
					}
				}
			}
        }
		else if (coll.gameObject.tag == "Moving"){
			if (coll.contacts.Length > 0) {
				MovingCar movingCar = coll.gameObject.GetComponent<MovingCar> ();
				if (bInLeftSide) {

					// When RandomCoinCar returns true, the car becomes a diamond instead: 1
					// diamond with group -1, and the car is deactivated.
					if (!Gameplay.Instance.RandomCoinCar ()) {
						if (Gameplay.Instance.GetBonusLevel (BonusType.Dragon) >= 3) {
							QuestMgr.Instance.SignalAction ("dragon_strike");
						} else {
							SFXManager.instance.PlaySound (TypeSound.Exp_Car_4);
							// The kill is only signalled after the spawn finishes, but the car is
							// hit and counted either way.
							if (isSpawnDone) {
								Gameplay.Instance.SignalKillZombie (this, movingCar.isHelicopter ? DeathReason.Vehicle_AIR : DeathReason.Vehicle_GROUND);
							}
						}						

						movingCar.HitByPlayer ();

						// Car_ID bands map to statistics: 0-2 vehicle, 3-4 car, 5-6 bus and 7-8
						// tank; ids of 9 or above record nothing. For example, Car_ID 4 counts as
						// FLIP_CAR.
						if (movingCar.Car_ID < 3) {
							Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Dragon);	
						} else if (movingCar.Car_ID < 5) {
							Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Dragon);	
						} else if (movingCar.Car_ID < 7) {
							Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Dragon);	
						} else if (movingCar.Car_ID < 9) {
							Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Dragon);	
						} 
					} else {
						Gameplay.Instance.GainDiamon (1, -1);
						coll.gameObject.SetActive (false);
						Singleton_Template<AnimationFxManager>.Instance.CreateNewAnimationFx ("goldenObject", coll.transform.position);
					}
				}
			} 
		} else if (coll.gameObject.tag == "Bomb"){
			// Bombs skip the contact and side checks, so any touch counts. From level 1 the
			// explosion only signals dragon_strike; below that it kills the dragon once spawned.
			// The bomb statistic is recorded in both cases.
			if (!Gameplay.Instance.RandomCoinBomb ()) {
				coll.gameObject.GetComponent<BombObject> ().Explosion ();
				if (Gameplay.Instance.GetBonusLevel (BonusType.Dragon) >= 1) {
					QuestMgr.Instance.SignalAction ("dragon_strike");
				} else {
					if (isSpawnDone) {
						Gameplay.Instance.SignalKillZombie (this, DeathReason.Bomb);
					}
				}
					
				Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Dragon);
			} else {
				coll.gameObject.SetActive (false);
				Singleton_Template<AnimationFxManager>.Instance.CreateNewAnimationFx ("goldenObject", coll.transform.position);
				Gameplay.Instance.GainDiamon (1, -1);
				QuestMgr.Instance.SignalAction ("bomb_coin");
			}
		}                

        // A contact from above within the first 0.1 s is treated as leaving the object just jumped
        // from, so the jump continues. Any other contact caps upward speed at 360, lets
        // SolveLiftJump handle the object, and ends the jump. Contacts with no BaseObject end it
        // at once.
        if (isJumping && baseObject != null)
        {            
            bool isBottomJump = false;
            if (bInTopSide && m_jumpTime < 0.1f)
            {
                isBottomJump = true;
            }

            if (isJumping && !isBottomJump)
            {
                Vector2 vel = rigidbody2D.velocity;
                if (vel.y > 360)
                {
                    vel.y = 360;
                }
                rigidbody2D.velocity = vel;
            }
            if (!isBottomJump)
            {
                SolveLiftJump(baseObject);
                EndJump();
            }
        }
        else
        {
            EndJump();
        }       
    }

    /// <summary>
    /// Gravity returns at GameUnitScaled. A jump counts as long when m_releaseJumpTime exceeds 0.4,
    /// which needs a hold extension at m_jumpTime above about 0.364. The 0.01 set at launch always
    /// counts as short.
    /// </summary>
    public override void EndJump()
    {
        if (isJumping)
        {
            isJumping = false;
            rigidbody2D.gravityScale = Gameplay.Instance.GameUnitScaled;

            bool bIsLongTime = m_releaseJumpTime > 0.4f;
            // Track jump event
            QuestMgr.Instance.SignalAction("jump", Time.fixedTime - m_trackBeginJumpTime, bIsLongTime);
            QuestMgr.Instance.SignalAction("dragon_jump", Time.fixedTime - m_trackBeginJumpTime);

            Gameplay.Instance.StatisticJump(bIsLongTime);
        }

    }

   
    /// <summary>
    /// The arc is y = begin + 4T(0.25 - (t/T - 0.5)^2), with T = 0.5 + m_releaseJumpTime, so it
    /// peaks T above the start at t = T/2. With T = 0.51 it rises 0.51 by 0.255 s and is back at
    /// the start by 0.51 s. Steps of 0.01 s or less skip the arc update.
    /// </summary>
    public override void OnGameStep(float dtTime)
    {
		
        if (m_bJumping && dtTime > 0.01f)
        {
            m_jumpTime += dtTime;
            float jt = m_jumpTime;
            float totalTime = 0.5f + m_releaseJumpTime;
            float hegit = 4 * totalTime;
            float newOffetY = m_beginJumpY + hegit * (0.25f - (jt / totalTime - 0.5f) * (jt / totalTime - 0.5f));

			// Height is capped at map y 2.5. If the cap is hit while still rising, time is
			// mirrored onto the falling half. With start 2.2 and T = 0.8, t = 0.2 would reach 2.8,
			// so t jumps to 0.6, which gives the same height on the way down.
			if (newOffetY > 2.5f) {
				newOffetY = 2.5f;
				if (m_jumpTime < 0.5f * totalTime) {
					m_jumpTime = totalTime - m_jumpTime;
				}
			}

            Vector2 vel = rigidbody2D.velocity;
            // This velocity carries the object from its current y to the target y in exactly one
            // step; it is scaled into physics units.
            vel.y = (newOffetY -  m_mapPos.y) / dtTime * Gameplay.Instance.GameUnitScaled;
			rigidbody2D.velocity = vel;

			// After T the arc keeps falling below its start; this limit ends the jump if no
			// collision has done so by 2 s.
			if (m_jumpTime > 2) {
				EndJump ();
			}
        }

        // Movement is integrated here rather than left to physics: the velocity is divided by the
        // same scale to return to map units.
        Vector2 desntinationPos = mapPos + (rigidbody2D.velocity) * dtTime / Gameplay.Instance.GameUnitScaled;

        SetMapPos(desntinationPos);
    }

    public override void PlayDefaultAnim(bool bForce = false)
    {                
        if (   skeletonAnimation == null)
        {
            return;
        }

		PlayAnim ("Move", true, null);	
    }

    public void PlayGhostBlow()
    {
		PlayAnim ("Level_24", false, OnAnimDone);
    }

    /// <summary>
    /// The pose is reset and the tracks cleared so nothing from the one-shot clip remains under the
    /// looping Move.
    /// </summary>
    void OnAnimDone(Spine.TrackEntry trackEntry)
    {
        skeletonAnimation.Skeleton.SetToSetupPose();        
        skeletonAnimation.AnimationState.ClearTracks();
        PlayDefaultAnim(false);
    }

    public void ScareHuman()
    {
		PlayAnim ("Colide", false, OnAnimDone);
    }
}
