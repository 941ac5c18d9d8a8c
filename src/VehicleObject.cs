/*
 * Drives one roadside vehicle (dust bin, car, bus or tank) that zombies flip and that special
 * attacks destroy. Setup picks the type from the car id, resets the hit counter and seats fresh
 * passengers. Each distinct hit index raises the shown count, and OnHit starts the flip once the
 * type's maximum is reached. Every destroy path disables the collider, hides the counter and kills
 * the passengers. Most of them play a one-shot animation whose completion calls OnFlipDone to
 * deactivate the object. OnGameStep reveals the skeletons near the play area and removes the
 * vehicle once it has passed far to the left.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Gamelogic;
using Gamelogic.Extensions;
using Simple_Utility_Template;
using Kampai.Utils;
using Spine.Unity;
using Spine;
using SerializableCollection;

public class VehicleObject : BaseObject
{
    /// <summary>
    /// Shared by every vehicle; each Setup takes the current value and increments it, so spawn ids
    /// rise across all vehicles.
    /// </summary>
    static public int s_lastSpawnId = 0;
    Collider2D m_boxCollider2D;
    public Collider2D boxCollider2D
    {
        get
        {
            // Re-queries while the cached reference is still null.
            if(m_boxCollider2D == null)
            {
                m_boxCollider2D = gameObject.GetComponent<Collider2D> ();
            }
            return m_boxCollider2D;
        }
    }
	int m_spawnId;
	public int spawnId
	{
		get
		{
			return m_spawnId;
		}
	}

    [SerializeField]
    TextMeshProUGUI m_valueText;
    [SerializeField]
    SkeletonAnimation m_carTop;
    [SerializeField]
    SkeletonAnimation m_carUnder;



    int m_maxValue;
    int m_value;
    public int maxValue
    {
        get { return m_maxValue; }
    }

    VehicleType m_vehicleType;
    public VehicleType vehicleType
    {
        get
        {
            return m_vehicleType;
        }
    }
    /// <summary>
    /// Distinct hit indices since Setup; its count is the value shown on the counter.
    /// </summary>
    List<int> m_hitList = new List<int>();

	/// <summary>
	/// Raw id from Setup. Animation names use it plus one, so id 2 plays "Idle_Car3", and it also
	/// indexes the seat map.
	/// </summary>
	int car_ID;

	bool m_bHasAnythingOnRoof = false;
	bool m_bIsFlipping;
	public bool IsFlipping {
		get {
			return m_bIsFlipping;
		}
		set {
			m_bIsFlipping = value;
		}
	}

	List<HumanObject> m_humanList = new List<HumanObject> ();

    public void Setup(int carId)
    {
        ActiveAnimationCulling = false;

        m_spawnId = s_lastSpawnId++;

        // Id 0 or 1 (or any negative id) gives DUST_BIN, 2 or 3 gives CAR, 4 gives BUS, and
        // anything above 4 gives TANK.
        if (carId < 2)
        {
            m_vehicleType = VehicleType.DUST_BIN;
        }
        else if (carId < 4) 
        {
            m_vehicleType = VehicleType.CAR;
        }
        else if (carId == 4)
        {
            m_vehicleType = VehicleType.BUS;
        }
        else
        {
            m_vehicleType = VehicleType.TANK;
        }

        m_value = 0;
        m_maxValue = GameDefines.VEHICLE_MAXS[(int)m_vehicleType];
        m_valueText.text = string.Format("{0}/{1}", m_value, m_maxValue);
        m_valueText.transform.parent.gameObject.SetActive(true);
		m_hitList.Clear ();
		m_bHasAnythingOnRoof = false;
		IsFlipping = false;

		car_ID = carId;

        boxCollider2D.enabled = true;

        PlayAnim("Idle_Car" + (car_ID + 1), true);

        List<Vector2> sits = GameDefines.VEHICLE_PEOPLE_SIT_MAP [car_ID];
		int sitSize = sits.Count;


		// Passengers from an earlier Setup that are still children of this vehicle are moved to
		// its grandparent and deactivated. Ones already reparented elsewhere are left alone.
		foreach (HumanObject hobject in m_humanList)
		{
			if (hobject.transform.parent == transform)
			{
				hobject.transform.parent = transform.parent.parent;
				hobject.gameObject.SetActive (false);
			}
		}

		m_humanList.Clear ();

        for (int i = 0; i < sitSize; i++)
        {
			HumanObject human = Gameplay.Instance.SpawnGameObject<HumanObject> ();
			// Passing false keeps the human's local values, so the seat offset below is relative
			// to the vehicle.
			human.transform.SetParent (transform, false);
            human.transform.localPosition = sits[i];
            human.Setup(-1, sits[i], true);
			m_humanList.Add (human);
        }

		// The idle animation above was set while the skeletons were still enabled. They stay
		// hidden until OnGameStep sees map x at or below 8, which then replays the idle animation.
		if (m_carTop)
		{
			m_carTop.enabled = false;
			m_carUnder.enabled = false;
			m_carTop.gameObject.SetActive (false);
			m_carUnder.gameObject.SetActive (false);
		}
    }

	public void SignalHasAnythingOnRoof()
	{
		// Only the first call after Setup signals a quest action, and only a CAR or BUS signals
		// one.
		if (m_bHasAnythingOnRoof == true) 
		{
			return ;
		}

		m_bHasAnythingOnRoof = true;

		if (m_vehicleType == VehicleType.CAR) 
		{
			QuestMgr.Instance.SignalAction ("land_on_car");
		}

		if (m_vehicleType == VehicleType.BUS) 
		{
			QuestMgr.Instance.SignalAction ("land_on_bus");
		}
	}

	/// <summary>
	/// Returns true once the distinct-hit count has reached the maximum. For example, with a
	/// maximum of 4, indices 1, 1, 2 give 2, the counter shows "2/4" and it returns false. Calls
	/// after the flip skip the flip branch because IsFlipping is set, but they still return true.
	/// </summary>
	public bool OnHit(int idx, ZombieObject hitByObject = null)
    {
        if (!m_hitList.Contains(idx))
        {
            m_hitList.Add(idx);
        }
        m_value = m_hitList.Count;
		if (m_value >= m_maxValue && IsFlipping == false) 
		{
			m_value = m_maxValue;
            
			if(hitByObject!=null){
				// A dragon hit takes the ghost flip path, which records the statistic and plays the
				// sound itself, so it returns here rather than count them a second time below.
				bool isDragon = typeof(DragonObject).IsInstanceOfType(hitByObject);
				// The check also matches subclasses of DragonObject.
				if (isDragon)
				{
					FlipByGhost(hitByObject.rectTransform);
					return true;
				}
				else
				{
					PlayFlipCarAnim(hitByObject.rectTransform);
				}
			}else{
				PlayFlipCarAnim(null);
			}
			// Set after the flip animation starts; PlayFlipCarAnim does not set it itself.
			IsFlipping = true;

			boxCollider2D.enabled = false;

            // The statistic and sound follow car_ID, which maps to the same types as in Setup.
            // Only dust bins and cars record a Gameplay statistic.
            if(car_ID < 2)
            {
                Gameplay.Instance.StatisticDustbins();
                SFXManager.instance.PlaySound(TypeSound.Flip_Car_2);
            }
            else if (car_ID < 4)
            {
                Gameplay.Instance.StatisticCar();
                SFXManager.instance.PlaySound(TypeSound.Flip_Car_4);

            }
            else if (car_ID == 4)
            {
                SFXManager.instance.PlaySound(TypeSound.Flip_Bus_8);
            }
            else
            {
                SFXManager.instance.PlaySound(TypeSound.Flip_Tank_16);
            }
		}

        if (m_value > m_maxValue)
        {
            m_value = m_maxValue;
        }

        m_valueText.text = string.Format("{0}/{1}", m_value, m_maxValue);
        // The count is clamped above, so this is true for every hit at or past the maximum.
        return m_value == m_maxValue;
    }

    /// <summary>
    /// Tornado destruction records its statistic under BonusType.Tsunami and does not touch the
    /// Gameplay statistics.
    /// </summary>
    public void FlipByTornado(RectTransform tornado)
    {
		m_valueText.transform.parent.gameObject.SetActive (false);
		IsFlipping = true;
        boxCollider2D.enabled = false;

        PlayAnim("Latxe_Tornado_Car_" + (car_ID + 1), false, OnFlipDone);

		foreach (HumanObject hobject in m_humanList)
		{
			hobject.KillByFlipCarAndTornado (tornado);
		}

        if(m_vehicleType == VehicleType.DUST_BIN)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Tsunami);
        }
        else if (m_vehicleType == VehicleType.CAR)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Tsunami);
        }
        else if (m_vehicleType == VehicleType.BUS)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Tsunami);
        }
        else if (m_vehicleType == VehicleType.TANK)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Bus_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Tsunami);
        }
    }
		
	/// <summary>
	/// Plays a looping burn animation with no completion callback. It leaves IsFlipping and the
	/// collider as they are, so the vehicle stays active until another path ends it.
	/// </summary>
	public void BurnOnFlame()
	{
	    m_valueText.transform.parent.gameObject.SetActive (false);
        PlayAnim("Latxe_Giantz_Car" + (car_ID + 1), true);
	}

	/// <summary>
	/// Reuses the normal flip animation and records the statistic under BonusType.GiantZ.
	/// </summary>
	public void FlipByGiantZFlame()
	{
		IsFlipping = true;
		boxCollider2D.enabled = false;
		m_valueText.transform.parent.gameObject.SetActive (false);

        PlayAnim("Latxe_Car" + (car_ID + 1), false, OnFlipDone);

		foreach (HumanObject hobject in m_humanList)
		{
			hobject.KillByGiantzFlame ();
		}

        if (m_vehicleType == VehicleType.DUST_BIN)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.GiantZ);
        }
        else if (m_vehicleType == VehicleType.CAR)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.GiantZ);
        }
        else if (m_vehicleType == VehicleType.BUS)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.GiantZ);
        }
        else if (m_vehicleType == VehicleType.TANK)
        {
            SFXManager.instance.PlaySound(TypeSound.Flame_Tank_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.GiantZ);
        }
	}

	/// <summary>
	/// Plays the sound and records the statistic only. Animation, collider, counter and passengers
	/// are not changed here.
	/// </summary>
	public void FlipByQuarterback()
	{
        if (m_vehicleType == VehicleType.DUST_BIN)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Quarterback);
        }
        else if (m_vehicleType == VehicleType.CAR)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Quarterback);
        }
        else if (m_vehicleType == VehicleType.BUS)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Quarterback);
        }
        else if (m_vehicleType == VehicleType.TANK)
        {
            SFXManager.instance.PlaySound(TypeSound.Exp_Bus_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Quarterback);
        }
    }

    /// <summary>
    /// Also writes an error-level log line every time it runs.
    /// </summary>
    public void CutToPiecesByNinja(RectTransform ninja)
    {
        IsFlipping = true;
        boxCollider2D.enabled = false;
        m_valueText.transform.parent.gameObject.SetActive(false);

        PlayAnim("Latxe_Ninja_" + (car_ID + 1), false, OnFlipDone);

        foreach (HumanObject hobject in m_humanList)
        {
            hobject.KillByFlipCar(ninja);
        }

        if (m_vehicleType == VehicleType.DUST_BIN)
        {
            SFXManager.instance.PlaySound(TypeSound.Slash_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Ninja);
        }
        else if (m_vehicleType == VehicleType.CAR)
        {
            SFXManager.instance.PlaySound(TypeSound.Slash_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Ninja);
        }
        else if (m_vehicleType == VehicleType.BUS)
        {
            SFXManager.instance.PlaySound(TypeSound.Slash_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Ninja);
        }
        else if (m_vehicleType == VehicleType.TANK)
        {
            SFXManager.instance.PlaySound(TypeSound.Slash_Tank_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Ninja);
        }
        Debug.LogError("Ninja: Cut to piece");
    }

	/// <summary>
	/// Reached from OnHit when a dragon fills the counter. It records the Gameplay statistic by
	/// vehicle type as well as the BonusType.Dragon statistic.
	/// </summary>
	public void FlipByGhost(RectTransform ghost)
	{
		IsFlipping = true;
		boxCollider2D.enabled = false;
		m_valueText.transform.parent.gameObject.SetActive (false);

        PlayAnim("Latxe_Car" + (car_ID + 1), false, OnFlipDone);

		foreach (HumanObject hobject in m_humanList)
		{
			hobject.KillByGhostAndFlipCar (ghost);
		}

        if (m_vehicleType == VehicleType.DUST_BIN)
        {
            Gameplay.Instance.StatisticDustbins();
            SFXManager.instance.PlaySound(TypeSound.Flip_Car_2);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Dragon);
        }
        else if (m_vehicleType == VehicleType.CAR)
        {
            Gameplay.Instance.StatisticCar();
            SFXManager.instance.PlaySound(TypeSound.Flip_Car_4);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Dragon);
        }
        else if (m_vehicleType == VehicleType.BUS)
        {
            SFXManager.instance.PlaySound(TypeSound.Flip_Bus_8);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Dragon);
        }
        else if (m_vehicleType == VehicleType.TANK)
        {
            SFXManager.instance.PlaySound(TypeSound.Flip_Tank_16);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Dragon);
        }
    }
		
	/// <summary>
	/// One sound for every vehicle type and no statistics are recorded.
	/// </summary>
	public void FlipByGhostBlow(RectTransform ghost)
	{
		IsFlipping = true;
		boxCollider2D.enabled = false;
		m_valueText.transform.parent.gameObject.SetActive (false);

        PlayAnim("Latxe_Ghost_" + (car_ID + 1), false, OnFlipDone);

		foreach (HumanObject hobject in m_humanList)
		{
			hobject.KillByGhostAndFlipCar (ghost);
		}
        SFXManager.instance.PlaySound(TypeSound.Freeze_Vehile);
    }

	void Start ()
    {

	}

    public override void OnGameStep(float dtTime)
    {
        base.OnGameStep(dtTime);
        // Reveal happens once: after it the top skeleton is enabled, so the condition fails on
        // later steps.
        if (m_carTop!=null && m_carTop.enabled == false && m_mapPos.x <= 8) {
            m_carTop.enabled = true;
            m_carUnder.enabled = true;
            m_carTop.gameObject.SetActive(true);
            m_carUnder.gameObject.SetActive(true);
            PlayAnim("Idle_Car" + (car_ID + 1), true);
            foreach (HumanObject hobject in m_humanList)
            {
                hobject.ActiveAnimation();
            }
        }
		// A vehicle that reaches map x below -8 without being destroyed is reported as skipped
		// under its spawn id.
		if (m_mapPos.x < -8)
		{
			gameObject.SetActive (false);
			Gameplay.Instance.StatisticSkipCar (m_spawnId);
		}
    }

    public override void PlayAnim(string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null)
	{
		// With either skeleton missing nothing plays and no completion callback is attached.
		if (m_carTop == null || m_carUnder==null) {
			return;
		}
        // Clearing the tracks and resetting to the setup pose stops bone state from the previous
        // animation carrying into the new one.
        m_carTop.AnimationState.ClearTracks();
        m_carUnder.AnimationState.ClearTracks();
        m_carTop.Skeleton.SetToSetupPose();
        m_carUnder.Skeleton.SetToSetupPose();
        m_carTop.AnimationState.SetAnimation(0, animName, bLoop);
		var trackE = m_carUnder.AnimationState.SetAnimation(0, animName, bLoop);
        // The callback is hooked only to the underside track, so it fires once per completion and
        // not once per skeleton.
        if(onCompleteCallBack!=null){
			trackE.Complete += onCompleteCallBack;
		}
	}

    /// <summary>
    /// attacker may be null when OnHit had no hitting object; the passengers receive it as passed.
    /// </summary>
    public void PlayFlipCarAnim(RectTransform attacker)
    {
        Gameplay.Instance.DoShake(0.5f);
        m_valueText.transform.parent.gameObject.SetActive(false);
        boxCollider2D.enabled = false;
        PlayAnim("Latxe_Car" + (car_ID + 1), false, OnFlipDone);
        
        foreach (HumanObject hobject in m_humanList)
        {
            hobject.KillByFlipCar(attacker);
        }
    }

    /// <summary>
    /// Deactivates at once instead of waiting for an animation, then pays gold by type. A tank
    /// leaves goldResult at 0. Dust bins, cars and buses also record the car flip statistic on top
    /// of the vehicle one recorded for every type.
    /// </summary>
    public void TurnIntoGold()
    {
		IsFlipping = true;
        gameObject.SetActive(false);
		AnimationFxManager.Instance.CreateNewAnimationFx("goldenObject", transform.position);
		LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.GoldZ);

        int goldResult = 0;
        switch(m_vehicleType)
        {
            case VehicleType.DUST_BIN:
                goldResult = GLRandom.Range(8,11);
				LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.GoldZ);
                break;
            case VehicleType.CAR:
                goldResult = GLRandom.Range(2, 5);
				LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.GoldZ);
                break;
            case VehicleType.BUS:
                goldResult = 1;
				LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.GoldZ);
                break;
            case VehicleType.TANK:
				LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.GoldZ);
                break;
            case VehicleType.AIR_PLANE:
                goldResult = GLRandom.Range(12, 15);
                break;
        }
        Vector2 startPos = mapPos;
        // The gold group starts one map unit to the right of the vehicle.
        startPos.x += 1;
        Gameplay.Instance.CreateGoldGroup(3, startPos, goldResult);

	}

	/// <summary>
	/// Completion handler for the one-shot destroy animations; hides the vehicle when its animation
	/// ends.
	/// </summary>
	void OnFlipDone (TrackEntry trackEntry)
	{
		gameObject.SetActive (false);
	}
}
