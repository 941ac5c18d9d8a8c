/*
 * Holds one rectangular map segment. Its size in map units, at 120 pixels per unit, sets its rect,
 * its box collider and the width and spacing of its child tiles, and it deactivates itself once
 * scrolled far enough left.
 */
using UnityEngine;
using System.Collections.Generic;

public class SegmentObject : BaseObject
{
    List<SpriteRenderer> m_tileList = null;
	public List<SpriteRenderer> TileList
    {
        get
        {
            // The list is built once on first access, so sprites added later are not included.
            if (m_tileList == null)
            {
                m_tileList = new List<SpriteRenderer>(GetComponentsInChildren<SpriteRenderer>());
            }
            return m_tileList;
        }
    }

    BoxCollider2D m_boxCollider2D = null;
    public BoxCollider2D boxCollider2D
    {
        get
        {
            if (m_boxCollider2D == null)
            {
                m_boxCollider2D = gameObject.GetComponent<BoxCollider2D>();
            }
            return m_boxCollider2D;
        }
    }
	// Use this for initialization
	void Start () {
	}

	protected Vector2 m_mapSize;
	public Vector2 mapSize
	{
		get { return m_mapSize; }
	}

    public void SetSize(Vector2 size)
    {
		m_mapSize = size;

        rectTransform.sizeDelta = size * 120.0f;

        boxCollider2D.size = rectTransform.sizeDelta;
        // An offset of half the width right and half the height down places the box below and
        // right of the pivot. Size (4, 1) gives sizeDelta (480, 120) and offset (240, -60), and
        // three tiles each 160 wide sit at x 0, 160 and 320.
        boxCollider2D.offset = new Vector2(rectTransform.sizeDelta.x / 2, -rectTransform.sizeDelta.y / 2);

        float w = rectTransform.sizeDelta.x / TileList.Count;
        for(int i = 0; i < TileList.Count; i++)
        {
            TileList[i].size = new Vector2(w, rectTransform.sizeDelta.y);
            TileList[i].transform.localPosition = new Vector3(w * i, 0, 0);
        }
    }

    public virtual void Setup()
    { }

	public override void OnGameStep(float dtTime)
	{
		base.OnGameStep(dtTime);

		// Deactivates once the right edge is more than 8 map units past 0 on the left; a width of
		// 4 hides the segment at x < -12.
		if (m_mapPos.x < -m_mapSize.x - 8)
		{
			gameObject.SetActive(false);
		}
	}

}
