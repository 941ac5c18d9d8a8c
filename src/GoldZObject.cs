/*
 * Gold zombie. Its collision handler kills humans, turns vehicles, moving cars and bombs it
 * touches into gold, and reports quest and statistics events along the way. Each game step, while
 * a jump is active, it computes a parabolic height and sets the rigidbody's vertical velocity to
 * reach it. It then advances the map position from that velocity, so physics velocity and map
 * position stay in step. One-shot animations hand back to the looping Move animation through
 * OnAnimDone.
 */
using UnityEngine;

/// <summary>
/// Đại diện cho 01 Zombie Vàng. Khi chạm vào xe hoặc bom, vật thể đó biến thành vàng.
/// Xem thêm BaseObject, IGameStepObject
/// </summary>
public class GoldZObject : ZombieObject
{
    /// <summary>
    /// Shown only when the GoldZ bonus level is at least 1, which Setup checks each time it runs.
    /// </summary>
    public GameObject lvl1Radar;


    /// <summary>
    /// Unity's Start() function. Xem thêm: http://docs.unity3d.com/ScriptReference/MonoBehaviour.Start.html
    /// </summary>
    void Start()
    {
        Type = BonusType.GoldZ;
    }

    /// <summary>
    /// Gán các thuộc tính cho 01 Zombie Vàng
    /// </summary>
    public override void Setup(int alignIdx, int unitId)
    {
        base.Setup(alignIdx, unitId);
        name = "GoldZ_" + m_unitId.ToString();
        // Plays once; OnAnimDone then switches to the looping Move animation.
        PlayAnim("Xuathien", false, OnAnimDone);

		lvl1Radar.SetActive(Gameplay.Instance.GetBonusLevel(BonusType.GoldZ) >= 1);
    }

    /// <summary>
    /// MonoBehaviour.OnCollisionEnter2D(UnityEngine.Collision2D) Function. Xem thêm: http://docs.unity3d.com/ScriptReference/Collider2D.OnCollisionEnter2D.html
    /// </summary>
    /// <param name="coll">Thông tin về vị trí va chạm</param>
    override public void OnCollisionEnter2D(Collision2D coll)
    {
        bool bInLeftSide = false;
        bool bInTopSide = false;
        // A disabled collider is ignored entirely, so the jump is not ended either.
        if (!coll.collider.enabled)
        {
            return;
        }
        // Side tests run only when the other object has a BaseObject; otherwise both stay false,
        // and the car branches then do nothing.
        BaseObject pObj = coll.gameObject.GetComponent<BaseObject>();
        if (pObj != null)
        {
            bInLeftSide = IsInLeftSide(pObj);
            bInTopSide = IsInTopSide(pObj);
        }

        if (coll.gameObject.tag == "Ground")
        {
            if (m_bJumping == true && bInLeftSide)
            {
                this.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }
        }
        else if (coll.gameObject.tag == "Human")
        {
            HumanObject pHuman = coll.gameObject.GetComponent<HumanObject>();
            pHuman.Kill(); // Human will be die

            // for quest
            QuestMgr.Instance.SignalAction("eat_civilian", "human", "goldz", Gameplay.Instance.zoneIdx);
        }
        else if (coll.gameObject.tag == "Car")
        {
			// Needs at least one contact point before touching the car.
			if (coll.contacts.Length > 0)
			{
	            VehicleObject pCar = coll.gameObject.GetComponent<VehicleObject>();
	            if (bInTopSide)
	            {
	                pCar.SignalHasAnythingOnRoof();
	            }

	            // A roof hit only signals the car; a hit for which IsInLeftSide is true turns it
	            // into gold.
	            if (bInLeftSide)
	            {
					SFXManager.instance.PlaySound(TypeSound.Gold_Vehile);

	                pCar.TurnIntoGold();

	                QuestMgr.Instance.SignalAction("goldz_tough", "vehicle");

	                if (pCar.vehicleType == VehicleType.TANK)
	                {
	                    QuestMgr.Instance.SignalAction("tank_coin");
	                }
	                else if (pCar.vehicleType == VehicleType.BUS)
	                {
	                    QuestMgr.Instance.SignalAction("bus_coin");
	                }
	            }
			}
        }

        else if (coll.gameObject.tag == "Moving")
        {
            {
				if (coll.contacts.Length > 0)
				{
	                MovingCar pCar = coll.gameObject.GetComponent<MovingCar>();
	                if (bInTopSide)
	                {
	                    pCar.SignalHasAnythingOnRoof();
	                }

	                if (bInLeftSide)
	                {
						SFXManager.instance.PlaySound(TypeSound.Gold_Vehile);

	                    // Unlike the Car branch, this grants one diamond and reports no tank or
	                    // bus quest.
	                    Gameplay.Instance.GainDiamon(1);
	                    QuestMgr.Instance.SignalAction("goldz_tough", "vehicle");

	                    pCar.TurnIntoGold();
	                }
				}
            }
        }
        else if (coll.gameObject.tag == "Bomb")
        {
            // A bomb is gilded on any contact, whatever the side.
            Gameplay.Instance.GainDiamon(1);

            BombObject bomb = coll.gameObject.GetComponent<BombObject>();
            bomb.TurnIntoGold();

			SFXManager.instance.PlaySound(TypeSound.Gold_Vehile);

            QuestMgr.Instance.SignalAction("debomb", "goldz");
            QuestMgr.Instance.SignalAction("goldz_tough", "bomb");
            QuestMgr.Instance.SignalAction("bomb_coin");

			LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.GoldZ);
        }

