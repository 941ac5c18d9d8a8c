using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marks the graphic's mesh dirty every frame so it is rebuilt each frame.
/// </summary>
public class SetDirty : MonoBehaviour
{

    public Graphic m_graphic;

    /// <summary>
    /// Reset runs in the editor when the component is added, filling in the Graphic on the same
    /// object.
    /// </summary>
    private void Reset()
    {
        m_graphic = GetComponent<Graphic>();
    }

    // Update is called once per frame
    void Update()
    {
        m_graphic.SetVerticesDirty();
    }
}
