/*
 * A zombie whose collision outcomes depend on the Ninja bonus level. Humans are eaten; vehicles
 * and bombs are cut, flipped or turned into a diamond; and in some cases the ninja dies. Jumps are
 * scripted rather than left to gravity. DoJump records the start height and time and turns gravity
 * off, and OnGameStep writes each step's vertical velocity so the body follows a parabola, then
 * moves the map position from that velocity by hand. hasBeenKilled, set by DieWithReason and
 * cleared by Setup, blocks collisions, jumps and the default animation.
 */
using System;
using Gamelogic.Extensions;
using Spine;
using UnityEngine;

public class NinjaObject : ZombieObject
{
	/// <summary>
	/// Holds whether the ninja was on the ground at its last accepted jump. It is true after a
	/// ground jump, which permits one air jump, and false after that air jump, which blocks a
	/// third. OnGameStep also uses it to pick the arc height.
	/// </summary>
	private bool m_bCanAirJump;

	public BoxCollider2D radarObject;

	private void Start()
	{
		this.Type = BonusType.Ninja;
	}

	public override void Setup(int alignIdx, int unitId)
	{
		base.Setup(alignIdx, unitId);
		base.name = "Ninja_" + this.m_unitId.ToString();
		// The radar is hidden on every setup and can be shown again only at Ninja bonus level 1 or
		// more, after a roll.
		if (this.radarObject != null)
		{
			this.radarObject.gameObject.SetActive(false);
			if (Gameplay.Instance.GetBonusLevel(BonusType.Ninja) >= 1)
			{
				int roll = GLRandom.Range(1, 100);
				if (roll < 100)
				{
					this.radarObject.gameObject.SetActive(true);
				}
			}
		}
		// Cleared here so collisions, jumps and the default animation respond again after a death.
		this.hasBeenKilled = false;
	}

