// Stand-in for UnityEngine.UI's BaseMeshEffect, Shadow and Outline (Unity engine, not available here): mesh effects that add shifted, recoloured copies of a graphic's vertices. No renderer calls ModifyMesh here; the vertex work is real.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set { m_EffectDistance = value; }
        }

        // Each vertex in start..end-1 is appended again unchanged, and its own slot becomes the copy moved by (x, y) in color
        // (alpha scaled by the vertex's alpha): shadows come first, so the originals are drawn on top.
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex v = verts[i];
                verts.Add(v);
                Color32 c = color;
                c.a = (byte)(c.a * v.color.a / 255);
                v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
                v.color = c;
                verts[i] = v;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            ApplyShadowZeroAlloc(verts, effectColor, 0, verts.Count, m_EffectDistance.x, m_EffectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }

    // Four shadows, one toward each diagonal.
    public class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            Vector2 d = effectDistance;
            int count = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, 0, count, d.x, d.y);
            ApplyShadowZeroAlloc(verts, effectColor, count, 2 * count, d.x, -d.y);
            ApplyShadowZeroAlloc(verts, effectColor, 2 * count, 3 * count, -d.x, d.y);
            ApplyShadowZeroAlloc(verts, effectColor, 3 * count, 4 * count, -d.x, -d.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