        // When a bottom-side object is hit within the first 0.1 s of the jump, the jump continues.
        // Otherwise upward speed is capped at 360, then SolveLiftJump runs and the jump ends. Any
        // hit while not jumping, or with no BaseObject, also ends the jump.
        if (isJumping && pObj != null)
        {
            bool isBottomJump = false;
            if (bInTopSide && m_jumpTime < 0.1f)
            {
                isBottomJump = true;
            }

            if (isJumping && !isBottomJump)
            {
                Vector2 velocity = this.GetComponent<Rigidbody2D>().velocity;
                if (velocity.y > 360)
                {
                    velocity.y = 360;
                }
                this.GetComponent<Rigidbody2D>().velocity = velocity;
            }

            if (!isBottomJump)
            {
                SolveLiftJump(pObj);
                EndJump();

            }
        }
        else
        {
            EndJump();
        }
    }

    /// <summary>
    /// BaseObject.OnGameStep(float) Function
    /// </summary>
    /// <param name="dtTime">Time từ khung hình trước tới khung hình này</param>
    override public void OnGameStep(float dtTime)
    {
        // The dtTime floor keeps the division by dtTime further down from producing huge
        // velocities.
        if (m_bJumping && dtTime > 0.01f)
        {
            m_jumpTime += dtTime;

            float time = m_jumpTime;
            float delayFactor = 0.5f + m_releaseJumpTime;
            float MAX = 5 * delayFactor;

            // Offset = MAX*(0.25-(t/d-0.5)^2) is zero at t=0 and t=d and peaks at t=d/2. With
            // m_releaseJumpTime 0: d=0.5, MAX=2.5, so the peak is 0.625 map units at t=0.25.
            float updateY = m_beginJumpY + MAX * (0.25f - (((time / delayFactor) - 0.5f) * ((time / delayFactor) - 0.5f)));

            Vector2 speed = this.GetComponent<Rigidbody2D>().velocity;
            // Gives the velocity that reaches updateY in one step, scaled by GameUnitScaled into
            // physics units; the map-position update below divides it back out.
            speed.y = ((updateY - m_mapPos.y) / dtTime) * Gameplay.Instance.GameUnitScaled;
            this.GetComponent<Rigidbody2D>().velocity = speed;
        }

		// Runs every step, jumping or not, so horizontal velocity also moves the map position.
		Vector2 mapPosUpdate = this.mapPos + this.GetComponent<Rigidbody2D>().velocity * dtTime / Gameplay.Instance.GameUnitScaled;

        SetMapPos(mapPosUpdate);
    }
    override public void PlayDefaultAnim(bool bForce = false)
    {
        if (skeletonAnimation == null){
            return;
        }
            PlayAnim("Move", true);
    }

    override public void PlayShortJumpAnim()
    {
        string shortJumpAnimName = "LowJump";

        // If LowJump is already on track 0 and not complete, it is not restarted and no sound
        // plays.
        if (skeletonAnimation.AnimationState.GetCurrent(0) != null
            && skeletonAnimation.AnimationName.Contains(shortJumpAnimName)
            && (!skeletonAnimation.AnimationState.GetCurrent(0).IsComplete))
        {
            return;
        }

        PlayAnim("LowJump", false, OnAnimDone);


		// The sound always plays for isLeaderInList or isLaster. Otherwise it plays when the
		// zombie count is within maxMultiSoundJump, else only if isAllowPlaySound.
		if (isLeaderInList || isLaster) 
		{
			SFXManager.instance.PlaySound(TypeSound.Gold_Jump);
		} 
		else if (Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump)
		{
			SFXManager.instance.PlaySound(TypeSound.Gold_Jump);
		}
		else if (isAllowPlaySound) 
		{
			SFXManager.instance.PlaySound(TypeSound.Gold_Jump);
		}
    }

    override public void PlayLongJumpAnim()
    {
        string jumpAnimName = "Jumb";

        // Same guard as the short jump, for the Jumb animation.
        if (skeletonAnimation.AnimationState.GetCurrent(0) != null
            && skeletonAnimation.AnimationName.Contains(jumpAnimName)
            && (!skeletonAnimation.AnimationState.GetCurrent(0).IsComplete))
        {
            return;
        }

        PlayAnim("Jumb", false, OnAnimDone);
		// Same sound rule as the short jump.
		if (isLeaderInList || isLaster) 
		{
			SFXManager.instance.PlaySound(TypeSound.Gold_Jump);
		} 
		else if (Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump)
		{
			SFXManager.instance.PlaySound(TypeSound.Gold_Jump);
		}
		else if (isAllowPlaySound) 
		{
			SFXManager.instance.PlaySound(TypeSound.Gold_Jump);
		}
    }

    /// <summary>
    /// Shared completion callback for the appear, short-jump and long-jump animations.
    /// </summary>
    public void OnAnimDone(Spine.TrackEntry trackEntry)
    {
        PlayDefaultAnim();
    }
}
