// Stand-in for the spine-csharp runtime (Spine; no skeleton files are here): every animation exists and lasts 1 s, events are made on request.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public const float DefaultDuration = 1f;
        public string Name { get; private set; }
        public float Duration { get; set; }
        public Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class EventData
    {
        public string Name { get; private set; }
        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; private set; }
        public float Time { get; private set; }
        public Event(float time, EventData data) { Time = time; Data = data; }
    }

    public class Attachment
    {
        public virtual Attachment Copy() { return (Attachment)MemberwiseClone(); }
    }

    public class Skin
    {
        readonly Dictionary<KeyValuePair<int, string>, Attachment> m_Attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();
        public string Name { get; private set; }
        public Skin(string name) { Name = name; }

        public void SetAttachment(int slotIndex, string name, Attachment attachment) { m_Attachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment; }

        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment a;
            return m_Attachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out a) ? a : null;
        }

        public void AddAttachments(Skin skin) { foreach (var kv in skin.m_Attachments) m_Attachments[kv.Key] = kv.Value; }
        public void Clear() { m_Attachments.Clear(); }
        internal IEnumerable<KeyValuePair<KeyValuePair<int, string>, Attachment>> Entries { get { return m_Attachments; } }
    }

    // Animations and events are created when first asked for; there are no slots.
    public class SkeletonData
    {
        public List<Animation> Animations = new List<Animation>();
        public List<EventData> Events = new List<EventData>();
        public List<Skin> Skins = new List<Skin>();
        public Skin DefaultSkin;

        public SkeletonData() { DefaultSkin = new Skin("default"); Skins.Add(DefaultSkin); }

        /// <summary>
        /// Unlike spine-csharp, which returns null for a name it does not know, this stub adds a
        /// new animation lasting Animation.DefaultDuration, so the lookup never fails.
        /// </summary>
        public Animation FindAnimation(string name)
        {
            Animation a = Animations.Find(x => x.Name == name);
            if (a == null) Animations.Add(a = new Animation(name, Animation.DefaultDuration));
            return a;
        }

        /// <summary>
        /// An unknown name likewise creates and keeps a new EventData here, where spine-csharp
        /// returns null.
        /// </summary>
        public EventData FindEvent(string name)
        {
            EventData e = Events.Find(x => x.Name == name);
            if (e == null) Events.Add(e = new EventData(name));
            return e;
        }

        public Skin FindSkin(string name) { return Skins.Find(x => x.Name == name); }
        /// <summary>
        /// Always -1 in this stub, which has no slots; spine-csharp returns the index of a slot
        /// that exists.
        /// </summary>
        public int FindSlotIndex(string name) { return -1; }
    }

    public class Skeleton
    {
        internal object owner;
        public SkeletonData Data { get; private set; }
        public Skin Skin { get; set; }
        public Skeleton(SkeletonData data) { Data = data; }
        public void SetSkin(Skin newSkin) { Skin = newSkin; }
        public int FindSlotIndex(string slotName) { return Data.FindSlotIndex(slotName); }
        // No bones or slots are posed here, so there is nothing to reset.
        public void SetToSetupPose() { }
        public void SetSlotsToSetupPose() { }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; }
        public float TrackTime { get; set; }
        public float Delay { get; set; }
        public TrackEntry Next { get; internal set; }
        public event AnimationState.TrackEntryDelegate Complete;
        public event AnimationState.TrackEntryEventDelegate Event;
        internal void OnComplete() { if (Complete != null) Complete(this); }
        internal void OnEvent(Event e) { if (Event != null) Event(this, e); }
    }

    // Each animation raises, at half its length, one Event per EventData of the skeleton data, and Complete at
    // its end (every loop when looping); a queued entry starts when the current one reaches its delay.
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        internal object owner;
        readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();
        public SkeletonData Data { get; private set; }
        public float TimeScale { get; set; }
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        public AnimationState(SkeletonData data) { Data = data; TimeScale = 1; }

        public TrackEntry GetCurrent(int trackIndex) { return trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry e = NewEntry(trackIndex, animationName, loop);
            while (m_Tracks.Count <= trackIndex) m_Tracks.Add(null);
            m_Tracks[trackIndex] = e;
            return e;
        }

        // delay <= 0 is counted from the end of the last queued animation, as Spine does.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.Delay = delay;
                return first;
            }
            while (last.Next != null) last = last.Next;
            TrackEntry e = NewEntry(trackIndex, animationName, loop);
            float d = last.Animation.Duration;
            if (delay <= 0) delay += last.Loop ? d * (1 + (int)(last.TrackTime / d)) : Math.Max(d, last.TrackTime);
            e.Delay = delay;
            last.Next = e;
            return e;
        }

        public void ClearTracks() { m_Tracks.Clear(); }

        /// <summary>
        /// No timeline is applied and the skeleton is untouched; this returns true whenever any
        /// track holds an entry, while spine-csharp poses the skeleton from the tracks.
        /// </summary>
        public bool Apply(Skeleton skeleton) { return m_Tracks.Exists(t => t != null); }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < m_Tracks.Count; i++)
            {
                TrackEntry e = m_Tracks[i];
                if (e == null) continue;
                float d = delta * e.TimeScale;
                if (e.Delay > 0) // a track's first entry added with a delay waits it out
                {
                    e.Delay -= d;
                    if (e.Delay > 0) continue;
                    d = -e.Delay; e.Delay = 0;
                }
                float from = e.TrackTime;
                e.TrackTime += d;
                TrackEntry next = e.Next;
                float to = next != null ? Math.Min(e.TrackTime, next.Delay) : e.TrackTime;
                Raise(i, e, from, to);
                if (next == null || GetCurrent(i) != e || e.TrackTime < next.Delay) continue;
                float over = e.TrackTime - next.Delay;
                next.Delay = 0;
                next.TrackTime = over;
                m_Tracks[i] = next;
                Raise(i, next, 0, over);
            }
        }

        TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
        {
            // Only a null name throws here; spine-csharp's name-based SetAnimation and
            // AddAnimation throw for an animation that is not found, which this stub creates
            // instead.
            if (animationName == null) throw new ArgumentNullException("animationName");
            return new TrackEntry { Animation = Data.FindAnimation(animationName), TrackIndex = trackIndex, Loop = loop, TimeScale = 1 };
        }

        // Raises the half-length events (odd marks) and completions (even marks) in (from, to].
        void Raise(int track, TrackEntry e, float from, float to)
        {
            float half = e.Animation.Duration / 2;
            if (half <= 0) return;
            for (int m = (int)Math.Floor(from / half) + 1; m * half <= to && (e.Loop || m <= 2); m++)
            {
                if (GetCurrent(track) != e) return;
                if (m % 2 == 1)
                {
                    foreach (EventData data in Data.Events.ToArray())
                    {
                        Event ev = new Event(m * half, data);
                        e.OnEvent(ev);
                        if (Event != null) Event(e, ev);
                    }
                }
                else
                {
                    e.OnComplete();
                    if (Complete != null) Complete(e);
                }
            }
        }
    }
}
