/*
 * Turns a centreline into a flat green ribbon mesh. LinePath offsets the line to both sides by
 * half the width, adds one quad per segment joining the sides, and writes the vertices, colours
 * and triangles to the mesh made in Awake, which must run first. Each call replaces the previous
 * ribbon.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class MapMesh : MonoBehaviour
{
    private Mesh mapMesh;
    private List<Vector3> vertices;
    private List<Color> colors;
    private List<int> triangles;

    private void Awake()
    {
        GetComponent<MeshFilter>().mesh = mapMesh = new Mesh();
        mapMesh.name = "Hex Mesh";
        vertices = new List<Vector3>();
        colors = new List<Color>();
        triangles = new List<int>();
    }

    public void LinePath(List<Vector3> line, float size)
    {
        mapMesh.Clear();
        vertices.Clear();
        colors.Clear();
        triangles.Clear();

        var leftLine = ZombieTsunami.Utils.GenerateParallePathWithFar(line, -size / 2);
        var rightLine = ZombieTsunami.Utils.GenerateParallePathWithFar(line, size / 2);
        
        // A line of fewer than two points adds no quads here, leaving an empty mesh.
        for (int i = 0; i < line.Count - 1; i++)
        {
            AddQuad(leftLine[i], rightLine[i], leftLine[i + 1], rightLine[i + 1]);
            AddQuadColor(Color.green, Color.green);
        }
        
        // Vertices are set before triangles because Unity rejects triangle indices that point past
        // the vertex array.
        mapMesh.vertices = vertices.ToArray();
        mapMesh.colors = colors.ToArray();
        mapMesh.triangles = triangles.ToArray();
        mapMesh.RecalculateNormals();
    }

    private void AddTriangle(Vector3 v1, Vector3 v2, Vector3 v3)
    {
        int vertexIndex = vertices.Count;
        vertices.Add(v1);
        vertices.Add(v2);
        vertices.Add(v3);
        triangles.Add(vertexIndex);
        triangles.Add(vertexIndex + 1);
        triangles.Add(vertexIndex + 2);
    }

    private void AddTriangleColor(Color color)
    {
        colors.Add(color);
        colors.Add(color);
        colors.Add(color);
    }

    private void AddTriangleColor(Color c1, Color c2, Color c3)
    {
        colors.Add(c1);
        colors.Add(c2);
        colors.Add(c3);
    }

    /// <summary>
    /// Each quad gets four new vertices, none shared with its neighbours; with v1, v2 at the start
    /// edge and v3, v4 at the end, triangles 0-1-2 and 2-1-3 cover it with one winding.
    /// </summary>
    private void AddQuad(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4)
    {
        int vertexIndex = vertices.Count;
        vertices.Add(v1);
        vertices.Add(v2);
        vertices.Add(v3);
        vertices.Add(v4);
        triangles.Add(vertexIndex);
        triangles.Add(vertexIndex + 1);
        triangles.Add(vertexIndex + 2);
        triangles.Add(vertexIndex + 2);
        triangles.Add(vertexIndex + 1);
        triangles.Add(vertexIndex + 3);
    }

    /// <summary>
    /// The first colour goes to the start edge and the second to the end edge, keeping one colour
    /// per vertex.
    /// </summary>
    private void AddQuadColor(Color c1, Color c2)
    {
        colors.Add(c1);
        colors.Add(c1);
        colors.Add(c2);
        colors.Add(c2);
    }

    private void AddQuadColor(Color c1, Color c2, Color c3, Color c4)
    {
        colors.Add(c1);
        colors.Add(c2);
        colors.Add(c3);
        colors.Add(c4);
    }
}
