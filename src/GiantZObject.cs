/*
 * A giant-zombie bonus player with a life count. Init resets its timers, enables flame hit boxes
 * from GiantZ level 2, and plays the spawn animation. Jumps may only start on the ground and
 * follow an arc twice as tall as the dragon's, with no ceiling. OnCollisionEnter2D kills humans
 * and flips cars. Moving cars and bombs each cost a life, leading to a kill signal at zero or
 * below, unless a random roll turns them into diamonds. OnGameStep advances the cycling counters,
 * drives the jump velocity and moves the object.
 */
using UnityEngine;
using DG.Tweening;
using Simple_Utility_Template;

public class GiantZObject : BasePlayerObject
{
    [SerializeField]
    private GiantZLaze[] m_lazes;

	/// <summary>
	/// Entries 2 to 4 are toggled in Init, so the array must hold at least five.
	/// </summary>
	[SerializeField]
	private GameObject[] m_flameBoundingBox;

    float m_rotateFactor = 0;
    float[] m_shootDelays = new float[] { 0 , 0, 0 };
    float[] m_lazeAngles = new float[] { 0, 0, 0 };

    /// <summary>
    /// Init does not reset this; it comes from SetLife or the life property. With life 2, the first
    /// damaging bomb leaves 1 and the second reaches 0 and signals the kill.
    /// </summary>
    int m_life = 0;
    int m_vitualHeadIdx = 0;
    float m_changeHeadDelay = 0;
	float eslapedTime=0;

    bool m_bAutoMode = false;

    int m_numActiveLaze = 0;

    // Use this for initialization
    void Start()
    {
        Type = BonusType.GiantZ;
    }

    public int life
    {
        get { return m_life; }
        set { m_life = value; }
    }

    public void SetLife(int life)
    {
        m_life = life;
    }
   
    public override void Init()
    {
        base.Init();

        m_rotateFactor = 0;
        m_vitualHeadIdx = 0;
        m_changeHeadDelay = 0;
		eslapedTime = 0;

        // Init ends with auto mode on and three lasers at every bonus level, since later
        // assignments set both unconditionally.
        m_numActiveLaze = Gameplay.Instance.GetBonusLevel(BonusType.GiantZ) >= 1 ? 3 : 1;
        m_bAutoMode = false;

		// Only entries 2 to 4 depend on level 2; the rest keep whatever state they already had.
		m_flameBoundingBox[2].SetActive (Gameplay.Instance.GetBonusLevel (BonusType.GiantZ) >= 2);
		m_flameBoundingBox[3].SetActive (Gameplay.Instance.GetBonusLevel (BonusType.GiantZ) >= 2);	
		m_flameBoundingBox[4].SetActive (Gameplay.Instance.GetBonusLevel (BonusType.GiantZ) >= 2);	
		if (Gameplay.Instance.GetBonusLevel (BonusType.GiantZ) < 2) {				
		} else {			
			m_bAutoMode = true;
		}

		m_bAutoMode = true;

		m_numActiveLaze = 3;
       

		PlayAnim("Xuathien", false, OnAnimDone);
      
    }

