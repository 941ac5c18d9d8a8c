/*
 * Adds physics and jumping to BaseObject for player-controlled units. The jump is a parabola in
 * time: OnGameStep converts it to vertical velocity each step and integrates the position itself
 * through SetMapPos. EndJump, SolveInGround and SolveStuck react to landing and to obstacles found
 * by FindFrontObject. Side tests compare anchored rectangles to decide how a collision was
 * approached. Flags such as leader, last and sound permission are set from outside and consulted
 * by subclasses.
 */
using UnityEngine;
using TMPro;

public class BasePlayerObject : BaseObject {
    protected Rigidbody2D m_rigidbody2D;
    public Rigidbody2D rigidbody2D {
        get {
            if (m_rigidbody2D == null)
                m_rigidbody2D = gameObject.GetComponent<Rigidbody2D>();
            return m_rigidbody2D;
        }
    }

    protected BonusType m_type;

    protected bool m_bLeader;
    protected bool m_bLaster;
    protected bool isLeaderInList = false;

    public bool isAllowPlaySound;
    protected bool m_canKeepJump;

    protected bool m_bJumping;
    protected float m_maxYJump;
    protected float m_trackBeginJumpTime;

    // new jump
    protected float m_jumpTime;
    /// <summary>
    /// Map-unit height at which the current jump's curve starts.
    /// </summary>
    protected float m_beginJumpY;
    /// <summary>
    /// Extra jump length; it widens and raises the arc in OnGameStep and marks a long press above
    /// 0.4 in EndJump.
    /// </summary>
    protected float m_releaseJumpTime;

    int m_level;

    void Start() {
    }

    public bool isLeader {
        get { return m_bLeader; }
        set { m_bLeader = value; }
    }
    public bool isLaster {
        get { return m_bLaster; }
        set { m_bLaster = value; }
    }
    public bool IsLeaderInList {
        get
        {
            return isLeaderInList;
        }
        set
        {
            isLeaderInList = value;
        }
    }
    public bool IsAllowPlaySound {
        get {
            return isAllowPlaySound;
        }
        set {
            isAllowPlaySound = value;
        }
    }

    public bool isJumping {
        get { return m_bJumping; }
        set {
            m_bJumping = value;
            // Starting a jump records the current height as the initial maximum.
            if (m_bJumping)
                m_maxYJump = mapPos.y;
        }
    }

    public int Level {
        get { return m_level; }
        set { m_level = value; }
    }

    public BonusType Type {
        get { return m_type; }
        set { m_type = value; }
    }

    public virtual void Init() {
        isJumping = false;
        m_canKeepJump = false;
        m_jumpTime = 0;
        m_trackBeginJumpTime = 0;
        m_releaseJumpTime = 0;
        m_bLeader = false;
        // Gravity is scaled with the game unit, so fall speed matches the current scale.
        rigidbody2D.gravityScale = Gameplay.Instance.GameUnitScaled;
    }
    public bool IsInLeftSide(BaseObject target) {
        Vector2 playerPos = this.rectTransform.anchoredPosition;
        RectTransform targetRect = target.rectTransform;
        // Compares this object's anchor x with the target's left edge. For example, a target
        // center of 200 with width 80 has its edge at 160, so a player at 150 counts as left.
        Vector2 targetPos = targetRect.anchoredPosition + targetRect.rect.center;
        if (playerPos.x < targetPos.x - targetRect.sizeDelta.x * 0.5f)
            return true;
        return false;
    }

    public bool IsInTopSide(BaseObject target) {
        Vector2 playerPos = this.rectTransform.anchoredPosition;
        RectTransform targetRect = target.rectTransform;
        Vector2 targetPos = targetRect.anchoredPosition + targetRect.rect.center;

        float paddingY = 12;
        // The 12-unit padding lets slightly overlapping contacts count as from above. For example,
        // a target center of 100 with height 60 has its top at 130, so the threshold is 118.
        if (playerPos.y > targetPos.y + targetRect.sizeDelta.y * 0.5f - paddingY)
            return true;
        return false;
    }

    public virtual void EndJump() {
        if (isJumping) {
            isJumping = false;
            // Gravity is restored because jumping relies on directly set velocity.
            rigidbody2D.gravityScale = Gameplay.Instance.GameUnitScaled;
            PlayDefaultAnim();

            // Only the leader reports the jump, with its duration since m_trackBeginJumpTime and
            // whether it was a long press.
            if (isLeader) {
                bool longPress = m_releaseJumpTime > 0.4f;
                QuestMgr.Instance.SignalAction("jump", Time.fixedTime - m_trackBeginJumpTime, longPress);
                Gameplay.Instance.StatisticJump(longPress);
            }
        }
    }
    public virtual void BreakJump() {
        if (m_canKeepJump) {
            m_canKeepJump = false;
        }
    }

    public virtual bool DoJump() {
        return true;
    }

