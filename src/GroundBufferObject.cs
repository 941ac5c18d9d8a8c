using UnityEngine;

/// <summary>
/// Đại diện cho 01 vật thể mặt đất nằm ngang chân cầu.
/// Vì là GameObject để hiển thị nên ta đặt 01 Box Collider 2D lên. Đây là 01 Collider dạng khối chữ nhật.
/// Xem thêm BaseObject, IGameStepObject
/// </summary>
public class GroundBufferObject : GroundObject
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
        // Setup re-arms the rise, because pooled tiles are reused and must start flat again.
        m_bStandby = true;
        m_bMoving = false;
        m_moveFactor = 0;

        GetTile(); //Lấy Tile tương ứng màn chơi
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
            // Progress grows with the current scroll speed, so the rise takes less time when the
            // horde runs faster.
            m_moveFactor += dtTime * Gameplay.Instance.GetCurrenMoveXSpeed();
            if (m_moveFactor > 1)
            {
                m_moveFactor = 1;
                m_bMoving = false;
            }
            // The tile rises 4.8 map units above the Y it had when triggered; at a factor of 0.5
            // it is 2.4 units up.
            Vector2 mapPos = new Vector2(m_mapPos.x, m_initY + (4.8f * m_moveFactor));
            SetMapPos(mapPos);

            // The screen keeps shaking on every step while the tile is still moving.
            Gameplay.Instance.DoShake(1);
        }
        else if (m_bStandby)
        {
            BasePlayerObject pZombie = Gameplay.Instance.GetHeadZombie();
            if (pZombie != null)
            {
                float distance = m_mapPos.x - pZombie.mapPos.x;
                // The rise triggers when the tile is less than 1.5 units ahead of the head zombie,
                // and only once per Setup.
                if (distance < 1.5f)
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
