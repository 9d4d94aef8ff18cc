// Stand-in for the Spine runtime (Esoteric Software's spine-unity, not available here): a skeleton whose AnimationState runs in game time each Update.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField] private string _animationName;
        public bool loop;
        public float timeScale = 1f;
        [System.NonSerialized] private Spine.AnimationState m_state;

        public Spine.AnimationState state
        {
            get
            {
                if (!Valid)
                    Initialize(true);
                return m_state;
            }
        }

        public Spine.AnimationState AnimationState
        {
            get { return state; }
        }

        // The name of the animation on track 0; setting it plays that animation with `loop`.
        public string AnimationName
        {
            get
            {
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.animation.Name;
            }
            set
            {
                TrackEntry entry = state.GetCurrent(0);
                if (_animationName == value && entry != null && entry.animation.Name == value && entry.loop == loop)
                    return;
                _animationName = value;
                if (string.IsNullOrEmpty(value))
                    state.ClearTrack(0);
                else
                    state.SetAnimation(0, value, loop);
            }
        }

        protected override bool Valid
        {
            get { return base.Valid && m_state != null; }
        }

        // Builds a fresh skeleton and state (handlers on the old state are dropped) and starts the
        // set animation, if any.
        public override void Initialize(bool overwrite)
        {
            if (!overwrite && Valid)
                return;
            base.Initialize(true);
            m_state = new Spine.AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetAnimationStateData() : new AnimationStateData(Data));
            if (!string.IsNullOrEmpty(_animationName))
                m_state.SetAnimation(0, _animationName, loop);
        }

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }
}
