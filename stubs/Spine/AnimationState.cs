// Stand-in for the Spine runtime (spine-csharp 3.8 API shape): AnimationState tracks, queued TrackEntries and their events.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// Plays animations on numbered tracks. Each track has a current entry and a queue (TrackEntry.Next).
    /// Update advances track times and raises Start / Interrupt / End / Complete (entry handlers first, then the state's).
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        static readonly Animation EmptyAnimation = new Animation("<empty>", 0f);

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Start, Interrupt, End, Complete;

        public AnimationState(SkeletonData data)
        {
            this.data = data ?? throw new ArgumentNullException(nameof(data), "data cannot be null.");
        }

        /// <summary>Multiplies every track's delta time.</summary>
        public float TimeScale { get; set; } = 1f;

        /// <summary>The track's current entry, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex) => trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => SetAnimation(trackIndex, Find(animationName), loop);

        /// <summary>Replaces the track's current entry (which is interrupted and ends) and drops its queue.</summary>
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation), "animation cannot be null.");
            TrackEntry current = GetCurrent(trackIndex);
            if (current != null)
            {
                current.Next = null;
                tracks[trackIndex] = null;
                Raise(current, EventKind.Interrupt);
                Raise(current, EventKind.End);
            }
            var entry = new TrackEntry(trackIndex, animation, loop);
            SetCurrent(entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
            => AddAnimation(trackIndex, Find(animationName), loop, delay);

        /// <summary>
        /// Queues after the last entry of the track (plays at once on an empty track). The delay counts on the previous
        /// entry's track time; delay &lt;= 0 means that entry's end (end of its current loop) plus delay.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation), "animation cannot be null.");
            var entry = new TrackEntry(trackIndex, animation, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(entry);
            }
            else
            {
                while (last.Next != null) last = last.Next;
                last.Next = entry;
                if (delay <= 0f)
                {
                    float duration = last.Animation.Duration;
                    if (duration > 0f)
                        delay += last.Loop ? duration * (1 + (int)(last.TrackTime / duration)) : Math.Max(duration, last.TrackTime);
                    else
                        delay = last.TrackTime;
                }
            }
            entry.Delay = delay;
            return entry;
        }

        /// <summary>Queues the empty animation ("&lt;empty&gt;", duration 0).</summary>
        public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay)
        {
            if (delay <= 0f) delay -= mixDuration;
            TrackEntry entry = AddAnimation(trackIndex, EmptyAnimation, false, delay);
            entry.MixDuration = mixDuration;
            return entry;
        }

        /// <summary>Ends the track's current entry and drops its queue.</summary>
        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            current.Next = null;
            tracks[trackIndex] = null;
            Raise(current, EventKind.End);
        }

        /// <summary>Advances every track by delta * TimeScale * entry.TimeScale; queued entries take over when due.</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null) continue;
                float d = delta * current.TimeScale;
                if (current.Delay > 0f)
                {
                    current.Delay -= d;
                    if (current.Delay > 0f) continue;
                    d = -current.Delay;
                    current.Delay = 0f;
                }
                Advance(current, d);
                while (tracks[i] == current && current.Next != null && current.TrackTime >= current.Next.Delay)
                {
                    TrackEntry next = current.Next;
                    float over = current.TimeScale == 0f ? 0f : (current.TrackTime - next.Delay) / current.TimeScale;
                    current.Next = null;
                    next.Delay = 0f;
                    tracks[i] = next;
                    Raise(current, EventKind.Interrupt);
                    Raise(current, EventKind.End);
                    if (tracks[i] != next) break;
                    Raise(next, EventKind.Start);
                    if (tracks[i] != next) break;
                    Advance(next, over * next.TimeScale);
                    current = next;
                }
            }
        }

        /// <summary>Poses the skeleton (nothing to pose in this stand-in).</summary>
        public bool Apply(Skeleton skeleton)
        {
            if (skeleton == null) throw new ArgumentNullException(nameof(skeleton), "skeleton cannot be null.");
            return true;
        }

        Animation Find(string animationName)
        {
            Animation a = data.FindAnimation(animationName);
            if (a == null) throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            return a;
        }

        void SetCurrent(TrackEntry entry)
        {
            while (tracks.Count <= entry.TrackIndex) tracks.Add(null);
            tracks[entry.TrackIndex] = entry;
            Raise(entry, EventKind.Start);
        }

        /// <summary>Moves the entry's time on and raises Complete for each loop end passed (once for a non-looping entry).</summary>
        void Advance(TrackEntry entry, float d)
        {
            float from = entry.TrackTime, to = from + d, duration = entry.Animation.Duration;
            entry.TrackTime = to;
            if (duration <= 0f)
            {
                if (!entry.m_Completed) { entry.m_Completed = true; Raise(entry, EventKind.Complete); }
                return;
            }
            if (entry.Loop)
            {
                int loops = (int)Math.Floor(to / duration) - (int)Math.Floor(from / duration);
                for (int k = 0; k < loops && entry.TrackIndex < tracks.Count && tracks[entry.TrackIndex] == entry; k++)
                    Raise(entry, EventKind.Complete);
            }
            else if (from < duration && to >= duration)
            {
                entry.m_Completed = true;
                Raise(entry, EventKind.Complete);
            }
        }

        enum EventKind { Start, Interrupt, End, Complete }

        void Raise(TrackEntry entry, EventKind kind)
        {
            switch (kind)
            {
                case EventKind.Start: entry.OnStart(); Start?.Invoke(entry); break;
                case EventKind.Interrupt: entry.OnInterrupt(); Interrupt?.Invoke(entry); break;
                case EventKind.End: entry.OnEnd(); End?.Invoke(entry); break;
                case EventKind.Complete: entry.OnComplete(); Complete?.Invoke(entry); break;
            }
        }
    }

    /// <summary>One animation played on a track: its time, speed, delay and the entry queued after it.</summary>
    public class TrackEntry
    {
        internal bool m_Completed;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; }
        public int TrackIndex { get; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        /// <summary>Seconds played (scaled by the time scales) since the entry became current.</summary>
        public float TrackTime { get; set; }
        /// <summary>Seconds to wait: before starting when current, or (when queued) on the previous entry's track time.</summary>
        public float Delay { get; set; }
        public float MixDuration { get; set; }
        /// <summary>The entry queued after this one, or null.</summary>
        public TrackEntry Next { get; internal set; }

        /// <summary>True once the track time reaches the duration (the end of the first loop).</summary>
        public bool IsComplete => TrackTime >= Animation.Duration;

        public event AnimationState.TrackEntryDelegate Start, Interrupt, End, Complete;

        internal void OnStart() => Start?.Invoke(this);
        internal void OnInterrupt() => Interrupt?.Invoke(this);
        internal void OnEnd() => End?.Invoke(this);
        internal void OnComplete() => Complete?.Invoke(this);

        public override string ToString() => Animation.Name;
    }
}
