/*
 * Runs a vehicle, or a helicopter when flagged, that stands idle until the head zombie comes
 * close, then moves left, and ends either in a flip animation or as gold. SetMoveArea must run
 * before the object is stepped. It picks car_ID, which indexes the size table, the collider offset
 * table, carAvatarList and every animation name, and it clears the flags the other methods set.
 * OnGameStep shows the two skeleton layers near the screen, starts and moves the car, and
 * deactivates it once it passes x -8. The hit, cut, tornado and flame methods disable the
 * collider, set m_bHitByPlayer to freeze movement and play a one-shot animation whose completion
 * reaches OnFlipDone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using Gamelogic.Extensions;

public class MovingCar : BaseObject
{
	protected Rigidbody2D m_rigidbody2D;

	private BoxCollider2D m_boxCollider2D;

	/// <summary>
	/// m_carTop and m_carUnder are the two skeleton layers of the chosen avatar, found again on
	/// each SetMoveArea; PlayAnim does nothing while either is null.
	/// </summary>
	private SkeletonAnimation m_carTop;

	private SkeletonAnimation m_carUnder;

	[SerializeField]
	private List<GameObject> carAvatarList;

	protected Vector2 m_mapSize;

	/// <summary>
	/// True from SetMoveArea until the head zombie comes close enough; while true the car does not
	/// move and plays its idle animation.
	/// </summary>
	private bool m_bStandby;

	/// <summary>
	/// Lets SignalHasAnythingOnRoof report to quests at most once per setup.
	/// </summary>
	private bool m_bHasAnythingOnRoof;

	private bool m_bHelicopter;

	private int car_ID;

	/// <summary>
	/// Set by every hit, cut and flip method; once true, OnGameStep stops moving and animating the
	/// car but still hides it past x -8.
	/// </summary>
	private bool m_bHitByPlayer;

	/// <summary>
	/// Looks the component up only while the cache is null, so later reads skip GetComponent;
	/// boxCollider2D works the same way.
	/// </summary>
	public Rigidbody2D rigidbody2D
	{
		get
		{
			if (m_rigidbody2D == null)
			{
				m_rigidbody2D = base.gameObject.GetComponent<Rigidbody2D>();
			}
			return m_rigidbody2D;
		}
	}

	public BoxCollider2D boxCollider2D
	{
		get
		{
			if (m_boxCollider2D == null)
			{
				m_boxCollider2D = base.gameObject.GetComponent<BoxCollider2D>();
			}
			return m_boxCollider2D;
		}
	}

	private void Start()
	{
	}

	public int Car_ID
	{
		get
		{
			return car_ID;
		}
	}

	public bool isHelicopter
	{
		get
		{
			return m_bHelicopter;
		}
	}

	/// <summary>
	/// Resets every per-run flag, so the object can be set up again after it has been deactivated.
	/// </summary>
	public void SetMoveArea(Vector2 mapPos, Vector2 mapSize, bool bHelicopter = false)
	{
		m_bHelicopter = bHelicopter;
		m_mapSize = mapSize;
		SetMapPos(mapPos);
		boxCollider2D.enabled = true;
		rigidbody2D.velocity = Vector2.zero;
		m_bStandby = true;
		m_bHasAnythingOnRoof = false;
		m_bHitByPlayer = false;
		// Ground vehicles take an ID from GLRandom.Range(0, 3); helicopters always use 8, so their
		// move animation is Move_Car9.
		if (!bHelicopter)
		{
			car_ID = GLRandom.Range(0, 3);
		}
		else
		{
			car_ID = 8;
		}
		ActiveAnimationCulling = false;
		SetSize(GameDefines.VEHICLE_ZONES[car_ID]);
		if (skeletonAnimation)
		{
			skeletonAnimation.enabled = false;
		}
		// carAvatarList needs at least car_ID + 1 entries, and each avatar needs children named
		// carTop and carUnder with a SkeletonAnimation, or the lookups below fail.
		for (int i = 0; i < carAvatarList.Count; i++)
		{
			carAvatarList[i].gameObject.SetActive(false);
		}
		carAvatarList[car_ID].gameObject.SetActive(true);
		m_carTop = carAvatarList[car_ID].transform.Find("carTop").GetComponent<SkeletonAnimation>();
		m_carUnder = carAvatarList[car_ID].transform.Find("carUnder").GetComponent<SkeletonAnimation>();
		// Both layers start disabled and hidden; OnGameStep shows them once the car reaches x 8,
		// so the animation set below becomes visible only then.
		if (m_carTop)
		{
			m_carTop.enabled = false;
			m_carUnder.enabled = false;
			m_carTop.gameObject.SetActive(false);
			m_carUnder.gameObject.SetActive(false);
		}
		PlayAnim("Move_Car" + (car_ID + 1), true, null);
	}

	/// <summary>
	/// Zone sizes are in map units and 120 turns them into rect pixels, the same factor OnGameStep
	/// uses; a zone of (2, 1) gives a rect and collider of 240 by 120.
	/// </summary>
	private void SetSize(Vector2 size)
	{
		rectTransform.sizeDelta = size * 120f;
		boxCollider2D.size = rectTransform.sizeDelta;
		boxCollider2D.offset = GameDefines.VEHICLE_BOX_COLLIDER_OFFSET[car_ID];
	}

	public void SignalHasAnythingOnRoof()
	{
		if (m_bHasAnythingOnRoof)
		{
			return;
		}
		m_bHasAnythingOnRoof = true;
		QuestMgr.Instance.SignalAction("land_on_moving_car");
	}

	public override void OnGameStep(float dtTime)
	{
		base.OnGameStep(dtTime);
		// Runs once per setup, when the car first reaches x 8 or less; the enabled check stops it
		// repeating.
		if (m_carTop != null && !m_carTop.enabled && m_mapPos.x <= 8f)
		{
			m_carTop.enabled = true;
			m_carUnder.enabled = true;
			m_carTop.gameObject.SetActive(true);
			m_carUnder.gameObject.SetActive(true);
		}
		// Tested before the hit check, so a car that has already been hit is still deactivated off
		// screen.
		if (m_mapPos.x < -8f)
		{
			base.gameObject.SetActive(false);
		}
		if (m_bHitByPlayer)
		{
			return;
		}
		if (m_bStandby)
		{
			BasePlayerObject headZombie = Gameplay.Instance.GetHeadZombie();
			if (headZombie != null)
			{
				// The car starts once its x, less m_mapSize.x, is more than half a unit behind the
				// head zombie; a car at 12 with m_mapSize.x 10 and the zombie at 3 gives -1, which
				// starts it.
				float gap = m_mapPos.x - m_mapSize.x - headZombie.mapPos.x;
				if (gap < -0.5f)
				{
					// The velocity is set in scaled units here, while the else branch below moves
					// the car by hand at 0.6 of the run speed from its map position, so the body's
					// own physics step is not added to it.
					rigidbody2D.velocity = new Vector2(-0.6f * Gameplay.Instance.GetCurrenMoveXSpeed() * Gameplay.Instance.GameUnitScaled, 0f);
					m_bStandby = false;
					Gameplay.Instance.ShowWarningMovingCar();
				}
			}
			// Also runs on the step that starts the car; the next step switches to the move
			// animation.
			PlayAnim("Idle_Car" + (car_ID + 1), true, null);
		}
		else
		{
			// Converts to pixels, steps left and converts back; a run speed of 5 and a 0.02 s step
			// move 7.2 pixels, which is 0.06 map units.
			Vector2 anchoredPosition = m_mapPos * 120f;
			anchoredPosition.x -= 0.6f * Gameplay.Instance.GetCurrenMoveXSpeed() * 120f * dtTime;
			SetMapPos(anchoredPosition / 120f);
			PlayAnim("Move_Car" + (car_ID + 1), true, null);
		}
	}

	/// <summary>
	/// Both layers are cleared, reset to setup pose and given the same animation on track 0, so
	/// they stay in step. A request is skipped while the top layer's current animation name
	/// contains animName and has not completed, so the per-step calls from OnGameStep do not
	/// restart it.
	/// </summary>
	public override void PlayAnim(string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null)
	{
		if (m_carTop == null || m_carUnder == null)
		{
			return;
		}
		if (m_carTop.AnimationState != null && m_carTop.AnimationState.GetCurrent(0) != null && m_carTop.AnimationName.Contains(animName) && !m_carTop.AnimationState.GetCurrent(0).IsComplete)
		{
			return;
		}
		m_carTop.AnimationState.ClearTracks();
		m_carUnder.AnimationState.ClearTracks();
		m_carTop.Skeleton.SetToSetupPose();
		m_carUnder.Skeleton.SetToSetupPose();
		m_carTop.AnimationState.SetAnimation(0, animName, bLoop);
		TrackEntry trackEntry = m_carUnder.AnimationState.SetAnimation(0, animName, bLoop);
		if (onCompleteCallBack != null)
		{
			// The callback goes only on the under layer's entry, so it fires once per completion
			// rather than once per layer.
			trackEntry.Complete += onCompleteCallBack;
		}
	}

	/// <summary>
	/// Disabling the collider keeps the car from being hit again while the flip plays.
	/// </summary>
	public void HitByPlayer()
	{
		Gameplay.Instance.DoShake(0.5f);
		boxCollider2D.enabled = false;
		PlayAnim("Latxe_Car" + (car_ID + 1), false, OnFlipDone);
		m_bHitByPlayer = true;
	}

	public void CutToPiecesByNinja()
	{
		boxCollider2D.enabled = false;
		PlayAnim("Latxe_Ninja_" + (car_ID + 1), false, OnFlipDone);
		m_bHitByPlayer = true;
		// Sound and statistic follow ID bands: 0-2 vehicle, 3-4 car, 5-6 bus, 7-8 tank. Helicopter
		// ID 8 counts as tank, and an ID of 9 or more plays and records nothing.
		if (car_ID < 3)
		{
			SFXManager.instance.PlaySound(TypeSound.Slash_Car_2);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Ninja);
		}
		else if (car_ID < 5)
		{
			SFXManager.instance.PlaySound(TypeSound.Slash_Car_4);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Ninja);
		}
		else if (car_ID < 7)
		{
			SFXManager.instance.PlaySound(TypeSound.Slash_Bus_8);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Ninja);
		}
		else if (car_ID < 9)
		{
			SFXManager.instance.PlaySound(TypeSound.Slash_Tank_16);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Ninja);
		}
	}

	/// <summary>
	/// Deactivates at once and never reaches OnFlipDone, so numberOfMovingCarDestroy is not
	/// incremented; IDs below 3 take the smaller gold range.
	/// </summary>
	public void TurnIntoGold()
	{
		base.gameObject.SetActive(false);
		AnimationFxManager.Instance.CreateNewAnimationFx("goldenObject", base.transform.position);
		int goldAmount = 0;
		if (car_ID < 3)
		{
			goldAmount = GLRandom.Range(8, 11);
		}
		else
		{
			goldAmount = GLRandom.Range(12, 15);
		}
		if (car_ID < 3)
		{
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.GoldZ);
		}
		else if (car_ID < 5)
		{
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.GoldZ);
		}
		else if (car_ID < 7)
		{
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.GoldZ);
		}
		else if (car_ID < 9)
		{
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.GoldZ);
		}
		// The gold group is placed one map unit to the right of the car.
		Vector2 pos = mapPos;
		pos.x += 1f;
		Gameplay.Instance.CreateGoldGroup(3, pos, goldAmount);
	}

	/// <summary>
	/// Uses the same ID bands as CutToPiecesByNinja, with flame sounds and the Tsunami bonus type.
	/// </summary>
	public void FlipByTornado(RectTransform tornado)
	{
		boxCollider2D.enabled = false;
		m_bHitByPlayer = true;
		PlayAnim("Latxe_Tornado_Car_" + (car_ID + 1), false, OnFlipDone);
		if (car_ID < 3)
		{
			SFXManager.instance.PlaySound(TypeSound.Flame_Car_2);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Tsunami);
		}
		else if (car_ID < 5)
		{
			SFXManager.instance.PlaySound(TypeSound.Flame_Car_4);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Tsunami);
		}
		else if (car_ID < 7)
		{
			SFXManager.instance.PlaySound(TypeSound.Flame_Bus_8);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Tsunami);
		}
		else if (car_ID < 9)
		{
			SFXManager.instance.PlaySound(TypeSound.Flame_Tank_16);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Tsunami);
		}
	}

	/// <summary>
	/// Two stages: the Latxe_Giantz animation completes into BurnAndFlip, which plays the regular
	/// flip and only then reaches OnFlipDone.
	/// </summary>
	public void FlipByGiantZFlame()
	{
		boxCollider2D.enabled = false;
		m_bHitByPlayer = true;
		PlayAnim("Latxe_Giantz_Car" + (car_ID + 1), false, BurnAndFlip);
		if (car_ID < 3)
		{
			SFXManager.instance.PlaySound(TypeSound.Flame_Car_2);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.GiantZ);
		}
		else if (car_ID < 5)
		{
			SFXManager.instance.PlaySound(TypeSound.Flame_Car_4);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.GiantZ);
		}
		else if (car_ID < 7)
		{
			SFXManager.instance.PlaySound(TypeSound.Flame_Bus_8);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.GiantZ);
		}
		else if (car_ID < 9)
		{
			SFXManager.instance.PlaySound(TypeSound.Flame_Tank_16);
			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.GiantZ);
		}
	}

	private void BurnAndFlip(TrackEntry track)
	{
		// The name differs from the finished Giantz animation, so PlayAnim's repeat check does not
		// skip it.
		PlayAnim("Latxe_Car" + (car_ID + 1), false, OnFlipDone);
	}

	/// <summary>
	/// Reached by the end of hit, cut, tornado and flame flips alike.
	/// </summary>
	private void OnFlipDone(TrackEntry trackEntry)
	{
		base.gameObject.SetActive(false);
		LocalStatisticsTracker.Instance.trackingData.ingameData.numberOfMovingCarDestroy++;
	}
}
