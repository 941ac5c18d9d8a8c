/*
 * Drives one rider zombie. At Setup it picks rider variant 1 or 2 and one of two move-loop
 * prefixes, and every animation name is built from them. Besides the jump arc in OnGameStep,
 * ThowUp starts a throw-up mode that turns gravity off and snaps the unit under an object above
 * it. While that mode lasts, OnGameStep climbs along the front object or drifts upward, then
 * launches the unit forward once its map y reaches 0. OnCollisionEnter2D kills humans and flips
 * parked vehicles, but moving cars and bombs kill the rider itself unless the coin roll turns them
 * into a diamond.
 */
using UnityEngine;
using Spine;
using Simple_Utility_Template;

public class RiderZObject : ZombieObject
{

	/// <summary>
	/// True from ThowUp until OnGameStep finds the unit at map y 0 or above with nothing in front;
	/// Setup clears it.
	/// </summary>
	private bool m_bThowingUp = false;
	public GameObject riderSmoke;
	/// <summary>
	/// Set once by ActiveSmoke and cleared by Setup.
	/// </summary>
	bool smokeActivated = false;
    /// <summary>
    /// Active when the RiderZ bonus level is 1 or more.
    /// </summary>
    public GameObject lvl1Radar;
    /// <summary>
    /// Rider variant, 1 or 2, chosen in Setup and used as the suffix of every animation name.
    /// </summary>
    int riderID = 1;
    /// <summary>
    /// Move loop prefix; the default animation is this prefix plus riderID, for example
    /// "Move_Rider_2".
    /// </summary>
    string moveAnimPrefix = "Rider_";
	// Use this for initialization
	void Start () {
		Type = BonusType.RiderZ;
	}

	public override void Setup(int alignIdx, int unitId)
	{
		base.Setup(alignIdx, unitId);

        // The integer Random.Range excludes its upper bound, so riderID is 1 or 2.
        riderID = UnityEngine.Random.Range(1, 3);

        name = "RiderZ_" + m_unitId;

        m_bThowingUp = false;

        PlayAnim("Xuathien_Rider_" + riderID, false, OnAnimDone);

        // Range(0, 99) yields 0–98, so 50 of the 99 values pick Move_Rider_.
        if (UnityEngine.Random.Range(0, 99) < 50)
        {
            moveAnimPrefix = "Move_Rider_";
        }
        else
        {
            moveAnimPrefix = "Rider_";
        }

        // Setup hides the smoke and clears its flag, so ActiveSmoke can act once per Setup.
        riderSmoke.gameObject.SetActive (false);
		smokeActivated = false;
        lvl1Radar.SetActive(Gameplay.Instance.GetBonusLevel(BonusType.RiderZ) >= 1);
    }



