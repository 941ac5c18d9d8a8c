// The game's first ground strip under the horde. In the menu it loops in place by up to one tile width;
// after StopScroll it moves left with the map (Gameplay.mapWeight, 120 px a unit). Its children are the
// ground tiles that Gameplay measures and collides with.
using UnityEngine;

public class FirstGroundTiles : MonoBehaviour
{
    RectTransform m_rect;
    Vector2 m_start;
    bool m_scrolling = true;
    float m_offset;

    RectTransform Rect()
    {
        if (m_rect == null)
        {
            m_rect = GetComponent<RectTransform>();
            m_start = m_rect.anchoredPosition;
        }
        return m_rect;
    }

    public void ResetScroll()
    {
        Rect().anchoredPosition = m_start;
        m_scrolling = true;
        m_offset = 0;
    }

    public void StopScroll()
    {
        Rect().anchoredPosition = m_start;
        m_scrolling = false;
    }

    void LateUpdate()
    {
        Gameplay gp = Gameplay.Instance;
        if (gp == null) return;
        float x = gp.mapWeight * 120f;
        if (m_scrolling)
        {
            float w = transform.childCount > 0 ? transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x : 0f;
            if (w <= 0) return;
            x = m_offset = (m_offset + gp.GetCurrenMoveXSpeed() * 120f * Time.deltaTime) % w;
        }
        Rect().anchoredPosition = new Vector2(m_start.x - x, m_start.y);
    }
}