	public override void OnCollisionEnter2D(Collision2D coll)
	{
		if (this.hasBeenKilled)
		{
			return;
		}
		// Ignores contacts from colliders that are already disabled, such as a MovingCar that has
		// just been hit.
		if (!coll.collider.enabled)
		{
			return;
		}
		// Both side tests stay false when the other object has no BaseObject, so the
		// side-dependent branches below do nothing for it.
		bool inLeftSide = false;
		bool inTopSide = false;
		BaseObject otherObj = coll.gameObject.GetComponent<BaseObject>();
		if (otherObj != null)
		{
			inLeftSide = base.IsInLeftSide(otherObj);
			inTopSide = base.IsInTopSide(otherObj);
		}
		if (coll.gameObject.tag == "Ground")
		{
			// During a jump, ground on the left side stops the body outright.
			if (this.m_bJumping && inLeftSide)
			{
				this.rigidbody2D.velocity = Vector2.zero;
			}
		}
		else if (coll.gameObject.tag == "Human")
		{
			HumanObject human = coll.gameObject.GetComponent<HumanObject>();
			human.Kill(null);
			base.PlayAnim("Collide", false, new Spine.AnimationState.TrackEntryDelegate(this.OnAnimDone));
			QuestMgr.Instance.SignalAction("eat_civilian", new object[]
			{
				"human",
				"ninja",
				Gameplay.Instance.zoneIdx
			});
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null, BonusType.Ninja);
		}
		else if (coll.gameObject.tag == "Car")
		{
			if (coll.contacts.Length > 0)
			{
				VehicleObject vehicle = coll.gameObject.GetComponent<VehicleObject>();
				// A roof landing is reported separately from a side hit, and one contact can do
				// both.
				if (inTopSide)
				{
					vehicle.SignalHasAnythingOnRoof();
				}
				if (inLeftSide)
				{
					// At bonus level 2 or more the vehicle is cut with no risk to the ninja. Below
					// that, the vehicle's OnHit decides, and only a true result is reported to
					// quests and statistics.
					if (Gameplay.Instance.GetBonusLevel(BonusType.Ninja) >= 2)
					{
						base.PlayAnim("Level3", false, new Spine.AnimationState.TrackEntryDelegate(this.OnAnimDone));
						vehicle.CutToPiecesByNinja(base.rectTransform);
						QuestMgr.Instance.SignalAction("cut_object", new object[]
						{
							"ninja"
						});
						QuestMgr.Instance.SignalAction("ninja_destroy");
					}
					else if (vehicle.OnHit(this.m_unitId, null))
					{
						QuestMgr.Instance.SignalAction("flip_vehicle", new object[]
						{
							(int)vehicle.vehicleType,
							"ninja",
							Gameplay.Instance.zoneIdx
						});
						if (vehicle.vehicleType == VehicleType.BIKE)
						{
							LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Ninja);
						}
						else if (vehicle.vehicleType == VehicleType.CAR)
						{
							LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Ninja);
						}
						else if (vehicle.vehicleType == VehicleType.BUS)
						{
							LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Ninja);
						}
						else if (vehicle.vehicleType == VehicleType.TANK)
						{
							LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Ninja);
						}
						Debug.LogError("Ninja: Hit normal");
					}
				}
			}
		}
		else if (coll.gameObject.tag == "Moving")
		{
			if (coll.contacts.Length > 0)
			{
				MovingCar movingCar = coll.gameObject.GetComponent<MovingCar>();
				if (inTopSide)
				{
					movingCar.SignalHasAnythingOnRoof();
				}
				if (inLeftSide)
				{
					// A coin roll comes first: the car is removed with a gold effect and a diamond
					// is granted, with no cut, flip or death.
					if (!Gameplay.Instance.RandomCoinCar())
					{
						if (Gameplay.Instance.GetBonusLevel(BonusType.Ninja) >= 2)
						{
							base.PlayAnim("Level3", false, new Spine.AnimationState.TrackEntryDelegate(this.OnAnimDone));
							movingCar.CutToPiecesByNinja();
							SFXManager.instance.PlaySound(TypeSound.Slash_Car_4);
							QuestMgr.Instance.SignalAction("cut_object", new object[]
							{
								"ninja"
							});
						}
						else
						{
							// Below bonus level 2 the car flips but the ninja dies with it, with
							// reason Helicopter or Car according to the car.
							movingCar.HitByPlayer();
							SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Ninja);
							SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
							if (movingCar.Car_ID < 3)
							{
								LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Ninja);
							}
							else if (movingCar.Car_ID < 5)
							{
								LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Ninja);
							}
							else if (movingCar.Car_ID < 7)
							{
								LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Ninja);
							}
							else if (movingCar.Car_ID < 9)
							{
								LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Ninja);
							}
							base.DieWithReason((!movingCar.isHelicopter) ? DeathReason.Car : DeathReason.Helicopter);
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
			// Bombs need only bonus level 1 to be cut, one level less than vehicles. Any bomb that
			// is not cut explodes, including one that paid a diamond on the coin roll.
			bool cutByNinja = false;
			if (!Gameplay.Instance.RandomCoinBomb())
			{
				if (Gameplay.Instance.GetBonusLevel(BonusType.Ninja) >= 1)
				{
					base.PlayAnim("Level3", false, new Spine.AnimationState.TrackEntryDelegate(this.OnAnimDone));
					SFXManager.instance.PlaySound(TypeSound.Slash_Car_4);
					coll.gameObject.GetComponent<BombObject>().CutByNinja();
					QuestMgr.Instance.SignalAction("debomb", new object[]
					{
						"ninja"
					});
					QuestMgr.Instance.SignalAction("cut_object", new object[]
					{
						"ninja"
					});
					cutByNinja = true;
					LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Ninja);
				}
				else
				{
					base.DieWithReason(DeathReason.Bomb);
					SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Ninja);
				}
			}
			else
			{
				Gameplay.Instance.GainDiamon(1, -1);
				QuestMgr.Instance.SignalAction("bomb_coin");
			}
			if (!cutByNinja)
			{
				coll.gameObject.GetComponent<BombObject>().Explosion();
			}
		}
		// A contact during a jump ends it after SolveLiftJump. The exception is a top-side contact
		// within the first 0.1 s, which keeps the jump going. Any other case, including an object
		// with no BaseObject, ends the jump directly.
		if (this.isJumping && otherObj != null)
		{
			bool isBottomJump = false;
			if (inTopSide && this.m_jumpTime < 0.1f)
			{
				isBottomJump = true;
			}
			if (this.isJumping && !isBottomJump)
			{
				// Caps upward speed at 360 in body units; downward speed is left as it is.
				Vector2 velocity = this.rigidbody2D.velocity;
				if (velocity.y > 360f)
				{
					velocity.y = 360f;
				}
				this.rigidbody2D.velocity = velocity;
			}
			if (!isBottomJump)
			{
				base.SolveLiftJump(otherObj);
				base.EndJump();
			}
		}
		else
		{
			base.EndJump();
		}
	}

	public override bool DoJump()
	{
		if (this.hasBeenKilled)
		{
			return false;
		}
		// A repeat call within 0.45 s of takeoff, while m_canKeepJump holds, lengthens the current
		// arc instead of jumping again. At 0.3 s the release becomes 0.33, so the arc lasts 0.93
		// s.
		if (this.m_bJumping && this.m_jumpTime < 0.45f && this.m_canKeepJump)
		{
			this.m_releaseJumpTime = this.m_jumpTime * 1.1f;
			return true;
		}
		bool onGround = Gameplay.Instance.IsInGround(this.rectTransform.anchoredPosition, this.rectTransform.rect.width / 2f);
		bool doubleJump = false;
		// After spawning, an airborne ninja that has used its extra jump starts nothing and
		// returns the opposite of m_canKeepJump.
		if (this.isSpawnDone && !onGround && !this.m_bCanAirJump)
		{
			return !this.m_canKeepJump;
		}
		if (!this.m_bJumping || this.m_bCanAirJump)
		{
			// isJumping is still the previous value here, so a true value marks an air jump, with
			// its own sound, quest action and long animation.
			this.m_bCanAirJump = onGround;
			if (this.isJumping && this.isLeader)
			{
				QuestMgr.Instance.SignalAction("ninja_x2jump");
			}
			if (this.isJumping)
			{
				if (this.isLeaderInList || this.isLaster)
				{
					SFXManager.instance.PlaySound(TypeSound.Ninja_Double_Jump);
				}
				else if (Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump)
				{
					SFXManager.instance.PlaySound(TypeSound.Ninja_Double_Jump);
				}
				else if (this.isAllowPlaySound)
				{
					SFXManager.instance.PlaySound(TypeSound.Ninja_Double_Jump);
				}
				doubleJump = true;
				this.PlayLongJumpAnim();
			}
			this.m_canKeepJump = true;
			// Turning gravity off leaves the arc written by OnGameStep as the only vertical
			// motion; m_beginJumpY makes an air jump start from the current height.
			this.rigidbody2D.gravityScale = 0f;
			this.m_releaseJumpTime = 0.01f;
			this.isJumping = true;
			this.m_jumpTime = 0f;
			this.m_beginJumpY = this.m_mapPos.y;
			if (!doubleJump)
			{
				if (this.isLeaderInList || this.isLaster)
				{
					SFXManager.instance.PlaySound(TypeSound.Ninja_Jump);
				}
				else if (Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump)
				{
					SFXManager.instance.PlaySound(TypeSound.Ninja_Jump);
				}
				else if (this.isAllowPlaySound)
				{
					SFXManager.instance.PlaySound(TypeSound.Ninja_Jump);
				}
				this.PlayShortJumpAnim();
			}
		}
		return true;
	}

	public override void OnGameStep(float dtTime)
	{
		// Steps of 0.01 s or less leave the jump unchanged, which keeps the division by dtTime
		// below from producing a huge velocity.
		if (this.m_bJumping && dtTime > 0.01f)
		{
			this.m_jumpTime += dtTime;
			float t = this.m_jumpTime;
			// The arc lasts d seconds with peak height arcScale/4 at d/2; e.g. release 0.01 gives d
			// 0.61 and a ground-jump peak of 3 x 0.61 / 4, about 0.46 units.
			float d = 0.6f + this.m_releaseJumpTime;
			// A ground jump, where m_bCanAirJump is true, scales by 5 and an air jump by 3; with d
			// 0.61 the peaks are about 0.76 and 0.46 units.
			float arcScale = ((!this.m_bCanAirJump) ? 3 : 5) * d;
			// The curve is zero at t 0 and at t d; past d it drops below the start height until
			// something ends the jump.
			float newY = this.m_beginJumpY + arcScale * (0.25f - (t / d - 0.5f) * (t / d - 0.5f));
			Vector2 velocity = this.rigidbody2D.velocity;
			// This velocity is chosen so that the position update below, which divides by
			// GameUnitScaled, lands on newY in this step.
			velocity.y = (newY - this.m_mapPos.y) / dtTime * Gameplay.Instance.GameUnitScaled;
			this.rigidbody2D.velocity = velocity;
		}
		// Position is moved from the velocity here on every step, not only during jumps.
		Vector2 mapPos = this.mapPos + this.rigidbody2D.velocity * dtTime / Gameplay.Instance.GameUnitScaled;
		this.SetMapPos(mapPos);
	}

	public override void PlayDefaultAnim(bool bForce = false)
	{
		if (this.skeletonAnimation == null || this.hasBeenKilled)
		{
			return;
		}
		// Restarts Move only when forced or when track 0 plays something else, so a running Move
		// loop is not reset.
		if (bForce || !this.skeletonAnimation.AnimationState.GetCurrent(0).Animation.Name.Contains("Move"))
		{
			base.PlayAnim("Move", true, null);
		}
	}

	public override void PlayShortJumpAnim()
	{
		base.PlayAnim("Jump_1", false, new Spine.AnimationState.TrackEntryDelegate(this.OnAnimDone));
	}

	public override void PlayLongJumpAnim()
	{
		base.PlayAnim("Jump_2", false, new Spine.AnimationState.TrackEntryDelegate(this.OnAnimDone));
	}

	protected override void DieWithReason(DeathReason reason)
	{
		// Deaths before spawning completes are ignored; after one, Gameplay is told only when the
		// Die animation completes, in OnDieDone.
		if (!this.isSpawnDone)
		{
			return;
		}
		this.hasBeenKilled = true;
		this.killedReason = reason;
		SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Ninja);
		base.PlayAnim("Die", false, new Spine.AnimationState.TrackEntryDelegate(this.OnDieDone));
	}

	protected override void OnDieDone(TrackEntry trackEntry)
	{
		Gameplay.Instance.SignalKillZombie(this, this.killedReason);
	}

	public void ThrowShuriken()
	{
		base.PlayAnim("Level2", false, new Spine.AnimationState.TrackEntryDelegate(this.OnAnimDone));
	}

	/// <summary>
	/// Return path to Move for the one-shot animations Collide, Level2, Level3, Jump_1 and Jump_2.
	/// </summary>
	private void OnAnimDone(TrackEntry trackEntry)
	{
		this.PlayDefaultAnim(false);
	}
}
