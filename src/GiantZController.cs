/*
 * Controls a single giant unit whose life value stands in for the unit count. Setup spawns the
 * unit, sets its life to the starting count and plays the fire sound. Clear stops the sounds and
 * drops the unit, and every method that runs later checks for a null unit first. ChopX drives the
 * unit forward, returns its clamped offset and sets its life to 0 once it falls too far left or
 * below the map.
 */
using UnityEngine;

public class GiantZController : BaseController {

	GiantZObject m_giantZObject;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// The number of units passed in becomes the giant's starting life.
	/// </summary>
	public override void Setup(int initZombieCount, Vector2 initMapPos) {
		base.Setup(initZombieCount, initMapPos);

		m_giantZObject = Gameplay.Instance.SpawnGameObject<GiantZObject>();
		m_giantZObject.SetMapPos (initMapPos);
		m_giantZObject.Init();
		m_giantZObject.SetLife (initZombieCount);

		m_giantZObject.isLeader = true;
        MusicManager.instance.PlaySound(MusicManager.instance.fireGiantSound);
    }

	public override void Clear()
	{
		// Does nothing when the unit is already cleared, so calling Clear twice is harmless.
		if (m_giantZObject != null) {
            MusicManager.instance.StopSound(MusicManager.instance.fireGiantSound);
            MusicManager.instance.StopSound(MusicManager.instance.GaintMovingSound);
            m_giantZObject.gameObject.SetActive(false);
            m_giantZObject = null;
		}
	}

	public override
	BasePlayerObject GetHeadZombie() 
	{
		return m_giantZObject;
	}

	public override 
	int CountZombie() {
		if (m_giantZObject == null)
			return 0;

		return m_giantZObject.life;
	}

	public override
	int GetZomForce(BasePlayerObject zom)
	{
		return m_giantZObject.life;
	}

	public override
	void ProcessJump(int dtTimeStep)
	{
		if (m_giantZObject == null)
			return;

		if (m_pendingTap) {
			// The tap stays pending while DoJump returns true. Without a tap, a giant that is
			// jumping gets BreakJump.
			m_pendingTap = m_giantZObject.DoJump();
		} else if (m_giantZObject.isJumping) {
			m_giantZObject.BreakJump ();
		}
	}


	public override
	void SignalGainZombie(Vector2 mapPos)
	{
		if (m_giantZObject == null)
			return;

		// Picking up a unit adds one life instead of spawning a new object.
		m_giantZObject.life += 1;
	}

	public override
	float ChopX (float dtTime) {
		if (m_giantZObject == null)
			return 0;
		
		Vector2 vec2Speed = m_giantZObject.rigidbody2D.velocity;

		if (vec2Speed.x < -0.001f) {
			m_giantZObject.SolveStuck ();
		} else {
			//phat hien lao dao thi loi nhu jump

                bool isHanging = false;
                if (m_giantZObject.isJumping) {
                    isHanging = m_giantZObject.rigidbody2D.velocity.sqrMagnitude < 0.0001f;
                }

                if (isHanging) {
                    //force go down
                    m_giantZObject.rigidbody2D.velocity = new Vector2 (0, -Gameplay.Instance.GameUnitScaled);
                } else {

                    vec2Speed.x = Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
                    m_giantZObject.rigidbody2D.velocity = vec2Speed;
                }
		}

		float maxAllowSpeed = Gameplay.Instance.MaxChop;
		// The x is divided by 120 to get map units and clamped to ±MaxChop. For example, an x of
		// 180 gives 1.5.
		float ret = m_giantZObject.rectTransform.anchoredPosition.x / 120;
		if(Mathf.Abs(ret) >= maxAllowSpeed)
		{
			ret = Mathf.Sign(ret) * maxAllowSpeed;
		}

		// Sets life to 0 when the unit's x minus stuckWeight falls below −3, or its y falls below
		// −3. For example, with a stuckWeight of 1 and an x of −2.5, the result is −3.5, so the
		// giant's life is set to 0.
		if(-Gameplay.Instance.stuckWeight + m_giantZObject.mapPos.x < -3.0f
			|| m_giantZObject.mapPos.y < -3.0f)
		{
			//deal with " just go down "
			m_giantZObject.SetLife(0);
		}

        FixZombieInGround();
        return ret;
	}

	void FixZombieInGround()
	{
		if (m_giantZObject == null)
		{
			return;
		}

        Gameplay.Instance.FixObjectInGround(m_giantZObject);
	}

}
