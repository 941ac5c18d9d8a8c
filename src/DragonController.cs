/*
 * Drives a dragon made of segments that share the inherited m_zombies slots. Only the first
 * occupied slot in index order is moved by physics. Every later segment has gravity and velocity
 * set to zero and is placed directly at an x trailing the head, with a y taken from a history of
 * the head's past heights. m_prevYStatus holds that history, is cleared in Setup and is shifted
 * once per ChopX call. New segments report the dragon's length to the quest system, and a kill
 * always removes the last active segment.
 */
using UnityEngine;
using Simple_Utility_Template;

public class DragonController : ZombieController {

	public const int MAX_DRAGON_W = 2;
	/// <summary>
	/// Stores the head's y for the last 200 ChopX calls, with the newest value at index 0.
	/// </summary>
	protected float[] m_prevYStatus = new float[200];


	// Use this for initialization
	void Start () {
		
	}

	public override
	void InitAlignX() {
		
		// Fills m_zombieAlignX with 100 entries: entry j × 10 + i is xSeq[i] × 10 + j. For j = 0
		// this gives 0, 20, 40, 60, 80, 10, 30, 50, 70, 90, and for j = 1 it gives 1, 21, 41 and
		// so on.
		int[] xSeq = {0, 2, 4, 6, 8, 1, 3, 5, 7, 9};
		for(int j = 0; j < 10; ++j)
		{
			for(int i = 0; i < 10; ++i)
			{
				m_zombieAlignX[j * 10 + i] = xSeq[i] * 10 + j;
			}
		}
	}
	public override
	void Setup(int initZombieCount, Vector2 initMapPos)
	{
		base.Setup(initZombieCount, initMapPos);

		for(int i = 0; i < m_prevYStatus.Length ; ++i)
		{
			m_prevYStatus[i] = 0.0f;
		}
	}

	protected override
	ZombieObject NewInstanseZombieObject(Vector2 mapPos)
	{
		// find align
		int align = -1;
		for(int i = 0; i < m_zombieAlignX.Length; ++i)
		{
			if(m_zombies[m_zombieAlignX[i]] == null)
			{
				align = m_zombieAlignX[i];
				break;
			}
		}

		if(align == -1)
		{
			return null;
		}

		// find unitId
		// create map unitId status
		bool[] unitIdList = new bool[m_zombieAlignX.Length];
		for(int i = 0; i < m_zombies.Length; ++i)
		{
			unitIdList[i] = false;
		}
		for(int i = 0; i < m_zombies.Length; ++i)
		{
			if( m_zombies[i] != null )
			{
				unitIdList[m_zombies[i].unitId] = true;
			}
		}
		// fill unitId
		int unitId = -1;
		for(int i = 0; i < unitIdList.Length; ++i)
		{
			if( unitIdList[i] == false )
			{
				unitId = i;
				break;
			}
		}
		if( unitId == -1 ) return null;

		DragonObject dragon = Gameplay.Instance.SpawnGameObject<DragonObject>();
		dragon.SetMapPos(mapPos);
		dragon.Setup(align, unitId);
		m_zombies[align] = dragon;
		// Reports the count of segments after the new one is stored, which is the dragon's current
		// length.
		QuestMgr.Instance.SignalAction("dragon_length", CountZombie());
		return dragon;
	}

	protected override
	void ChangeLeader () {
		base.ChangeLeader ();
	}

	public override
	void SignalKillZombie(BasePlayerObject zomObject)
	{

		// Ignores the object passed in and removes the highest-index active segment, so the dragon
		// always loses its last segment first.
		for(int i = m_zombies.Length - 1; i >= 0 ; --i)
		{
            var zombie = m_zombies[i];

            if (zombie != null && zombie.gameObject.activeSelf)
			{
                m_zombies[i].gameObject.SetActive(false);
                m_zombies[i] = null;
				break;
			}
		}
    }

	private void LimitDistance()
	{
	}

