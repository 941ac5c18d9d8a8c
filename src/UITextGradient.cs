/*
 * Mesh effect that multiplies each UI vertex color by a two-color gradient running along m_angle.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Text Gradient")]
public class UITextGradient : BaseMeshEffect
{
    [Range(-180, 180)]
    public float m_angle;

    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (enabled)
        {
            var rectTransform = graphic.rectTransform;
            var rect = rectTransform.rect;
            var dir = UIGradientUtils.RotationDir(m_angle);

            var localPositionMatrix = UIGradientUtils.LocalPositionMatrix(new Rect(0f, 0f, 1f, 1f), dir);

            UIVertex vertex = new UIVertex();
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);

                // Vertices are mapped to corners with i % 4, so each group of four vertices, such
                // as one glyph quad, gets the full gradient on its own rather than one gradient
                // across the whole rect.
                var position = UIGradientUtils.VerticePositions[i % 4];
                var localPosition = localPositionMatrix * position;

                // A y of 0 gives m_color2 and a y of 1 gives m_color1. Multiplying keeps the
                // existing vertex tint.
                vertex.color *= Color.Lerp(m_color2, m_color1, localPosition.y);
                vh.SetUIVertex(vertex, i);
            }
        }
    }
}
