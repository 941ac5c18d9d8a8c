/*
 * Scrolls pooled ground tiles to the left to test map movement. Each frame, Update adds deltaTime
 * times (2 plus the speed dropdown index) to a distance counter and shifts each active tile left
 * by 120 units per unit of distance. A new tile spawns when fewer than 10 units remain before the
 * counter reaches the generated distance. Tiles past -3600 are deactivated and later reused by
 * NewGround. OnChangeTile swaps the sprite on the sample and on every pooled tile.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TestMovement : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown m_speedDropDown;
    [SerializeField] private TMP_Dropdown m_tileDropDown;
    [SerializeField] private RectTransform m_objectHolder;
    [SerializeField] private GameObject m_sampleGround;

    private List<GameObject> m_grounds = new List<GameObject>();
    private List<GameObject> m_activeObjects = new List<GameObject>();

    /// <summary>
    /// Distance covered by the tiles generated so far; each tile adds 20.
    /// </summary>
    private float m_mapMaxView = 0;
    /// <summary>
    /// Distance scrolled so far.
    /// </summary>
    private float m_mapWeight = 0;

    private void Start()
    {
        GenerateZoneMap(0);
    }

    /// <summary>
    /// Reuses the first inactive pooled tile, or clones the sample under this object and adds it to
    /// the pool.
    /// </summary>
    private GameObject NewGround()
    {
        int targetIndex = -1;
        for (int i = 0;i < m_activeObjects.Count; i++)
        {
            if (!m_activeObjects[i].activeSelf)
            {
                targetIndex = i;
                break;
            }
        }
        GameObject g = null;
        if (targetIndex != -1)
        {
            g = m_activeObjects[targetIndex];
        }
        else
        {
            g = Instantiate(m_sampleGround, transform);
            g.transform.localScale = Vector2.one;
            m_activeObjects.Add(g);
        }
        g.SetActive(true);
        return g;
    }

    private void GenerateZoneMap(float initDist)
    {
        const int distMeter = 20;
        GameObject go = NewGround();
        // Distance becomes local x at 120 units each, e.g. 8 remaining places the tile at 960.
        go.transform.localPosition = new Vector2(initDist, 0) * 120;

        m_mapMaxView += distMeter;
    }

    private void Update()
    {
        const int speedFactor = 2;
        // Speed dropdown index 0 gives 2 units per second; index 3 gives 5.
        float chopX = Time.deltaTime * (speedFactor + m_speedDropDown.value);
        m_mapWeight += chopX;
        QuerryAndChop(chopX);

        // e.g. starting at 20 generated, the second tile spawns once scrolled distance passes 10,
        // and generated distance becomes 40.
        if (m_mapMaxView - m_mapWeight < 10)
        {
            GenerateZoneMap(m_mapMaxView - m_mapWeight);
        }
    }

    public void OnChangeTile()
    {
        Sprite s = m_tileDropDown.options[m_tileDropDown.value].image;
        m_sampleGround.GetComponentInChildren<SpriteRenderer>(true).sprite = s;
        // Inactive pooled tiles are updated too, so reused tiles show the new sprite.
        foreach (GameObject go in m_activeObjects)
        {
            SpriteRenderer sr = go.GetComponentInChildren<SpriteRenderer>(true);
            sr.sprite = s;
        }
    }

    private void QuerryAndChop(float chopX)
    {
        float deltaTime = Time.deltaTime;
        Debug.LogFormat("QuerryAndChop {0} = {1} / {2}", chopX / deltaTime, chopX, deltaTime);
        const float dMutipler = 120;
        for (int i = 0; i < m_activeObjects.Count; i++)
        {
            if (!m_activeObjects[i].activeSelf) continue;
            GameObject targetObj = m_activeObjects[i];
            Vector2 localPos = targetObj.transform.localPosition;
            localPos.x -= chopX * dMutipler;
            targetObj.transform.localPosition = localPos;
            // A tile starting at 0 is pooled after 30 units of distance.
            const float localMaxReachOut = -3600f;
            if (localPos.x < localMaxReachOut)
            {
                targetObj.gameObject.SetActive(false);
            }
        }
    }
}
