using UnityEngine;

/// <summary>
/// Đại diện cho 01 vật thể mặt đất nằm ngang.
/// Vì là GameObject để hiển thị nên ta đặt 01 Box Collider 2D lên. Đây là 01 Collider dạng khối chữ nhật.
/// Xem thêm BaseObject, IGameStepObject
/// </summary>
public class GroundSwitchObject : GroundObject
{
    private bool m_bStandby;
    private bool m_bMoving;
    private float m_moveFactor;
    private float m_initY;

    /// <summary>
    /// Unity's Start() function. Xem thêm: http://docs.unity3d.com/ScriptReference/MonoBehaviour.Start.html
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// Gán các thuộc tính cho 01 Vật thể
    /// </summary>
    override public void Setup()
    {
        m_bStandby = true;
        m_bMoving = false;
        m_moveFactor = 0;

        GetTile();
    }

    /// <summary>
    /// BaseObject.OnGameStep(float) Function
    /// </summary>
    /// <param name="dtTime">Time từ khung hình trước tới khung hình này</param>
    override public void OnGameStep(float dtTime)
    {
        base.OnGameStep(dtTime);

        // Là mặt đất phía trước đầu zombie
        if (m_mapPos.x < -m_mapSize.x - 8)
        {
            // Front Ground Collider will be released :
            // It means this GameObject will be disabled
            gameObject.SetActive(false);
        }

        if (m_bMoving)
        {
            m_moveFactor += (dtTime);
            if (m_moveFactor > 1)
            {
                m_moveFactor = 1;
                m_bMoving = false;
            }
            // The tile shifts 1.2 units toward zero, down if it started above 0 and up otherwise,
            // over exactly one second of game time.
            Vector2 mapPos = new Vector2(m_mapPos.x, m_initY + ((m_initY > 0 ? -1.2f : 1.2f) * m_moveFactor));
            SetMapPos(mapPos);

            Gameplay.Instance.DoShake(1);
        }
        else if (m_bStandby)
        {
            BasePlayerObject pZombie = Gameplay.Instance.GetHeadZombie();
            if (pZombie != null)
            {
                float distance = m_mapPos.x - pZombie.mapPos.x;
                // The shift triggers only after the head zombie has passed the tile by half a
                // unit, unlike the buffer tile, which rises before the zombie reaches it.
                if (distance < -0.5f)
                {
                    m_initY = m_mapPos.y;
                    m_moveFactor = 0;
                    m_bStandby = false;
                    m_bMoving = true;
                }
            }
        }
    }
}
