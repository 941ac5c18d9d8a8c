using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Đại diện cho 01 vật thể mặt đất nằm ngang.
/// Vì là GameObject để hiển thị nên ta đặt 01 Edge Collider 2D lên.
/// Xem thêm BaseObject, IGameStepObject
/// </summary>
public class GroundObject : BaseObject
{
    private EdgeCollider2D m_edgeCollider2D = null;

    public EdgeCollider2D edgeCollider2D
    {
        get
        {
            if (m_edgeCollider2D == null)
            {
                // The collider is created on demand if the prefab has none, so SetSize always has
                // one to shape.
                m_edgeCollider2D = gameObject.GetComponent<EdgeCollider2D>();
                if (m_edgeCollider2D == null)
                {
                    m_edgeCollider2D = gameObject.AddComponent<EdgeCollider2D>();
                }
            }
            return m_edgeCollider2D;
        }
    }

    public List<Sprite> tileThemes;
    public Sprite tileTransiton;

    public void GetTile()
    {
        // If the theme index is out of range of tileThemes, the sprite is left as it was.
        for (int i = 0; i < tileThemes.Count; ++i)
        {
            if (i == Gameplay.Instance.CurrentThemeGroundTileIndex)
            {
                spriteRenderer.sprite = tileThemes[i];
            }
        }
    }


    protected Vector2 m_mapSize;

    public Vector2 mapSize
    {
        get { return m_mapSize; }
    }

    private bool m_isTransitionGround = false;

    public bool IsTransitionGround
    {
        get { return m_isTransitionGround; }
        set
        {
            // Setting the flag to false keeps the transition sprite; only GetTile or a new sprite
            // changes it.
            m_isTransitionGround = value;
            if (m_isTransitionGround)
            {
                spriteRenderer.sprite = tileTransiton;
            }
        }
    }

    /// <summary>
    /// Đặt kích thước của mặt đất
    /// </summary>
    /// <param name="size">Kích thước</param>
    public void SetSize(Vector2 size)
    {
        // Ground Tile 10 map units are invisible ground underneath below the visible ground
        // This is for some stupid reason due to low detail level of the tile caused by max screen resolution
        size.y += 10f;
        // The height, including the 10 hidden units, is clamped to 100 map units, which is 12000
        // pixels at 120 px per unit.
        if (size.y > 100f)
        {
            size.y = 100f;
        }
        // Resizing clears the transition flag, so IsTransitionGround must be set after SetSize.
        m_isTransitionGround = false;
        m_mapSize = size;

        rectTransform.sizeDelta = size * 120f;

        float edgeRadius = 5;
        float width = rectTransform.sizeDelta.x;
        float height = rectTransform.sizeDelta.y;
        float squareSize = 40f;
        // The outline rises at each end to a 40 px step inset by the 5 px edge radius, so the
        // rounded edge stays inside the rect. It is closed by repeating the first point.
        Vector2[] points =
        {
            new Vector2(edgeRadius, -height),
                new Vector2(edgeRadius, -squareSize - edgeRadius),
                new Vector2(squareSize + edgeRadius, -squareSize - edgeRadius),
                new Vector2(squareSize + edgeRadius, -edgeRadius),
                new Vector2(width - squareSize - edgeRadius, -edgeRadius),
                new Vector2(width - squareSize - edgeRadius, -squareSize - edgeRadius),
                new Vector2(width - edgeRadius, -squareSize - edgeRadius),
                new Vector2(width - edgeRadius, -height),
                new Vector2(edgeRadius, -height)
        };
        edgeCollider2D.edgeRadius = edgeRadius;
        edgeCollider2D.points = points;

        spriteRenderer.size = rectTransform.sizeDelta;
    }

    /// <summary>
    /// Gán các thuộc tính cho 01 Mặt đất
    /// </summary>
    virtual public void Setup()
    {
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
            
            // Only the transition tile hides the transition theme when it leaves the screen; this
            // can run on every step while the tile stays past the edge.
            if (IsTransitionGround)
            {
                Gameplay.Instance.HideTransitionTheme();
            }
        }
    }
}
