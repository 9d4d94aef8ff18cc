// Stand-in for UnityEngine.UI.VertexHelper and UnityEngine.UIVertex (Unity engine, not available here): a graphic's mesh kept as a triangle stream of vertices.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Stream = new List<UIVertex>();

        public void Clear()
        {
            m_Stream.Clear();
        }

        // Fills stream with the mesh's vertices, three per triangle.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(m_Stream);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            m_Stream.AddRange(verts);
        }
    }
}
