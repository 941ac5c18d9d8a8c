/*
 * Drives a group of balloon units that follow the head unit, each filling a free slot in the
 * inherited m_zombies array. The balloon loop sound starts in Setup and stops in Clear.
 * NewInstanseZombieObject chooses a slot and a unit id for each new balloon. ChopX runs every
 * step: it sets each unit's velocity toward a position trailing the head, then returns the head's
 * clamped offset in map units and removes units that have left the bounds.
 */
using UnityEngine;

public class BalloonController : ZombieController
{

    // Use this for initialization
    void Start()
    {

    }

    public override void Setup(int initZombieCount, Vector2 initMapPos)
    {
        base.Setup(initZombieCount, initMapPos);
        MusicManager.instance.PlaySound(MusicManager.instance.balloonExistSound);
    }

    public override void Clear()
    {
        base.Clear();
        MusicManager.instance.StopSound(MusicManager.instance.balloonExistSound);
    }

    /// <summary>
    /// Returns null and spawns nothing when every slot in m_zombieAlignX is taken, or when no unit
    /// id is free.
    /// </summary>
    protected override ZombieObject NewInstanseZombieObject(Vector2 mapPos)
    {
        // find align
        int align = -1;
        // Slots are tried in the order listed in m_zombieAlignX, so that array decides which index
        // each new balloon gets.
        for (int i = 0; i < m_zombieAlignX.Length; ++i)
        {
            if (m_zombies[m_zombieAlignX[i]] == null)
            {
                align = m_zombieAlignX[i];
                break;
            }
        }

        if (align == -1)
        {
            return null;
        }

        // find unitId
        // create map unitId status
        bool[] unitIdList = new bool[m_zombieAlignX.Length];
        for (int i = 0; i < m_zombies.Length; ++i)
        {
            unitIdList[i] = false;
        }
        // Marks the unit ids already in use. The loop below then takes the lowest free id. For
        // example, if ids 0 and 1 are taken, the new balloon gets id 2.
        for (int i = 0; i < m_zombies.Length; ++i)
        {
            if (m_zombies[i] != null)
            {
                unitIdList[m_zombies[i].unitId] = true;
            }
        }
        // fill unitId
        int unitId = -1;
        for (int i = 0; i < unitIdList.Length; ++i)
        {
            if (unitIdList[i] == false)
            {
                unitId = i;
                break;
            }
        }
        if (unitId == -1) return null;

        var balloonOb = Gameplay.Instance.SpawnGameObject<BalloonObject>();
        balloonOb.SetMapPos(mapPos);
        balloonOb.Setup(align, unitId);
        m_zombies[align] = balloonOb;

        return balloonOb;
    }

    public override float ChopX(float dtTime)
    {
        int headZombieId = GetHeadZombieIdx();
        //calc X Position from head Zombie
        if (headZombieId != -1)
        {
            for (int i = 0; i < m_zombies.Length; ++i)
            {
                if (m_zombies[i] == null) continue;

                Vector2 vec2Speed = m_zombies[i].rigidbody2D.velocity;

                // The target x trails the head by 2.4 units for each index step. For example, with
                // the head at index 2 and x 100, the unit at index 5 targets 100 + (2 − 5) × 2.4 =
                // 92.8.
                float tgXPos = m_zombies[headZombieId].rectTransform.anchoredPosition.x + (headZombieId - i) * 0.02f * 120;
                if (m_zombies[i].isSpawnDone == false)
                {
                    // A unit still spawning is steered at three times its gap plus the base
                    // forward speed. It counts as spawned once it is within 24 units of its
                    // target.
                    if (Mathf.Abs(m_zombies[i].rectTransform.anchoredPosition.x - tgXPos) < 24f)
                    {
                        m_zombies[i].isSpawnDone = true;
                    }
                    else
                    {
                        vec2Speed.x = ((tgXPos - m_zombies[i].rectTransform.anchoredPosition.x) * 3 + Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed());
                        m_zombies[i].rigidbody2D.velocity = vec2Speed;
                        continue;
                    }
                }

                // A spawned unit that moves left is treated as stuck and handed to SolveStuck.
                if (vec2Speed.x < -0.001f)
                {
                    m_zombies[i].SolveStuck();
                }
                else
                {
                    //phat hien lao dao thi loi nhu jump
                    bool isHanging = false;
                    if (m_zombies[i].isJumping)
                    {
                        isHanging = m_zombies[i].rigidbody2D.velocity.sqrMagnitude < 0.0001f;
                    }
                    if (isHanging)
                    {
                        //Cam giac la loi an toan hon
                        m_zombies[i].rigidbody2D.velocity = new Vector2(0, -Gameplay.Instance.GameUnitScaled);
                    }
                    else
                    {
                        float aveChopXSpeed = Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
                        vec2Speed.x = ((tgXPos - m_zombies[i].rectTransform.anchoredPosition.x)) * 3;
                        // Falling behind is limited to half the base speed. For example, with a
                        // base speed of 4 and a gap of −10, the value 3 × −10 = −30 is clamped to
                        // −2, and adding 4 gives 2. A unit therefore never moves slower than half
                        // the base speed.
                        if (vec2Speed.x < -aveChopXSpeed / 2)
                        {
                            vec2Speed.x = -aveChopXSpeed / 2;
                        }
                        vec2Speed.x += aveChopXSpeed;
                        m_zombies[i].rigidbody2D.velocity = vec2Speed;
                    }
                }
            }

            float maxAllowSpeed = Gameplay.Instance.MaxChop;
            // Converts the head's x to map units by dividing by 120 and clamps it to ±MaxChop. For
            // example, x = 240 gives 2, which becomes 1.5 when MaxChop is 1.5.
            float ret = m_zombies[headZombieId].rectTransform.anchoredPosition.x / 120;
            if (Mathf.Abs(ret) >= maxAllowSpeed)
            {
                ret = Mathf.Sign(ret) * maxAllowSpeed;
            }

            KillOutBoundZombie();
            return ret;
        }

        return 0;
    }
}
