// Stand-in for the UI gradient helpers (UIGradientUtils) that the text gradient mesh effect uses.
using UnityEngine;

public static class UIGradientUtils
{
    // An affine 2D map: (x, y) -> (m00 x + m01 y + m02, m10 x + m11 y + m12).
    public struct Matrix2x3
    {
        public float m00, m01, m02, m10, m11, m12;
        public Matrix2x3(float m00, float m01, float m02, float m10, float m11, float m12)
        { this.m00 = m00; this.m01 = m01; this.m02 = m02; this.m10 = m10; this.m11 = m11; this.m12 = m12; }
        public static Vector2 operator *(Matrix2x3 m, Vector2 v) => new Vector2(m.m00 * v.x + m.m01 * v.y + m.m02, m.m10 * v.x + m.m11 * v.y + m.m12);
    }

    // The corners of a unit quad in a quad's vertex order: top left, top right, bottom right, bottom left.
    public static readonly Vector2[] VerticePositions = { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };

    // The unit direction of an angle in degrees.
    public static Vector2 RotationDir(float angle)
    {
        float rad = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
    }

    // Maps a point of rect to gradient space: the rect's centre goes to (0.5, 0.5); x runs along dir and y
    // across it, one rect size per unit, so for angle 0 y goes from 0 at the bottom to 1 at the top.
    public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
    {
        float cos = dir.x, sin = dir.y, w = rect.width, h = rect.height, cx = rect.center.x, cy = rect.center.y;
        return new Matrix2x3(cos / w, sin / h, 0.5f - cos * cx / w - sin * cy / h,
                             -sin / w, cos / h, 0.5f + sin * cx / w - cos * cy / h);
    }
}
