// Stand-in for UnityEngine.UI mesh effects: BaseMeshEffect, VertexHelper and UIVertex.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Color32 color;
    }

    public class VertexHelper
    {
        /// <summary>
        /// Nothing here adds vertices, so the count stays zero; Unity's VertexHelper is filled from
        /// a mesh or by AddVert.
        /// </summary>
        readonly List<UIVertex> verts = new List<UIVertex>();
        public int currentVertCount => verts.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
