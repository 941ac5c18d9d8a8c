using System;
using Gamelogic.Extensions;
using Spine;
using UnityEngine;

/// <summary>
/// Ninja bonus zombie with a one-time air jump; bonus level 1 lets it cut bombs and level 2 also
/// cuts vehicles.
/// </summary>
public class NinjaObject : ZombieObject
{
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
		if (this.radarObject != null)
		{
			this.radarObject.gameObject.SetActive(false);
			// The radar is turned on at bonus level 1 and above; the roll from 1 to 99 is always
			// under 100.
			if (Gameplay.Instance.GetBonusLevel(BonusType.Ninja) >= 1)
			{
				int num = GLRandom.Range(1, 100);
				if (num < 100)
				{
					this.radarObject.gameObject.SetActive(true);
				}
			}
		}
		this.hasBeenKilled = false;
	}

	public override void OnCollisionEnter2D(Collision2D coll)
	{
		if (this.hasBeenKilled)
		{
			return;
		}
		if (!coll.collider.enabled)
		{
			return;
		}
		bool flag = false;
		bool flag2 = false;
		BaseObject component = coll.gameObject.GetComponent<BaseObject>();
		if (component != null)
		{
			flag = base.IsInLeftSide(component);
			flag2 = base.IsInTopSide(component);
		}
		// On landing from the left the jump velocity is cleared so the zombie doesn't slide along
		// the ground.
		if (coll.gameObject.tag == "Ground")
		{
			if (this.m_bJumping && flag)
			{
				this.rigidbody2D.velocity = Vector2.zero;
			}
		}
		else if (coll.gameObject.tag == "Human")
		{
			HumanObject component2 = coll.gameObject.GetComponent<HumanObject>();
			component2.Kill(null);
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
				VehicleObject component3 = coll.gameObject.GetComponent<VehicleObject>();
				// Roof contact is reported before the side check, so landing on top counts even
				// when no hit follows.
				if (flag2)
				{
					component3.SignalHasAnythingOnRoof();
				}
				// Vehicles are only hit from the left side, meaning head-on contact while running.
				if (flag)
				{
					if (Gameplay.Instance.GetBonusLevel(BonusType.Ninja) >= 2)
					{
						base.PlayAnim("Level3", false, new Spine.AnimationState.TrackEntryDelegate(this.OnAnimDone));
						component3.CutToPiecesByNinja(base.rectTransform);
						QuestMgr.Instance.SignalAction("cut_object", new object[]
						{
							"ninja"
						});
						QuestMgr.Instance.SignalAction("ninja_destroy");
					}
					else if (component3.OnHit(this.m_unitId, null))
					{
						QuestMgr.Instance.SignalAction("flip_vehicle", new object[]
						{
							(int)component3.vehicleType,
							"ninja",
							Gameplay.Instance.zoneIdx
						});
						if (component3.vehicleType == VehicleType.BIKE)
						{
							LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Ninja);
						}
						else if (component3.vehicleType == VehicleType.CAR)
						{
							LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Ninja);
						}
						else if (component3.vehicleType == VehicleType.BUS)
						{
							LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Ninja);
						}
						else if (component3.vehicleType == VehicleType.TANK)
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
				MovingCar component4 = coll.gameObject.GetComponent<MovingCar>();
				if (flag2)
				{
					component4.SignalHasAnythingOnRoof();
				}
				if (flag)
				{
					// A coin roll on a moving car turns it into a diamond pickup instead of a hit,
					// whatever the bonus level.
					if (!Gameplay.Instance.RandomCoinCar())
					{
						if (Gameplay.Instance.GetBonusLevel(BonusType.Ninja) >= 2)
						{
							base.PlayAnim("Level3", false, new Spine.AnimationState.TrackEntryDelegate(this.OnAnimDone));
							component4.CutToPiecesByNinja();
							SFXManager.instance.PlaySound(TypeSound.Slash_Car_4);
							QuestMgr.Instance.SignalAction("cut_object", new object[]
							{
								"ninja"
							});
						}
						else
						{
							component4.HitByPlayer();
							SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Ninja);
							SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
							if (component4.Car_ID < 3)
							{
								LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Ninja);
							}
							else if (component4.Car_ID < 5)
							{
								LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Ninja);
							}
							else if (component4.Car_ID < 7)
							{
								LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Ninja);
							}
							else if (component4.Car_ID < 9)
							{
								LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Ninja);
							}
							// Below bonus level 2 the ninja flips the car but dies doing it, with
							// the helicopter getting its own death reason.
							base.DieWithReason((!component4.isHelicopter) ? DeathReason.Car : DeathReason.Helicopter);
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
			bool flag3 = false;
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
					flag3 = true;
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
			// Cut bombs go through CutByNinja; every other outcome, coin included, still explodes
			// the bomb.
			if (!flag3)
			{
				coll.gameObject.GetComponent<BombObject>().Explosion();
			}
		}
		if (this.isJumping && component != null)
		{
			bool flag4 = false;
			// Touching the top within 0.1 seconds of the jump start is the takeoff itself and
			// doesn't end the jump.
			if (flag2 && this.m_jumpTime < 0.1f)
			{
				flag4 = true;
			}
			if (this.isJumping && !flag4)
			{
				Vector2 velocity = this.rigidbody2D.velocity;
				// Caps the upward speed at 360 before the jump is resolved against the object it
				// hit.
				if (velocity.y > 360f)
				{
					velocity.y = 360f;
				}
				this.rigidbody2D.velocity = velocity;
			}
			if (!flag4)
			{
				base.SolveLiftJump(component);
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
		// Holding jump in the first 0.45 seconds lengthens the arc: the release time becomes 1.1
		// times the time held so far.
		if (this.m_bJumping && this.m_jumpTime < 0.45f && this.m_canKeepJump)
		{
			this.m_releaseJumpTime = this.m_jumpTime * 1.1f;
			return true;
		}
		bool flag = Gameplay.Instance.IsInGround(this.rectTransform.anchoredPosition, this.rectTransform.rect.width / 2f);
		bool flag2 = false;
		// In the air with the double jump spent, no new jump starts; the return value tells
		// whether the press was used.
		if (this.isSpawnDone && !flag && !this.m_bCanAirJump)
		{
			return !this.m_canKeepJump;
		}
		if (!this.m_bJumping || this.m_bCanAirJump)
		{
			// A jump begun on the ground arms the air jump; one begun in the air disarms it,
			// allowing at most two.
			this.m_bCanAirJump = flag;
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
				flag2 = true;
				this.PlayLongJumpAnim();
			}
			this.m_canKeepJump = true;
			this.rigidbody2D.gravityScale = 0f;
			this.m_releaseJumpTime = 0.01f;
			this.isJumping = true;
			this.m_jumpTime = 0f;
			this.m_beginJumpY = this.m_mapPos.y;
			if (!flag2)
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
		// Frames of 0.01 seconds or less skip the arc update, which also keeps the division by
		// dtTime away from zero.
		if (this.m_bJumping && dtTime > 0.01f)
		{
			this.m_jumpTime += dtTime;
			float num = this.m_jumpTime;
			// The arc lasts d seconds with peak height num2/4 at d/2; e.g. release 0.01 gives d
			// 0.61 and a ground-jump peak of 3 x 0.61 / 4, about 0.46 units.
			float d = 0.6f + this.m_releaseJumpTime;
			float num2 = (float)((!this.m_bCanAirJump) ? 3 : 5) * d;
			float num3 = this.m_beginJumpY + num2 * (0.25f - (num / d - 0.5f) * (num / d - 0.5f));
			Vector2 velocity = this.rigidbody2D.velocity;
			velocity.y = (num3 - this.m_mapPos.y) / dtTime * Gameplay.Instance.GameUnitScaled;
			this.rigidbody2D.velocity = velocity;
		}
		// Position follows the rigidbody velocity converted back to map units, so gravityScale 0
		// during jumps leaves the arc fully scripted.
		Vector2 mapPos = this.mapPos + this.rigidbody2D.velocity * dtTime / Gameplay.Instance.GameUnitScaled;
		this.SetMapPos(mapPos);
	}

	public override void PlayDefaultAnim(bool bForce = false)
	{
		if (this.skeletonAnimation == null || this.hasBeenKilled)
		{
			return;
		}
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
		// A zombie still spawning can't die, so hits during spawn are ignored.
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

	private void OnAnimDone(TrackEntry trackEntry)
	{
		this.PlayDefaultAnim(false);
	}
}
