// Stand-in for the Spine runtime (namespace Spine): animation state with tracks, skeleton, slots and attachments by name.
// There is no skeleton data, so every animation lasts one fixed length (Animation.DefaultDuration).
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public const float DefaultDuration = 1f;
        public Animation(string name) { Name = name; }
        public string Name { get; }
        public float Duration => DefaultDuration;
    }

    public class TrackEntry
    {
        internal TrackEntry(int trackIndex, Animation animation, bool loop) { TrackIndex = trackIndex; Animation = animation; Loop = loop; }
        public int TrackIndex { get; }
        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        public bool IsComplete => TrackTime >= Animation.Duration;
        public event AnimationState.TrackEntryDelegate Complete;
        internal void OnComplete() { Complete?.Invoke(this); }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry(trackIndex, new Animation(animationName), loop);
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        public void ClearTrack(int trackIndex) { if (trackIndex >= 0 && trackIndex < tracks.Count) tracks[trackIndex] = null; }
        public void ClearTracks() { tracks.Clear(); }

        // Advances every track by delta seconds. Complete fires each time an entry reaches the end of its
        // animation: once for a non-looping one (which then holds), at every loop for a looping one.
        public void Update(float delta)
        {
            foreach (var e in tracks.ToArray())
            {
                if (e == null) continue;
                float d = e.Animation.Duration, before = e.TrackTime;
                e.TrackTime += delta;
                bool completed = e.Loop ? (int)(e.TrackTime / d) > (int)(before / d) : before < d && e.TrackTime >= d;
                if (completed && GetCurrent(e.TrackIndex) == e) e.OnComplete();
            }
        }
    }

    public class Attachment { }

    public class Slot
    {
        public float A = 1f;
        public Attachment Attachment { get; set; }
    }

    // Slots and attachments are made on first use of a name, as there is no skeleton data to list them.
    public class Skeleton
    {
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        public float A = 1f;

        public Slot FindSlot(string slotName)
        {
            if (slotName == null) return null;
            if (!slots.TryGetValue(slotName, out var s)) slots[slotName] = s = new Slot();
            return s;
        }

        public Attachment GetAttachment(string slotName, string attachmentName) => attachmentName == null ? null : new Attachment();

        public void SetToSetupPose() { foreach (var s in slots.Values) { s.A = 1f; s.Attachment = null; } }
    }
}
