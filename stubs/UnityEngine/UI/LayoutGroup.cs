// Stand-in for UnityEngine.UI's LayoutGroup, HorizontalOrVerticalLayoutGroup, HorizontalLayoutGroup, LayoutRebuilder and UnityEngine.RectOffset (Unity engine, not available here): layout settings are held; no layout is computed.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Right;

        public int right { get { return m_Right; } set { m_Right = value; } }
    }
}

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public static class LayoutRebuilder
    {
        // No layout is computed here, so there is nothing to rebuild.
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