    public override bool DoJump()
    {		
        // While jumping and under 0.45 s, a kept press stretches the arc and falls through to
        // return true; a refused one returns false. Later in the jump, the press result is simply
        // the inverse of m_canKeepJump.
        if (m_bJumping)
        {
            if (m_jumpTime < 0.45f)
            {
                if (m_canKeepJump)
                {
                    m_releaseJumpTime = m_jumpTime * 1.10f;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return !m_canKeepJump;
            }
        }

        // Presses in the air are accepted but start nothing. Ground is tested at the anchored
        // position using half the width.
        if (!Gameplay.Instance.IsInGround(rectTransform.anchoredPosition, rectTransform.rect.width / 2))
        {
            return true;
        }

        if(!m_bJumping)
        {		
            rigidbody2D.gravityScale = 0;
            m_releaseJumpTime = 0.01f;
            m_canKeepJump = true;
            isJumping = true;
            m_jumpTime = 0;
            m_beginJumpY = m_mapPos.y;

            // Only the leader plays the jump sound and reports the gianz_jump quest action.
            if (isLeader)
            {
                SFXManager.instance.PlaySound(TypeSound.Giant_Jump);
                QuestMgr.Instance.SignalAction("gianz_jump");
					
            }

            PlayShortJumpAnim();
        }

        return true;
    }

    public override void SolveStuck()
    {
        // Slowly go to left to escape
        Vector2 currentVelocity = rigidbody2D.velocity;
        // FindFrontObject is probed with 0.10 and 0.10. If it finds something, the giant backs off
        // at 0.1 of the scaled move speed; otherwise it moves forward at the same rate. At scale
        // 100 and speed 5 that is -50 or +50.
        BaseObject frontObj = FindFrontObject(0.10f, 0.10f);
        if (frontObj != null)
        {
            currentVelocity.x = -0.1f * Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
        }
        else
        {
            currentVelocity.x = 0.1f * Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
        }

        rigidbody2D.velocity = currentVelocity;
    }

    public override void OnCollisionEnter2D(Collision2D coll)
    {        
        bool bInLeftSide = false;
        bool bInTopSide = false;

        BaseObject baseObject = coll.gameObject.GetComponent<BaseObject>();
        if (baseObject != null)
        {
            bInLeftSide = IsInLeftSide(baseObject);
            bInTopSide = IsInTopSide(baseObject);
        }

        if (coll.gameObject.tag == "Ground")
        {
            // Move to ground
            if (m_bJumping)
            {
                SFXManager.instance.PlaySound(TypeSound.Giant_Grounding);
                if (bInLeftSide)
                {
                    rigidbody2D.velocity = Vector2.zero;
                }
            }
            else
            {
                MusicManager.instance.PlaySound(MusicManager.instance.GaintMovingSound);
            }
        }
        else if (coll.gameObject.tag == "Human")
        {
            HumanObject civilian = coll.gameObject.GetComponent<HumanObject>();
            // Every Human contact is killed, with no side check. The collide clip switches to the
            // level-23 variant from GiantZ level 1.
            civilian.Kill (null);

            QuestMgr.Instance.SignalAction("eat_civilian", "human", "giantz", Gameplay.Instance.zoneIdx);
			Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, 0, BonusType.GiantZ);

			if (Gameplay.Instance.GetBonusLevel(BonusType.GiantZ) >= 1) {
                PlayAnim("Colide_23", false, OnAnimDone);
            } else {
                PlayAnim("Colide_1", false, OnAnimDone);
            }

        }       
        else if (coll.gameObject.tag == "Car")
        {
            // Car contacts flip without any contact-count or side check. FLIP_VEHICLE is always
            // counted, and both VEHICLE and CAR types also count as FLIP_CAR.
            VehicleObject vehicle = coll.gameObject.GetComponent<VehicleObject>();
            vehicle.PlayFlipCarAnim(rectTransform);

            QuestMgr.Instance.SignalAction("flip_vehicle", (int)vehicle.vehicleType, "giantz", Gameplay.Instance.zoneIdx);
            Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, 0, BonusType.GiantZ);
			if (vehicle.vehicleType == VehicleType.VEHICLE || vehicle.vehicleType == VehicleType.CAR) {
				Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, 0, BonusType.GiantZ);
			} 

