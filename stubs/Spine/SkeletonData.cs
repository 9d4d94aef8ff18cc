// Stand-in for the Spine runtime (Esoteric Software's spine-csharp, not available here): skeleton data as placeholder art, animations with a duration and named events.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        public List<Animation> Animations = new List<Animation>();

        // An animation the data does not list lasts 1 s and has no events.
        public Animation FindAnimation(string animationName)
        {
            foreach (Animation animation in Animations)
                if (animation.Name == animationName)
                    return animation;
            return new Animation(animationName, 1f);
        }
    }

    public class Animation
    {
        public float duration;
        // Sorted by time.
        internal readonly List<Event> events = new List<Event>();

        public Animation(string name, float duration)
        {
            Name = name;
            this.duration = duration;
        }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class EventData
    {
        public string name;

        public EventData(string name)
        {
            this.name = name;
        }
    }

    public class Event
    {
        public Event(EventData data, float time)
        {
            Data = data;
            Time = time;
        }

        public EventData Data { get; }
        public float Time { get; }

        public override string ToString()
        {
            return Data.name;
        }
    }
}
