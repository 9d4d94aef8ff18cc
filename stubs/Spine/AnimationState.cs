// Stand-in for the Spine runtime (Esoteric Software's spine-csharp, not available here): tracks of animation entries that run in time and fire Start, End, Complete and Event.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationStateData
    {
        public SkeletonData skeletonData;

        public AnimationStateData(SkeletonData skeletonData)
        {
            this.skeletonData = skeletonData;
        }
    }

    public class TrackEntry
    {
        public Animation animation;
        public int trackIndex;
        public bool loop;
        internal float delay;
        internal float trackTime;
        internal bool applied;
        internal TrackEntry next;

        public event AnimationState.TrackEntryDelegate Start, End, Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        public Animation Animation
        {
            get { return animation; }
        }

        internal void Fire(int kind, Event e)
        {
            switch (kind)
            {
                case AnimationState.StartKind: Start?.Invoke(this); break;
                case AnimationState.EndKind: End?.Invoke(this); break;
                case AnimationState.CompleteKind: Complete?.Invoke(this); break;
                default: Event?.Invoke(this, e); break;
            }
        }

        public override string ToString()
        {
            return animation == null ? "<none>" : animation.Name;
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        internal const int StartKind = 0, EndKind = 1, CompleteKind = 2, EventKind = 3;

        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;

        private readonly List<TrackEntry> m_tracks = new List<TrackEntry>();
        // Callbacks are queued and sent after the tracks are consistent, as Spine does; a callback
        // that changes the tracks adds its own callbacks to the end of the queue.
        private readonly List<(int kind, TrackEntry entry, Event e)> m_queue = new List<(int, TrackEntry, Event)>();
        private bool m_draining;

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        public AnimationStateData Data { get; }
        public float TimeScale { get; set; } = 1f;

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
        }

        // Replaces the track's entry (and drops what was queued after it); the old entry ends.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = NewEntry(trackIndex, animationName, loop);
            TrackEntry current = GetCurrent(trackIndex);
            if (current != null)
                Enqueue(EndKind, current, null);
            m_tracks[trackIndex] = entry;
            Enqueue(StartKind, entry, null);
            Drain();
            return entry;
        }

        // Queues an entry after the track's last one. A delay <= 0 starts it when the last entry
        // ends (a looping one: at the end of its current loop); a delay > 0 counts from the last
        // entry's start.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = NewEntry(trackIndex, animationName, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                m_tracks[trackIndex] = entry;
                Enqueue(StartKind, entry, null);
                Drain();
            }
            else
            {
                while (last.next != null)
                    last = last.next;
                last.next = entry;
                if (delay <= 0f)
                {
                    float duration = last.animation.duration;
                    if (duration <= 0f)
                        delay = 0f;
                    else if (last.loop)
                        delay += duration * (1 + (int)(last.trackTime / duration));
                    else
                        delay += duration;
                }
            }
            entry.delay = delay;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
                return;
            m_tracks[trackIndex] = null;
            Enqueue(EndKind, current, null);
            Drain();
        }

        // Runs every track forward by delta seconds (times TimeScale).
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < m_tracks.Count; i++)
            {
                TrackEntry current = m_tracks[i];
                if (current == null)
                    continue;
                float d = delta;
                if (current.delay > 0f)
                {
                    current.delay -= d;
                    if (current.delay > 0f)
                        continue;
                    d = -current.delay;
                    current.delay = 0f;
                }
                // A queued entry takes over once the current one's time reaches its delay.
                while (current.next != null && current.trackTime + d >= current.next.delay)
                {
                    TrackEntry next = current.next;
                    float used = Math.Max(0f, next.delay - current.trackTime);
                    Advance(current, used);
                    d -= used;
                    next.delay = 0f;
                    m_tracks[i] = next;
                    Enqueue(EndKind, current, null);
                    Enqueue(StartKind, next, null);
                    current = next;
                }
                Advance(current, d);
            }
            Drain();
        }

        private TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
        {
            while (m_tracks.Count <= trackIndex)
                m_tracks.Add(null);
            TrackEntry entry = new TrackEntry();
            entry.animation = Data.skeletonData.FindAnimation(animationName);
            entry.trackIndex = trackIndex;
            entry.loop = loop;
            return entry;
        }

        // Moves the entry's time on by d, queueing the events it passes and a Complete at the end
        // of each loop (a non-looping entry completes once, then holds).
        private void Advance(TrackEntry entry, float d)
        {
            // -1: events at time 0 fire on the entry's first update.
            float from = entry.applied ? entry.trackTime : -1f;
            entry.applied = true;
            entry.trackTime += d;
            float to = entry.trackTime, duration = entry.animation.duration;
            if (!entry.loop || duration <= 0f)
            {
                QueueEvents(entry, from, Math.Min(to, duration));
                if (from < duration && to >= duration)
                    Enqueue(CompleteKind, entry, null);
                return;
            }
            int first = from < 0f ? 0 : (int)(from / duration);
            for (int k = first; ; k++)
            {
                QueueEvents(entry, k == first ? from - k * duration : -1f, Math.Min(to - k * duration, duration));
                if (to < (k + 1) * duration)
                    break;
                Enqueue(CompleteKind, entry, null);
            }
        }

        private void QueueEvents(TrackEntry entry, float after, float upTo)
        {
            foreach (Event e in entry.animation.events)
                if (e.Time > after && e.Time <= upTo)
                    Enqueue(EventKind, entry, e);
        }

        private void Enqueue(int kind, TrackEntry entry, Event e)
        {
            m_queue.Add((kind, entry, e));
        }

        // Sends the queued callbacks: the entry's own first, then the state's.
        private void Drain()
        {
            if (m_draining)
                return;
            m_draining = true;
            try
            {
                while (m_queue.Count > 0)
                {
                    (int kind, TrackEntry entry, Event e) = m_queue[0];
                    m_queue.RemoveAt(0);
                    entry.Fire(kind, e);
                    switch (kind)
                    {
                        case StartKind: Start?.Invoke(entry); break;
                        case EndKind: End?.Invoke(entry); break;
                        case CompleteKind: Complete?.Invoke(entry); break;
                        default: Event?.Invoke(entry, e); break;
                    }
                }
            }
            finally
            {
                m_draining = false;
            }
        }
    }
}
