// Stand-in for UnityEngine's legacy Animation and AnimationState (Unity engine, not available here): no clips run; the component keeps one state per clip name and records which ones were played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        // A clip the placeholder art does not list is made on first use.
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!m_states.TryGetValue(name, out s))
                {
                    s = new AnimationState();
                    m_states[name] = s;
                }
                return s;
            }
        }

        public bool Play(string animation)
        {
            foreach (AnimationState s in m_states.Values)
                s.enabled = false;
            AnimationState st = this[animation];
            st.enabled = true;
            st.normalizedTime = 0f;
            return true;
        }

        // Fading needs no time here: the clip simply becomes the playing one.
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void Stop()
        {
            foreach (AnimationState s in m_states.Values)
                s.enabled = false;
        }
    }

    public class AnimationState
    {
        public bool enabled;
        public float normalizedTime;
        public float normalizedSpeed = 1f;
        public float weight;
        public int layer;
        public WrapMode wrapMode;
    }
}
