// Stand-in for the CurvedLineRenderer script: puts the LineRenderer's points on its child points' positions (no smoothing).
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class CurvedLineRenderer : MonoBehaviour
{
    public void Update()
    {
        var line = GetComponent<LineRenderer>();
        if (line == null) return;
        line.positionCount = transform.childCount;
        for (int i = 0; i < transform.childCount; i++) line.SetPosition(i, transform.GetChild(i).position);
    }
}
