/*
 * Builds a map screen from a path of child points. MapPopup.Show collects the local positions of
 * the MapMesh's children, smooths them with LineSmoother, has MapMesh draw a 20 wide ribbon, grows
 * the location holder to fit the highest point, and places 100 markers spaced evenly along a
 * PathWay built from the same points. SteerPoint only exposes its two circle images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZombieTsunami;

public class SteerPoint : MonoBehaviour
{
  [SerializeField]
  UnityEngine.UI.Image m_outCircle;
  public UnityEngine.UI.Image outCircle { get { return m_outCircle; } }

  [SerializeField]
  UnityEngine.UI.Image m_inCircle;
  public UnityEngine.UI.Image inCircle { get { return m_inCircle; } }

  // Start is called before the first frame update
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }
}

public class MapPopup : MonoBehaviour
{
    [SerializeField]
    RectTransform m_locationHolder;

    MapMesh m_mapMesh;

    // Start is called before the first frame update
    void Start()
    {
        Show();
    }

    public void Show()
    {
        m_mapMesh = gameObject.GetComponentInChildren<MapMesh>();
        if (m_mapMesh != null)
        {
            var lr = m_mapMesh.GetComponent<LineRenderer>();
            if (lr != null)
            {
                // The LineRenderer is turned off and emptied so only the mesh draws the path.
                lr.enabled = false;
                lr.positionCount = 0;
            }
            var list = GetPoints(m_mapMesh.transform);
            m_mapMesh.LinePath(list, 20);

            // maxY starts at 0, so the holder is at least 100 tall even when every point lies
            // below 0.
            float maxY = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].y > maxY)
                {
                    maxY = list[i].y;
                }
            }
            m_locationHolder.sizeDelta = new Vector2(m_locationHolder.sizeDelta.x, maxY + 100);


            PathWay pathWay = new PathWay(list.Count, list.ToArray(), false);
            InitLocation(pathWay);
        }
    }

    private void InitLocation(PathWay pathWay)
    {
        int numOfLocations = 100;
        // Spacing divides the length into 99 gaps, so marker 0 sits at the start and marker 99 at
        // the full length; a length of 990 gives 10 between markers.
        float lenBetweenLocation = pathWay.m_totalLength / (numOfLocations - 1);
        // A second Show replaces the markers rather than adding to them.
        foreach (Transform old in m_locationHolder)
            Destroy(old.gameObject);
        for (int i = 0; i < numOfLocations; i++)
        {
            var lv = new GameObject("lv_" + i);
            lv.transform.SetParent(m_locationHolder);

            var img = lv.AddComponent<UnityEngine.UI.Image>();

            // Scale is reset to one after parenting, since SetParent keeps the world transform by
            // default.
            lv.transform.localScale = Vector3.one;

            lv.transform.localPosition = pathWay.GetPosFromWeight(i * lenBetweenLocation);
            img.rectTransform.sizeDelta = new Vector2(30, 30);
        }
    }

    private static List<Vector3> GetPoints(Transform holder)
    {
        List<Vector3> points = new List<Vector3>();
        if (holder != null)
        {
            foreach (Transform t in holder) points.Add(t.localPosition);
        }
        return LineSmoother.SmoothLine(points, 10);
    }

    /// <summary>
    /// Builds a staircase path: columns 0 to 4 map to x from -200 to 200 and rows to y in steps of
    /// 100, starting at column 2, row 1. Each pass moves 1 to maxChange columns in the current
    /// direction, adds that point, then climbs a row and adds it again; at an edge the direction
    /// flips without adding a point. maxY rows give 2 * maxY - 1 points.
    /// </summary>
    private static List<Vector3> GenerateMenuMap(int maxY)
    {
        List<Vector3> points = new List<Vector3>();
        int maxWidth = 4;
        int numWidth = maxWidth / 2;
        int numHeight = 1;
        int state = 1; // 1: right, -1 : left

        points.Add(new Vector3(-200 + numWidth * 100, numHeight * 100, 0));
        while (numHeight < maxY)
        {
            if (state == 1)
            {
                int maxChange = maxWidth - numWidth;
                if (maxChange == 0)
                {
                    state = -1;
                    continue;
                }
                int value = 1 + UnityEngine.Random.Range(0, maxChange);
                numWidth += value;
            }
            else
            {
                int maxChange = numWidth;
                if (maxChange == 0)
                {
                    state = 1;
                    continue;
                }
                int value = 1 + UnityEngine.Random.Range(0, maxChange);
                numWidth -= value;
            }
            points.Add(new Vector3(-200 + numWidth * 100, numHeight * 100, 0));
            numHeight++;
            points.Add(new Vector3(-200 + numWidth * 100, numHeight * 100, 0));
        }

        return points;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
