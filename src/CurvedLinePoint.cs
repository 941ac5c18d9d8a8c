/*
 * Marks a control point of a CurvedLineRenderer: draws a sphere gizmo at it and, while selected in
 * the editor, makes the parent line update.
 */
using UnityEngine;

public class CurvedLinePoint : MonoBehaviour {
    
    [HideInInspector]
    public bool showGizmo = true;
    
    [HideInInspector]
    public float gizmoSize = 0.1f;

    [HideInInspector]
    public Color gizmoColor = new Color(1f, 0f, 0f, 0.5f);

    void OnDrawGizmos()
    {
        if(showGizmo)
        {
            Gizmos.color = gizmoColor;
            Gizmos.DrawSphere(transform.position, gizmoSize);
        }
    }

    void OnDrawGizmosSelected()
    {
        // transform.parent must exist; a parent without the renderer is skipped.
        CurvedLineRenderer parentLine = transform.parent.GetComponent<CurvedLineRenderer>();
        if(parentLine != null)
        {
            parentLine.Update();
        }
    }
}