    public virtual void OnCollisionEnter2D(Collision2D coll) { }

    public virtual void OnCollisionExit2D(Collision2D coll) {
        // Outside a jump, upward speed after leaving a contact is capped at two game units per
        // second, so bounces off colliders don't launch the unit.
        if (!isJumping) {
            Vector2 vel = rigidbody2D.velocity;
            float maxSpeed = Gameplay.Instance.GameUnitScaled * 2;
            if (vel.y > maxSpeed) {
                Debug.LogFormat("limitSpeedY {0} - {1} - {2} - {3}", coll.gameObject.tag, coll.gameObject.name, rigidbody2D.velocity, isJumping);
                vel.y = maxSpeed;
                rigidbody2D.velocity = vel;
            }
        }
    }

    public BaseObject FindFrontObject(float padY = 0, float vecX = 0.2f) {
        // The box starts at the rect center converted to world units and is raised by padY game
        // units. It is swept vecX game units along the camera's right against the Ground, Obstacle
        // and Moving layers.
        Vector2 start = (Vector2)transform.position + rectTransform.rect.center / Gameplay.Instance.CanvasScale
            + Vector2.up * Gameplay.Instance.GameUnitScaled * padY;

        float distance = Gameplay.Instance.GameUnitScaled * vecX;
        BaseObject foundObject = null;
        RaycastHit2D hit2d = Physics2D.BoxCast(start, rectTransform.rect.size / Gameplay.Instance.CanvasScale, 0.0f, Camera.main.transform.right,  distance, LayerMask.GetMask("Ground", "Obstacle", "Moving"));
        if (hit2d.collider != null)
            foundObject = hit2d.collider.gameObject.GetComponent<BaseObject>();
        return foundObject;
    }

    public virtual void SolveStuck() {
        Vector2 vel = rigidbody2D.velocity;
        BaseObject frontObject = FindFrontObject(0.1f, 0.2f);
        if (frontObject != null) {
            // Early in a rising jump, horizontal motion is held at zero so the unit clears the
            // obstacle. Otherwise it is pushed back at half the move speed, and with nothing ahead
            // it moves forward at half speed.
            if (isJumping && m_jumpTime < 0.4f && vel.y >= 0) {
                vel.x = 0;
            }
            else {
                vel.x = -0.5f * Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
            }
        }
        else {
            vel.x = 0.5f * Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
        }
        rigidbody2D.velocity = vel;
    }

    public void SolveLiftJump(BaseObject baseObject) {
        // Applies only when this unit is behind and above the other object and still rising; it
        // then gets a fixed forward-and-up boost.
        if (mapPos.x < baseObject.mapPos.x) {
            if (mapPos.y > baseObject.mapPos.y) {
                if (rigidbody2D.velocity.y > 0) {
                    rigidbody2D.velocity = new Vector2(1.5f * Gameplay.Instance.GetCurrenMoveXSpeed(),
                        3.0f) * Gameplay.Instance.GameUnitScaled;
                }
            }
        }
    }

    public virtual bool isSpawnDone { get { return true; } set { } }

    public virtual void SolveInGround() {
        // On the ground, downward velocity is cancelled. During a jump, landing ends it only after
        // 0.4 s, so the take-off contact doesn't end the jump at once.
        if (isJumping == false) {
            Vector2 vel = rigidbody2D.velocity;
            if (vel.y < 0) {
                vel.y = 0;
                rigidbody2D.velocity = vel;
            }
        }
        else {
            if (m_jumpTime > 0.4f) {
                EndJump();
            }
        }
    }

    public override void OnGameStep(float dtTime) {
        if (m_bJumping) {
            // Steps of 0.01 s or less skip the jump update but still integrate below.
            if (dtTime > 0.01f) {
                m_jumpTime += dtTime;
                float c_time = m_jumpTime;

                // The arc peaks at 1.1 + release above the start, because A × 0.25 equals that.
                // Dividing by the move speed shortens the duration without changing the height.
                // For example, release 0 and speed 1 give range 2.2, a peak of 1.1 at t = 1.1, and
                // a return to the start at t = 2.2.
                float range = 2 * (1.1f + m_releaseJumpTime);
                float A = 2 * range;

                range /= Gameplay.Instance.GetCurrenMoveXSpeed();
                float y_value = m_beginJumpY + A * (0.25f - (c_time / range - 0.5f) * (c_time / range - 0.5f));

                Vector2 vel = rigidbody2D.velocity;
                vel.y = (y_value - m_mapPos.y) / dtTime * Gameplay.Instance.GameUnitScaled;
                rigidbody2D.velocity = vel;
                m_maxYJump = Mathf.Max(m_maxYJump, mapPos.y);
            }
        }
        // Position is advanced from velocity here rather than by physics, in map units.
        Vector2 new_pos = mapPos + rigidbody2D.velocity * dtTime / Gameplay.Instance.GameUnitScaled;
        SetMapPos(new_pos);
    }
}
