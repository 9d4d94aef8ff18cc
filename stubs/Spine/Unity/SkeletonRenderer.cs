// Stand-in for the Spine runtime (Esoteric Software's spine-unity, not available here): the component that builds a Skeleton from its SkeletonDataAsset; it draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [System.NonSerialized] protected Skeleton m_skeleton;

        // Without an asset the component gets empty placeholder data (every animation lasts 1 s).
        private static readonly SkeletonData s_emptyData = new SkeletonData();

        // Built on first use or in Awake; rebuilt when the asset changes or when the skeleton was
        // built for another component (a copy made by Instantiate gets its own).
        public Skeleton skeleton
        {
            get
            {
                if (!Valid)
                    Initialize(true);
                return m_skeleton;
            }
        }

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        protected SkeletonData Data
        {
            get { return skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : s_emptyData; }
        }

        protected virtual bool Valid
        {
            get { return m_skeleton != null && ReferenceEquals(m_skeleton.owner, this) && m_skeleton.Data == Data; }
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (!overwrite && Valid)
                return;
            m_skeleton = new Skeleton(Data);
            m_skeleton.owner = this;
        }
    }
}
