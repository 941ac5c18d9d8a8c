/*
 * Scrolls a row of UI tiles to the left at a speed read from gameplay, and moves the leftmost tile
 * to the end once it has left view. Start builds the ordered tile list and lays the tiles edge to
 * edge. Each Update moves only the first tile, using the time elapsed since a saved start
 * position. It then chains every following tile to the right edge of the tile before it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolling BG are transformed to the left side.
/// </summary>
public class ScrollingBGTile : MonoBehaviour
{
    [SerializeField]
    private RectTransform[] scrollBG;
    private float esplapedTime;
    public float speedOffset;
    private float lastSpeed;
    private bool hasInit;
    private int lastIndex;

    private List<RectTransform> scrollTiles = new List<RectTransform>();
    private Vector2 startPos;
    private Vector2 targetTunnelPos;
    private bool hasChangeSpeed;

    void Start()
    {
        int count = scrollBG.Length;
        // With no tiles assigned in the inspector, the RectTransform of every child is used, in
        // hierarchy order.
        if (count == 0)
        {
            int childCount = transform.childCount;
            scrollBG = new RectTransform[childCount];
            for (int i = 0; i < childCount; i++)
            {
                scrollBG[i] = transform.GetChild(i).GetComponent<RectTransform>();
            }
        }

        count = scrollBG.Length;
        // Tiles are placed back to back from x = 0, so widths 100 and 200 give x = 0 and x = 100.
        float x = 0;
        lastIndex = count - 1;
        for (int i = 0; i < count; i++)
        {
            scrollTiles.Add(scrollBG[i]);
            float bgWidth = scrollBG[i].sizeDelta.x;
            Vector2 v = scrollBG[i].anchoredPosition;
            scrollBG[i].anchoredPosition = new Vector2(x, v.y);
            x += bgWidth;
        }

        startPos = scrollTiles[0].anchoredPosition;
        esplapedTime = 0;

        hasInit = true;
    }

    void Update()
    {
        if (!hasInit)
        {
            return;
        }

        if (!Gameplay.Instance.IsPlaying)
        {
        }

        var firstRect = scrollTiles[0];
        float speed = Gameplay.Instance.GetCurrenMoveXSpeed() * 120f * speedOffset;
        esplapedTime += Time.deltaTime;

        // On any speed change, motion restarts from the first tile's current position. Without
        // this, the new speed times the old elapsed time would make the tiles jump.
        if (speed != lastSpeed)
        {
            hasChangeSpeed = true;
            lastSpeed = speed;
            startPos = scrollTiles[0].anchoredPosition;
            esplapedTime = 0f;
        }
        float lenghtMove = esplapedTime * speed;

        // The position is recomputed from startPos and the elapsed time rather than added up frame
        // by frame.
        Vector2 newPos = startPos + Vector2.left * lenghtMove;
        firstRect.anchoredPosition = newPos;

        var count = scrollBG.Length;
        for (var i = 1; i < count; i++)
        {
            var currentRect = scrollTiles[i];
            var lastRect = scrollTiles[i - 1];

            Vector2 updatePos = currentRect.anchoredPosition;
            updatePos.x = lastRect.anchoredPosition.x + lastRect.sizeDelta.x;
            currentRect.anchoredPosition = updatePos;
        }

        // Once the first tile's right edge reaches x ≤ 0.01, that tile goes to the end of the
        // list. Timing restarts from the new first tile, and the chaining loop places the recycled
        // tile after the last one on the next frame.
        if (firstRect.anchoredPosition.x + firstRect.sizeDelta.x <= 0.01f)
        {
            scrollTiles.Remove(firstRect);
            scrollTiles.Add(firstRect);
            esplapedTime = 0;

            startPos = scrollTiles[0].anchoredPosition;
        }
    }

    private void FixedUpdate()
    {
    }
}
