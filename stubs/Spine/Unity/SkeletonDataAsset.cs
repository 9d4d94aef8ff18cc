// Stand-in for the Spine runtime (Esoteric Software's spine-unity, not available here): placeholder art, a list of animations (name, duration, named events at given times) the host fills.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [System.NonSerialized] private SkeletonData m_skeletonData = new SkeletonData();
        [System.NonSerialized] private AnimationStateData m_stateData;

        // Host API: lists an animation, e.g. AddAnimation("launch", 0.8f, ("hit", 0.5f)).
        public SkeletonDataAsset AddAnimation(string animationName, float duration, params (string name, float time)[] events)
        {
            Spine.Animation animation = new Spine.Animation(animationName, duration);
            foreach ((string name, float time) in events)
                animation.events.Add(new Spine.Event(new EventData(name), time));
            animation.events.Sort((x, y) => x.Time.CompareTo(y.Time));
            m_skeletonData.Animations.Add(animation);
            return this;
        }

        public SkeletonData GetSkeletonData(bool quiet)
        {
            return m_skeletonData;
        }

        public AnimationStateData GetAnimationStateData()
        {
            if (m_stateData == null)
                m_stateData = new AnimationStateData(m_skeletonData);
            return m_stateData;
        }
    }
}
