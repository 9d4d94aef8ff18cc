// Stand-in for the Spine runtime (Esoteric Software's spine-csharp / spine-unity, not available here): a skeleton that keeps its settings, bones at given offsets.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public float a = 1f;
        public bool flipX;
        internal string skin;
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

        public void SetSkin(string skinName)
        {
            skin = skinName;
        }

        // There are no slots to pose.
        public void SetSlotsToSetupPose()
        {
        }

        // Every bone exists, at offset 0 until its world position is set.
        public Bone FindBone(string boneName)
        {
            Bone bone;
            if (!m_bones.TryGetValue(boneName, out bone))
            {
                bone = new Bone(boneName);
                m_bones[boneName] = bone;
            }
            return bone;
        }
    }

    public class Bone
    {
        public readonly string name;
        public float worldX, worldY;

        public Bone(string name)
        {
            this.name = name;
        }
    }

    // spine-unity's SkeletonExtensions, reachable with only `using Spine;`.
    public static class SkeletonExtensions
    {
        public static Vector3 GetWorldPosition(this Bone bone, Transform spineGOTransform)
        {
            return spineGOTransform.position + new Vector3(bone.worldX, bone.worldY, 0f);
        }
    }
}