	public override
	void ProcessJump(int dtTimeStep)
	{
		int headZombieId = GetHeadZombieIdx();
		if(headZombieId != -1)
		{
			if(m_pendingTap)
			{
				// The tap stays pending for as long as DoJump returns true. Without a tap, a head
				// that is jumping gets BreakJump.
				m_pendingTap = m_zombies[headZombieId].DoJump();
			}
			else if(m_zombies[headZombieId].isJumping)
			{
				m_zombies[headZombieId].BreakJump();
			}
		}
	}
	
	public override
	float ChopX(float dtTime) {
		int headZombieId = GetHeadZombieIdx();

		//calc X Position from head Zombie
		if (headZombieId != -1) 
		{
			// Shifts the height history by one place and records the head's current y at index 0,
			// once per call.
			for(int i = m_prevYStatus.Length - 1; i > 0 ; --i)
			{
				m_prevYStatus[i] = m_prevYStatus[i-1];
			}
			m_prevYStatus[0] = m_zombies[headZombieId].rectTransform.anchoredPosition.y;
			DragonObject dragonObject = m_zombies[headZombieId] as DragonObject;
			ZombieObject leader = null;
			for(int i = 0; i < m_zombies.Length; ++i)
			{
				if(m_zombies[i] == null) continue;

				//cal-zoom
				// nearer -> compress
				float tgXPos = m_zombies[headZombieId].rectTransform.anchoredPosition.x + 2 * (headZombieId - i) * (0.01f) * 120;
				if(m_zombies[i].isSpawnDone == false)
				{
					if(Mathf.Abs(m_zombies[i].rectTransform.anchoredPosition.x - tgXPos) < 24f)
					{
						m_zombies[i].isSpawnDone = true;
					}
				}

				// force move
				if(leader == null)
				{
					Vector2 vec2Speed = m_zombies[i].rigidbody2D.velocity;
					if(vec2Speed.x < -0.001f)
					{
						m_zombies[i].SolveStuck();
					}
					else
					{
						//phat hien lao dao thi loi nhu jump
						bool isHanging = false;
						if(m_zombies[i].isJumping)
						{
							isHanging = m_zombies[i].rigidbody2D.velocity.sqrMagnitude < 0.0001f;
						}
						if(isHanging)
						{
							//force go down
							m_zombies[i].rigidbody2D.velocity = new Vector2(0, -Gameplay.Instance.GameUnitScaled);
						}
						else
						{
							vec2Speed.x = Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
							m_zombies[i].rigidbody2D.velocity = vec2Speed;
						}
					}
				}
				else
				{
					/* Internal Collider lol */
					m_zombies[i].rigidbody2D.gravityScale = 0.0f;
					/* XYXY with m_prevYStatus for height */
					Vector2 anchoredPosition = m_zombies[i].rectTransform.anchoredPosition;
					anchoredPosition.x = tgXPos;
					/* i/speed is the delaiton between
					two dragon segment in frame*/
					int idx = (int)((float) i / Gameplay.Instance.GetCurrenMoveXSpeed());
					anchoredPosition.y = m_prevYStatus[idx];
					/* Control Velocity */
					Vector2 zeroVelocity = new Vector2(0.0f, 0.0f);
					m_zombies[i].rigidbody2D.velocity = zeroVelocity;
					/* change postion to calculationed position */
					m_zombies[i].rectTransform.anchoredPosition = anchoredPosition;
					/* set mappos by calculated anchoredPosition
					anchoredPosition divide 120 will achive mappos! * */
					m_zombies[i].SetMapPos(anchoredPosition / 120f);
				}
				// for next object
				leader = m_zombies[i];
			}

			// push to limit
			LimitDistance();

			// using dest dist
			float maxAllowSpeed = Gameplay.Instance.MaxChop;
			float ret = m_zombies[headZombieId].rectTransform.anchoredPosition.x / 120;
			if(Mathf.Abs(ret) >= maxAllowSpeed)
			{
				ret = Mathf.Sign(ret) * maxAllowSpeed;
			}

			// Removes segments that are out of bounds and then keeps the rest above the ground,
			// after all positions for this step have been set.
			KillOutBoundZombie();

			// limit outbound
			FixZombieInGround();

			return ret;
		}

		return 0;
	}
}
