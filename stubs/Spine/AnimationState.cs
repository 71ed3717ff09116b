// Stand-in for the Spine runtime (namespace Spine): AnimationState, TrackEntry, Skeleton, Animation. The real library isn't available here.
// No skeleton data is read: every animation lasts one second of game time.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        internal Animation(string name) { Name = name; }
        public string Name { get; }
    }

    public class TrackEntry
    {
        internal const float Duration = 1f;
        internal readonly bool loop;
        internal float time;
        internal bool ended;

        internal TrackEntry(string name, bool loop) { Animation = new Animation(name); this.loop = loop; }

        public Animation Animation { get; }

        public event AnimationState.TrackEntryDelegate Complete;

        internal void RaiseComplete() => Complete?.Invoke(this);
    }

    public class Skeleton
    {
        public void SetToSetupPose() { }
        public void SetBonesToSetupPose() { }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        internal AnimationState() { }

        public float TimeScale { get; set; } = 1f;

        /// <summary>Raised for every entry of this state when it completes a cycle (after the entry's own Complete).</summary>
        public event TrackEntryDelegate Complete;

        /// <summary>Any name is accepted, since there is no skeleton data to check it against.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            tracks[trackIndex] = new TrackEntry(animationName, loop);

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out TrackEntry e) ? e : null;

        public void ClearTracks() => tracks.Clear();

        /// <summary>Advances every track by delta * TimeScale. A non-looping entry completes once after a second and then
        /// stays current; a looping one completes at the end of every second.</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            if (delta <= 0f) return;
            foreach (KeyValuePair<int, TrackEntry> kv in new List<KeyValuePair<int, TrackEntry>>(tracks))
            {
                TrackEntry e = kv.Value;
                if (e.ended || GetCurrent(kv.Key) != e) continue;
                float before = e.time;
                e.time += delta;
                // a small allowance keeps 30 frames of 1/30 s from falling short of a second by rounding
                int cycles = (int)((e.time + 1e-4f) / TrackEntry.Duration) - (int)((before + 1e-4f) / TrackEntry.Duration);
                for (int i = 0; i < cycles && GetCurrent(kv.Key) == e && !e.ended; i++)
                {
                    if (!e.loop) e.ended = true;
                    e.RaiseComplete();
                    Complete?.Invoke(e);
                }
            }
        }
    }
}
