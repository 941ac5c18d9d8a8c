/*
 * Drives a balloon-type zombie. It does not follow a ballistic jump: it bobs on a time-based
 * curve. DoJump restarts the clock, and OnGameStep turns the curve into a vertical velocity each
 * step, keeping the height between 0 and 2.5 map units. Comparing each step's height with prevYPos
 * tells whether the balloon is rising or falling, which switches flyStatus and plays a sound at
 * each turn. OnCollisionEnter2D handles contacts by tag and reports kills, flips and coin
 * conversions to the quest and statistics trackers. SolveInGround and the below-raycast fold the
 * clock back, so a balloon that meets the ground climbs again.
 */
using UnityEngine;

public class BalloonObject : ZombieObject {
    /// <summary>
    /// Direction of the last turn that played a sound. NONE is set on Setup and whenever the height
    /// reaches the 2.5 ceiling, so the next descent plays the tap sound again.
    /// </summary>
    enum FlyStatus {
        NONE,
        UP,
        DOWN
    }
    FlyStatus flyStatus;


    bool m_bInAir;
    public GameObject lvl2Radar;
    /// <summary>
    /// Height of the previous step in map units. float.MaxValue makes the first step after Setup
    /// count as falling.
    /// </summary>
    float prevYPos = float.MaxValue;
    void Start() {
        Type = BonusType.Balloons;
    }
    public override void Setup(int alignIdx, int unitId) {
        // Picks the suffix used for the "Up_" and "Down_" clip names. A draw of 6 is replaced by a
        // second draw from a narrower range.
        m_zoombieID = Gamelogic.Extensions.GLRandom.Range(0, 12);
        m_zoombieID++;
        if (m_zoombieID == 6)
            m_zoombieID = Gamelogic.Extensions.GLRandom.Range(0, 5) + 1;
        base.Setup(alignIdx, unitId);
        name = "Balloon_" + m_unitId;
        // Gravity stays off because OnGameStep sets the vertical velocity directly from the curve.
        rigidbody2D.gravityScale = 0;
        m_bInAir = false;
        PlayAnim("Up_" + m_zoombieID, false, OnAnimDone);
        // The radar child is shown only when the balloon bonus level is 2 or more.
        lvl2Radar.SetActive(Gameplay.Instance.GetBonusLevel(BonusType.Balloons) >= 2);
        // SetMapPos stores anchored position as map position times 120, so dividing by 120
        // recovers the starting height in map units.
        m_beginJumpY = this.rectTransform.anchoredPosition.y / 120f;
        prevYPos = float.MaxValue;

        flyStatus = FlyStatus.NONE;
    }
    /// <summary>
    /// Restarts the bob from the current height. Zeroing m_jumpTime puts the curve back at its
    /// start, and prevYPos is set to the current height so direction is judged from here. Always
    /// reports success.
    /// </summary>
    public override bool DoJump() {
        m_beginJumpY = this.rectTransform.anchoredPosition.y / 120f;
        PlayAnim("Down_" + m_zoombieID, false, OnAnimDone);
        m_jumpTime = 0;

        prevYPos = rectTransform.anchoredPosition.y / 120f;

        return true;
    }
    public override void OnCollisionEnter2D(Collision2D coll) {
        // Contacts with disabled colliders are ignored.
        if (!coll.collider.enabled)
            return;
        bool fromLeft = false;
        bool fromTop = false;
        // Side tests run only when the other object is a BaseObject; otherwise both flags stay
        // false.
        BaseObject baseObject = coll.gameObject.GetComponent<BaseObject>();
        if (baseObject != null) {
            fromLeft = IsInLeftSide(baseObject);
            fromTop = IsInTopSide(baseObject);
        }

        if (coll.gameObject.tag == "Ground") {
            // While jumping, touching ground from the left stops all motion, and landing from
            // above signals the quest tracker.
            if (m_bJumping) {
                if (fromLeft)
                    rigidbody2D.velocity = Vector2.zero;
                if (fromTop)
                    QuestMgr.Instance.SignalAction("balloon_ground");
            }
        }
        else if (coll.gameObject.tag == "Human") {
            Debug.Log(gameObject.name);
            HumanObject humanObject = coll.gameObject.GetComponent<HumanObject>();
            // The kill is done without a null check, so anything tagged "Human" is expected to
            // carry a HumanObject.
            humanObject.Kill();

            QuestMgr.Instance.SignalAction("eat_civilian",
                                            "human", "balloon", Gameplay.Instance.zoneIdx);
        }
        else if (coll.gameObject.tag == "Car") {
            // Only contacts that report at least one contact point count. Landing on the roof and
            // hitting from the left are handled independently, so one contact can do both.
            if (coll.contacts.Length > 0) {
                VehicleObject vehicleObject = coll.gameObject.GetComponent<VehicleObject>();
                if (fromTop) {
                    vehicleObject.SignalHasAnythingOnRoof();
                }

                if (fromLeft) {
                    // Flip rewards are given only when the vehicle reports that the hit counted.
                    if (vehicleObject.OnHit(m_unitId)) {
                        QuestMgr.Instance.SignalAction("flip_vehicle",
                                                        (int)vehicleObject.vehicleType, "balloon", Gameplay.Instance.zoneIdx);

                        if (vehicleObject.vehicleType == VehicleType.VAN)
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Balloons);
                        else if (vehicleObject.vehicleType == VehicleType.CAR)
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Balloons);
                        else if (vehicleObject.vehicleType == VehicleType.BUS)
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Balloons);
                        else if (vehicleObject.vehicleType == VehicleType.TANK)
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Balloons);
                    }
                }
            }
        }
        else if (coll.gameObject.tag == "Moving") {
            if (coll.contacts.Length > 0) {
                MovingCar movingCar = coll.gameObject.GetComponent<MovingCar>();
                if (fromLeft) {
                    // If the coin roll fails, the balloon dies, but only once its spawn is done.
                    // The crash sound, the car hit and the statistic happen either way.
                    if (Gameplay.Instance.RandomCoinCar() == false) {
                        if (isSpawnDone) {
                            Gameplay.Instance.SignalKillZombie(this, movingCar.isHelicopter ? DeathReason.HelicopterRotor : DeathReason.BlackCar);
                            SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Balloon);
                        }
                        SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
                        movingCar.HitByPlayer();
                        // Car_ID bands map to statistics: 0–2 vehicle, 3–4 car, 5–6 bus, 7–8 tank.
                        // For example, id 4 counts as a car; 9 or above records nothing.
                        if (movingCar.Car_ID < 3)
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE, null, BonusType.Balloons);
                        else if (movingCar.Car_ID < 5)
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR, null, BonusType.Balloons);
                        else if (movingCar.Car_ID < 7)
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS, null, BonusType.Balloons);
                        else if (movingCar.Car_ID < 9)
                            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK, null, BonusType.Balloons);
                    }
                    else {
                        // When the coin roll succeeds, the car turns into a diamond and vanishes
                        // instead of killing the balloon.
                        Gameplay.Instance.GainDiamon(1);
                        coll.gameObject.SetActive(false);
                        AnimationFxManager.Instance.CreateNewAnimationFx("goldenObject", coll.transform.position);
                    }
                }
            }
        }
        else if (coll.gameObject.tag == "Bomb") {
            // Same coin roll as for cars. On failure the bomb explodes and the balloon dies only
            // after its spawn is done. On success the bomb becomes a diamond.
            if (Gameplay.Instance.RandomCoinBomb() == false) {
                coll.gameObject.GetComponent<BombObject>().Explosion();
                if (isSpawnDone) {
                    SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Balloon);
                    Gameplay.Instance.SignalKillZombie(this, DeathReason.Bomb);
                    LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Balloons);
                }
            }
            else {
                coll.gameObject.SetActive(false);
                AnimationFxManager.Instance.CreateNewAnimationFx("goldenObject", coll.transform.position);

                Gameplay.Instance.GainDiamon(1);
                QuestMgr.Instance.SignalAction("bomb_coin");
            }
        }
    }

    public override void SolveInGround() {
        base.SolveInGround();

        // Mirrors the clock about 0.5 while it is still on the falling half. For example, 0.3
        // becomes 0.7, which gives the same height on the rising half, so the balloon turns upward
        // instead of pressing into the ground.
        float jumpTime = 0.5f;
        if (m_jumpTime < jumpTime)
            m_jumpTime = 2 * jumpTime - m_jumpTime;
        prevYPos = rectTransform.anchoredPosition.y / 120f;
    }

    bool IsBlockedBelow() {
        // Casts a short ray, a tenth of a game unit, straight down against the Ground and Obstacle
        // layers.
        RaycastHit2D hit2d = Physics2D.Raycast(transform.position, Vector3.down, Gameplay.Instance.GameUnitScaled * 0.1f, LayerMask.GetMask("Ground", "Obstacle"));
        if (hit2d.collider != null)
            return true;
        return false;
    }

    public override void OnGameStep(float dtTime) {
        m_jumpTime += dtTime;

        float c_time = m_jumpTime;
        float range = 0.5f;
        float A = 2 * range;
        // With range 0.5 and A = 1, y = begin − (1 − (2t − 1)²). At t = 0 y equals begin; at t =
        // 0.5 y is begin − 1; at t = 1 y is back at begin. After that it keeps rising, for example
        // begin + 3 at t = 1.5, until the 2.5 clamp.
        float y_value = m_beginJumpY - A * (1 - (((c_time / range) - 1) * (c_time / range - 1)));
        // Falling since the last step. Only the switch into DOWN plays the tap, so one descent
        // gives one sound.
        if (prevYPos > y_value) {
            if (flyStatus == FlyStatus.UP || flyStatus == FlyStatus.NONE) {
                // A sound plays if this balloon is the leader or last, if few enough zombies
                // exist, or if it was individually allowed. This keeps large groups from stacking
                // the same sound.
                if (isLeaderInList || isLaster) {
                    SFXManager.instance.PlaySound(TypeSound.Balloon_Tap);
                }
                else if (Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump) {
                    SFXManager.instance.PlaySound(TypeSound.Balloon_Tap);
                }
                else if (isAllowPlaySound) {
                    SFXManager.instance.PlaySound(TypeSound.Balloon_Tap);
                }
                flyStatus = FlyStatus.DOWN;
            }
        }
        else if (prevYPos < y_value) {
            if (flyStatus == FlyStatus.DOWN) {
                if (isLeaderInList || isLaster) {
                    SFXManager.instance.PlaySound(TypeSound.Balloon_Up);
                }
                else if (Gameplay.Instance.CountZombie() <= SFXManager.instance.maxMultiSoundJump) {
                    SFXManager.instance.PlaySound(TypeSound.Balloon_Up);
                }
                else if (isAllowPlaySound) {
                    SFXManager.instance.PlaySound(TypeSound.Balloon_Up);
                }
                flyStatus = FlyStatus.UP;
            }
        }

        // At the floor the height is clamped to 0, and the clock is mirrored so the curve is
        // already climbing.
        if (y_value < 0) {
            y_value = 0;
            if (m_jumpTime < range)
                m_jumpTime = 2 * range - m_jumpTime;
        }
        else if (y_value > 2.5f)
        {
            y_value = 2.5f;
            // Reaching the ceiling resets flyStatus, so the next fall is treated as a fresh turn.
            flyStatus = FlyStatus.NONE;
        }

        Vector2 vel = rigidbody2D.velocity;
        // Velocity is chosen so that one step lands exactly on the curve. For example, target 1.2,
        // current 1.0 and dt 0.02 give 10 × GameUnitScaled, and moving by vel·dt/GameUnitScaled
        // adds 0.2.
        vel.y = (y_value - m_mapPos.y) / dtTime * Gameplay.Instance.GameUnitScaled;

        // When something is directly below, downward motion is cancelled and the clock is mirrored
        // onto the rising half. prevYPos is left unchanged, so direction is not judged against a
        // height that was not reached.
        if (IsBlockedBelow()) {
            if (vel.y < 0)
                vel.y = 0;
            if (m_jumpTime < range)
                m_jumpTime = 2 * range - m_jumpTime;
        }
        else
            prevYPos = y_value;
        rigidbody2D.velocity = vel;

        // The step is integrated here rather than by physics, and clamped again to the 0–2.5 band.
        Vector2 new_pos = mapPos + rigidbody2D.velocity * dtTime / Gameplay.Instance.GameUnitScaled;
        if (new_pos.y < 0) {
            new_pos.y = 0;
        }
        else if (new_pos.y > 2.5f) {
            new_pos.y = 2.5f;
        }

        SetMapPos(new_pos);
    }

    void OnAnimDone(Spine.TrackEntry trackEntry) {
        // Returns to the default animation once the Up or Down clip completes.
        PlayDefaultAnim();
    }
}