			if(vehicle.vehicleType == VehicleType.BUS) {
				Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, 0, BonusType.GiantZ);
			}

			if (vehicle.vehicleType == VehicleType.TANK) {
				Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, 0, BonusType.GiantZ);
			}
        }
        else if (coll.gameObject.tag == "Moving")
        {
			if (coll.contacts.Length > 0) {
				MovingCar movingCar = coll.gameObject.GetComponent<MovingCar> ();
				if (bInLeftSide) {								
					// A hit costs one life. Every hit at or below zero plays the death sound and
					// signals the kill, and the car is hit in either case.
					if (!Gameplay.Instance.RandomCoinCar ()) {
						m_life--;

						if (m_life <= 0) {
							SFXManager.instance.PlaySound (TypeSound.Death_Zombie_Bonus_Giant_Z);
							Gameplay.Instance.SignalKillZombie (this, movingCar.isHelicopter ? DeathReason.Vehicle_AIR : DeathReason.Vehicle_GROUND);
						}

						movingCar.HitByPlayer ();

						// The FLIP_VEHICLE event is counted once below, for either branch. Here the
						// bands below 5 both count as a car.
						if (movingCar.Car_ID < 3) {
							Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.GiantZ);
						} else if (movingCar.Car_ID < 5) {
							Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.GiantZ);
						} else if (movingCar.Car_ID < 7) {
							Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.GiantZ);
						} else if (movingCar.Car_ID < 9) {
							Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.GiantZ);
						} 

					} else {
						Gameplay.Instance.GainDiamon (1, -1);
						coll.gameObject.SetActive (false);
						Singleton_Template<AnimationFxManager>.Instance.CreateNewAnimationFx ("goldenObject", coll.transform.position);
					}

					Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, 0, BonusType.GiantZ);
				}
			} 
        }
		else if (coll.gameObject.tag == "Bomb"){
			if (!Gameplay.Instance.RandomCoinBomb ()) {
				// Each damaging bomb costs a life; a coin roll leaves life untouched.
				m_life--;
				coll.gameObject.GetComponent<BombObject> ().Explosion ();
				if (m_life <= 0) {
					SFXManager.instance.PlaySound (TypeSound.Death_Zombie_Bonus_Giant_Z);
					Gameplay.Instance.SignalKillZombie (this, DeathReason.Bomb);
				}

				Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction (LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.GiantZ);
			} else {
				coll.gameObject.SetActive (false);
				Singleton_Template<AnimationFxManager>.Instance.CreateNewAnimationFx ("goldenObject", coll.transform.position);
				Gameplay.Instance.GainDiamon (1, -1);
				QuestMgr.Instance.SignalAction ("bomb_coin");
			}
		}

        // A contact from above within 0.1 s of take-off is ignored so the jump can leave that
        // object. Any other BaseObject contact caps upward speed at 360, runs SolveLiftJump and
        // ends the jump. Everything else ends it at once.
        if (isJumping && baseObject != null)
        {
            bool isBottomJump = false;
            if (bInTopSide && m_jumpTime < 0.1F)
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

    public void SyncLazyAngle() 
    {
    }

    public override void OnGameStep(float dtTime)
    {
        // The factor rises at 0.6 per second and wraps within 0 to 2, so it repeats every 3.33 s.
        m_rotateFactor += dtTime * 0.6f;
        if (m_rotateFactor >= 2)
        {
            m_rotateFactor -= 2;
        }

        m_changeHeadDelay += dtTime;
        if (m_changeHeadDelay > 0.04f)
        {
            m_changeHeadDelay = 0;
            // The delay is zeroed rather than reduced, so the overshoot is dropped. At 60 fps it
            // passes 0.04 on every third frame, giving about 20 steps a second and a full cycle of
            // 0 to 29 in 1.5 s.
            m_vitualHeadIdx = (m_vitualHeadIdx + 1) % 30;
        }

        if (m_bJumping && dtTime > 0.01f)
        {
            m_jumpTime += dtTime;
            float jt = m_jumpTime;
            float totalTime = 0.5f + m_releaseJumpTime;
            // The arc height is 8T, so the peak is 2T above the start: T = 0.51 peaks at 1.02 at
            // 0.255 s. There is no cap or time limit, and this step never ends the jump; ending
            // comes from OnCollisionEnter2D.
            float hegit = 8 * totalTime;
            float newOffetY = m_beginJumpY + hegit * (0.25f - (jt / totalTime - 0.5f) * (jt / totalTime - 0.5f));

            Vector2 vel = rigidbody2D.velocity;
            vel.y = (newOffetY - m_mapPos.y) / dtTime * Gameplay.Instance.GameUnitScaled;
            rigidbody2D.velocity = vel;

            
        }

        // The position is advanced from velocity here and converted back to map units with the
        // same scale used for the jump velocity.
        Vector2 desntinationPos = mapPos + (rigidbody2D.velocity) * dtTime / Gameplay.Instance.GameUnitScaled;      

        SetMapPos(desntinationPos);
    }
	void Update(){
		if (!Gameplay.Instance.IsPlaying) {
			return;
		}
		// This counts only while play is running, so paused time is excluded.
		eslapedTime += Time.deltaTime;			
	}

    public override void PlayDefaultAnim(bool bForce = false)
    {
        if (skeletonAnimation == null)
        {
            return;
        }

		if (skeletonAnimation.AnimationName.Contains ("Xuathien")) {
			// The spawn clip is not cut short; once track 0 reports complete, the level loop takes
			// over.
			if (!skeletonAnimation.AnimationState.GetCurrent(0).IsComplete) {
				return;
			}
		}

        if (Gameplay.Instance.GetBonusLevel(BonusType.GiantZ) >= 1)
        {
            PlayAnim("Level_23", true, null);
        }
        else
        {
            PlayAnim("Level_1", true, null);
        }

    }

    public void PlayShortJumpAnim()
    {
        if (Gameplay.Instance.GetBonusLevel(BonusType.GiantZ) >= 1)
        {
            PlayAnim("Jump_23", false, OnAnimDone);
        }
        else
        {
            PlayAnim("Jump_1", false, OnAnimDone);
        }
    }

    /// <summary>
    /// This is called after the spawn, jump and collide clips finish. By then the spawn clip is
    /// complete, so the loop starts.
    /// </summary>
    void OnAnimDone(Spine.TrackEntry trackEntry)
    {
        PlayDefaultAnim(false);
    }   
}
