using System.Collections.Generic;


namespace UnityEngine.UI
{
    /// <summary>
    /// Extends `Shadow` to draw an outline by adding eight offset copies of the graphic's mesh in
    /// `effectColor`. Four copies sit at the diagonals (±size, ±size) and four on the axes at 1.5 ×
    /// size. Because the untouched copy ends up last in the stream, it is drawn on top.
    /// </summary>
    public class CustomOutline : Shadow
    {
        /// <summary>
        /// `m_size` is the diagonal offset in the Inspector, clamped to 0–15. For example, 3 puts
        /// the diagonals at ±3 and the axis copies at ±4.5.
        /// </summary>
        [Range(0,15)]
        public float m_size = 3;
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!this.IsActive())
                return;
            
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);

            // Pre-sizes the list so that appending copies reallocates less often. A `List` still
            // grows past this capacity if needed.
            int neededCpacity = verts.Count * 5;
            if (verts.Capacity < neededCpacity)
                verts.Capacity = neededCpacity;

            var effectDistance=new Vector2(m_size, m_size);

            int start = 0;
            int end = verts.Count;
            // `ApplyShadowZeroAlloc` appends a fresh copy of the vertices in the range, then
            // recolors and offsets the range itself. Setting `start = end` each time moves the
            // next call onto the newest unshaded copy.
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);
            
            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);
          
            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);

            //增加偏移量
            //add shadow offset
            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, effectDistance.y*1.5f);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x*1.5f, 0);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x*1.5f, 0);
            
            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, -effectDistance.y*1.5f);

            // The helper's existing geometry is replaced by the full stream of eight outline
            // copies followed by the original.
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
      
    }
}
