/*
 * Sizes a debug rectangle from map units, and hides it once it has scrolled far enough past the
 * left side.
 */
using UnityEngine;

public class ZoneDebugArea : BaseObject
{
    protected Vector2 m_mapSize;
    // Use this for initialization
    void Start()
    {

    }

    public void SetSize(Vector2 size)
    {
        m_mapSize = size;
        // Map size times 120 gives the UI size, so 2 x 1 becomes 240 x 120.
        rectTransform.sizeDelta = size * 120f;
    }

    public virtual void Setup ()
    {
        
    }

    public override void OnGameStep(float dtTime)
    {
        base.OnGameStep(dtTime);

        // Deactivates once x is below minus the width minus 8; a width of 2 gives x < -10.
        if(m_mapPos.x < -m_mapSize.x - 8f)
        {
            gameObject.SetActive(false);
        }
    }
}