	public void ThowUp()
	{
		// Calls made while already throwing return here, so gravity and position are set only at
		// the start of a throw.
		if (m_bThowingUp)
		{
			return;
		}

		m_bThowingUp = true;
		rigidbody2D.gravityScale = 0;

		// Casts 1000 units straight up from the world position against the Ground, Obstacle and
		// Moving layers. With no hit, gravity stays off and only the throw branch of OnGameStep
		// moves the unit.
		RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector3.up, 1000, LayerMask.GetMask("Ground", "Obstacle", "Moving"));
		if (hit.collider != null)
		{
			BaseObject baseObj = hit.collider.gameObject.GetComponent<BaseObject>();
			if (baseObj != null)
			{
				// Takes the lower-left corner of the hit object's rect, moves it left by half this
				// unit's width and divides by 120 pixels per map unit. For example, corner (600,
				// 240) with a width of 100 gives map position (4.58, 2).
				Vector2 cornerPos = baseObj.rectTransform.anchoredPosition + new Vector2(baseObj.rectTransform.rect.xMin, baseObj.rectTransform.rect.yMin);
				cornerPos.x -= rectTransform.sizeDelta.x / 2;
				SetMapPos(cornerPos / 120.0f);
			}
			// The sound plays for any hit, even one without a BaseObject.
			SFXManager.instance.PlaySound(TypeSound.Rider_ThowUp);
		}
	}

	public override void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.collider.enabled == false)
		{
			return;
		}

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
				// A side hit on ground during a jump zeroes velocity; no landing sound is played
				// in this branch.
				if (bLeftSide)
				{
					rigidbody2D.velocity = Vector2.zero;
				}
			}
		}
		else if (coll.gameObject.tag == "Human")
		{
            // Logs this unit's name on every human contact.
            Debug.Log(gameObject.name);
			HumanObject humanObj = coll.gameObject.GetComponent<HumanObject>();
			humanObj.Kill();
            PlayAnim("Collide_Rider_" + riderID, false, OnAnimDone);
            QuestMgr.Instance.SignalAction("eat_civilian", "human", "riderz", Gameplay.Instance.zoneIdx);
        }
		else if (coll.gameObject.tag == "Car")
		{
			if (coll.contacts.Length > 0)
			{



				VehicleObject vehicleObj = coll.gameObject.GetComponent<VehicleObject>();

                //Phai de nho nay phai nam tren nho kia. Vi co the 1 chiec xe bi lat luon.
                if (bTop)
                {
                    vehicleObj.SignalHasAnythingOnRoof();
                }

                if (bLeftSide)
                {
                    PlayAnim("Collide_Rider_" + riderID, false, OnAnimDone);

                    // OnHit decides whether this hit flips the vehicle. The quest signal and
                    // statistics follow only when it returns true, while the collide animation
                    // plays either way.
                    if (vehicleObj.OnHit(m_unitId))
                    {
                        QuestMgr.Instance.SignalAction("flip_vehicle", (int)vehicleObj.vehicleType, "riderz", Gameplay.Instance.zoneIdx);
                        // The statistics action follows vehicleType: ONG_BINH counts as a general
                        // vehicle flip, CAR, BUS and TANK have their own actions, and other types
                        // add nothing.
                        if (vehicleObj.vehicleType == VehicleType.ONG_BINH)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.RiderZ);
                        }else if(vehicleObj.vehicleType == VehicleType.CAR)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.RiderZ);
                        }else if(vehicleObj.vehicleType == VehicleType.BUS)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.RiderZ);
                        }else if(vehicleObj.vehicleType == VehicleType.TANK)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.RiderZ);
                        }
                    }
                }
			}
		}
		else if (coll.gameObject.tag == "Moving")
		{
			if (coll.contacts.Length > 0)
			{
				MovingCar vehicleObj = coll.gameObject.GetComponent<MovingCar>();

                //Phai de nho nay phai nam tren nho kia. Vi co the 1 chiec xe bi lat luon.
                if (bTop)
                {
                    vehicleObj.SignalHasAnythingOnRoof();
                }

                if (bLeftSide)
                {
                    // On a normal hit the rider dies. Both sounds play, SignalKillZombie receives
                    // HELICOPTER or Car depending on isHelicopter, and the car's own hit handling
                    // runs after the kill signal.
                    if (Gameplay.Instance.RandomCoinCar() == false)
                    {
                        SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Rider);
                        SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
                        Gameplay.Instance.SignalKillZombie(this,vehicleObj.isHelicopter?DeathReason.HELICOPTER : DeathReason.Car);
                        vehicleObj.HitByPlayer();
                        // Car_ID below 3 counts a general vehicle flip, 3–4 a car, 5–6 a bus and
                        // 7–8 a tank; 9 or more counts nothing.
                        if (vehicleObj.Car_ID < 3)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.RiderZ);
                        }
                        else if (vehicleObj.Car_ID < 5)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.RiderZ);
                        }
                        else if (vehicleObj.Car_ID < 7)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.RiderZ);
                        }
                        else if (vehicleObj.Car_ID < 9)
                        {
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.RiderZ);
                        }
                    }
                    else
                    {
                        // Coin outcome: the rider survives, one diamond is gained, the car is
                        // hidden and the golden effect plays.
                        Gameplay.Instance.GainDiamon(1, -1);
                        coll.gameObject.SetActive(false);
                        AnimationFxManager.Instance.CreateNewAnimationFx("goldenObject", coll.transform.position);
                    }

                }
			}
		}
		else if (coll.gameObject.tag == "Bomb")
		{
            // A bomb kills the rider unless the coin roll turns it into a diamond.
            if (Gameplay.Instance.RandomCoinBomb() == false)
            {
                SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Rider);
                coll.gameObject.GetComponent<BombObject>().Explosion();
                Gameplay.Instance.SignalKillZombie(this, DeathReason.Bomb);
                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.RiderZ);
            }
            else
            {
                coll.gameObject.SetActive(false);

                AnimationFxManager.Instance.CreateNewAnimationFx("goldenObject", coll.transform.position);
                Gameplay.Instance.GainDiamon(1, -1);
                QuestMgr.Instance.SignalAction("bomb_coin");
            }

        }
		// A BaseObject hit during a jump either keeps the jump (top contact within 0.1 s) or caps
		// upward speed at 360, applies SolveLiftJump and ends the jump; both paths return.
		if (isJumping && baseObj != null)
		{
			//Check if bottom to move up
			bool bLiftExit = false;
			if (bTop && m_jumpTime < 0.1f)
			{
				bLiftExit = true;
			}

			if (isJumping && !bLiftExit)
			{
				//Cap max speed
				Vector2 newVelocity = rigidbody2D.velocity;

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
		// While throwing, every step is handled here and returns, so the jump arc and the shared
		// position step below never run.
		if (m_bThowingUp)
		{
			// When an object is in front, the unit climbs it. Gravity is off, velocity points
			// straight up at 2 × move speed × scale, x is pinned to the object's corner minus half
			// this unit's width, and y rises by 3 × move speed × dtTime.
			BaseObject baseObj = FindFrontObject(0.0f, 0.2f);
			if (baseObj != null)
			{
				rigidbody2D.gravityScale = 0;
				rigidbody2D.velocity = new Vector2(0, Gameplay.Instance.GameUnitScaled * 2.0f * Gameplay.Instance.GetCurrenMoveXSpeed());

				Vector2 cornerPos = baseObj.rectTransform.anchoredPosition + new Vector2(baseObj.rectTransform.rect.xMin, baseObj.rectTransform.rect.yMin);
				cornerPos.x -= rectTransform.sizeDelta.x / 2;
				Vector2 newMapPos1 = mapPos;
				newMapPos1.x = cornerPos.x / 120.0f;
				newMapPos1.y += dtTime * 3.0f * Gameplay.Instance.GetCurrenMoveXSpeed();

				SetMapPos(newMapPos1);
				return;
			}
			else if (mapPos.y >= 0)
			{
				// With nothing in front and map y at 0 or above, the throw ends. Gravity returns
				// to GameUnitScaled and the unit is launched forward at 1.5 × move speed and
				// upward at 3 map units per second, both scaled.
				m_bThowingUp = false;
				rigidbody2D.gravityScale = Gameplay.Instance.GameUnitScaled;
				EndJump();
				rigidbody2D.velocity = new Vector2(1.5f * Gameplay.Instance.GetCurrenMoveXSpeed() * Gameplay.Instance.GameUnitScaled, 3.0f * Gameplay.Instance.GameUnitScaled);
			}
			else
			{
				// Still below y 0: the velocity step plus an extra 3 × move speed × dtTime on both
				// axes. For example, speed 2 and dt 0.02 add 0.12 map units each way.
				Vector2 newMapPos = mapPos + (rigidbody2D.velocity) * dtTime / Gameplay.Instance.GameUnitScaled;
				newMapPos.x += dtTime * 3.0f * Gameplay.Instance.GetCurrenMoveXSpeed();
				newMapPos.y += dtTime * 3.0f * Gameplay.Instance.GetCurrenMoveXSpeed();
				SetMapPos(newMapPos);
			}
				
			return;
		}

		// Jump arc with T = 0.6 + m_releaseJumpTime. With no release time, T is 0.6 and MAX_HEIGHT
		// is 3, so the peak of 0.75 map units comes at t = 0.3.
		if (m_bJumping && dtTime > 0.01f)
		{
			m_jumpTime += dtTime;
			float fT = m_jumpTime;
			float fTimeJump = 0.6f + m_releaseJumpTime;
			float MAX_HEIGHT = 5.0f * fTimeJump;
			float newY = m_beginJumpY + MAX_HEIGHT * (0.25f - ((fT / fTimeJump) - 0.5f) * ((fT / fTimeJump) - 0.5f));
			Vector2 velocity = rigidbody2D.velocity;
			velocity.y = (newY - m_mapPos.y) / dtTime * Gameplay.Instance.GameUnitScaled;
			rigidbody2D.velocity = velocity;
		}
		Vector2 newMapPos2 = mapPos + (rigidbody2D.velocity) * dtTime / Gameplay.Instance.GameUnitScaled;
		SetMapPos(newMapPos2);
	}

	public override void PlayDefaultAnim(bool bForce = false)
	{
		if (skeletonAnimation == null)
		{
			return;
		}

		// Reruns the move loop only when forced or when the current animation is not that loop,
		// so the loop is not restarted each call.
		if (bForce || skeletonAnimation.AnimationState.GetCurrent(0).Animation.Name != moveAnimPrefix + riderID.ToString())
			PlayAnim(moveAnimPrefix + riderID.ToString(), true);
	}

	public override void PlayShortJumpAnim()
	{
		string name = "Jump_Rider_" + riderID.ToString();
		// Short and long jumps share the Jump_Rider_ animation, so a running one blocks both, and
		// the sound plays only when the animation actually starts.
		if (skeletonAnimation.AnimationState.GetCurrent(0) != null && skeletonAnimation.AnimationName.Contains(name) && skeletonAnimation.AnimationState.GetCurrent(0).IsComplete == false)
		{
			return;
		}
		PlayAnim("Jump_Rider_" + riderID.ToString());
		if (isLeaderInList || isLaster)
		{
			SFXManager.instance.PlaySound(TypeSound.Rider_Jump);
		}
		else if (Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump)
		{
			SFXManager.instance.PlaySound(TypeSound.Rider_Jump);
		}
		else
		{
			if (isAllowPlaySound)
			{
				SFXManager.instance.PlaySound(TypeSound.Rider_Jump);
			}
		}
	}

	public override void PlayLongJumpAnim()
	{
		string name = "Jump_Rider_" + riderID.ToString();
		if (skeletonAnimation.AnimationState.GetCurrent(0) != null && skeletonAnimation.AnimationName.Contains(name) && skeletonAnimation.AnimationState.GetCurrent(0).IsComplete == false)
		{
			return;
		}
		PlayAnim("Jump_Rider_" + riderID.ToString());
		if (isLeaderInList || isLaster)
		{
			SFXManager.instance.PlaySound(TypeSound.Rider_Jump);
		}
		else if (Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump)
		{
			SFXManager.instance.PlaySound(TypeSound.Rider_Jump);
		}
		else
		{
			if (isAllowPlaySound)
			{
				SFXManager.instance.PlaySound(TypeSound.Rider_Jump);
			}
		}
	}

	public void ActiveSmoke()
	{
		// Only the first call after Setup sets smokeActivated; later calls return here.
		if (smokeActivated)
        {
            return;
        }

		smokeActivated = true;
	}

	void OnAnimDone(TrackEntry track)
	{
		// Called without force, so the move loop starts only when it is not already the current
		// animation.
		PlayDefaultAnim();
	}
}
