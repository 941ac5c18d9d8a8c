// The game's small helpers for the map editor and paths: make a folder, the nearest point on a segment,
// and a polyline shifted sideways in the x-y plane.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ZombieTsunami
{
    public static class Utils
    {
        public static void CheckPath(string dir)
        {
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
        }

        public static Vector2 GetClosestPoint(Vector2 a, Vector2 b, Vector2 p)
        {
            float dx = b.x - a.x, dy = b.y - a.y, len2 = dx * dx + dy * dy;
            float t = len2 > 0 ? ((p.x - a.x) * dx + (p.y - a.y) * dy) / len2 : 0f;
            t = Math.Max(0f, Math.Min(1f, t));
            return new Vector2(a.x + dx * t, a.y + dy * t);
        }

        /// Each point moves by far along the left normal of its neighbours' direction (negative far: right side).
        public static List<Vector3> GenerateParallePathWithFar(List<Vector3> line, float far)
        {
            var result = new List<Vector3>(line.Count);
            for (int i = 0; i < line.Count; i++)
            {
                Vector3 prev = line[Math.Max(i - 1, 0)], next = line[Math.Min(i + 1, line.Count - 1)];
                float dx = next.x - prev.x, dy = next.y - prev.y, len = (float)Math.Sqrt(dx * dx + dy * dy);
                if (len > 0) { dx /= len; dy /= len; }
                result.Add(new Vector3(line[i].x - dy * far, line[i].y + dx * far, line[i].z));
            }
            return result;
        }
    }
}
