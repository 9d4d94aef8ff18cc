// Stand-in for the Spine runtime (Esoteric Software's spine-csharp / spine-unity, not available here): a skeleton that keeps its settings, bones at its origin.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public float a = 1f;
        public bool flipX;
        // The component that built this skeleton (a copied component must build its own).
        internal object owner;
        private readonly Dictionary<string, Bone> m_bones = new Dictionary<string, Bone>();

        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; }

        public bool FlipX
        {
            get { return flipX; }
            set { flipX = value; }
        }

        // There are no skins to show or slots to pose.
        public void SetSkin(string skinName)
        {
        }

        public void SetSlotsToSetupPose()
        {
        }

        // Every bone exists, at the skeleton's origin.
        public Bone FindBone(string boneName)
        {
            Bone bone;
            if (!m_bones.TryGetValue(boneName, out bone))
            {
                bone = new Bone();
                m_bones[boneName] = bone;
            }
            return bone;
        }
    }

    public class Bone
    {
    }

    // spine-unity's SkeletonExtensions, reachable with only `using Spine;`.
    public static class SkeletonExtensions
    {
        public static Vector3 GetWorldPosition(this Bone bone, Transform spineGOTransform)
        {
            return spineGOTransform.position;
        }
    }
}
