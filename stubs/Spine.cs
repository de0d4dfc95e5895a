// Plain stand-in for the Spine runtime: nothing is drawn. Each animation lasts the placeholder
// skeleton data's `duration` (scaled time); Complete is raised at each loop end (once at the end
// when not looping), and the events that the data lists for that animation are raised at mid-loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry entry);
    public delegate void TrackEntryEventDelegate(TrackEntry entry, Event e);

    public class EventData
    {
        public string Name { get; }
        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; }
        public Event(EventData data) { Data = data; }
    }

    public class TrackEntry
    {
        internal string animationName;
        internal bool loop;
        internal float time;
        internal bool ended;
    }

    public class AnimationState
    {
        internal TrackEntry current;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            current = new TrackEntry { animationName = animationName, loop = loop };

        internal void Update(float dt, Unity.SkeletonDataAsset data)
        {
            var e = current;
            if (e == null || e.ended) return;
            float duration = data != null && data.duration > 0 ? data.duration : 1f, half = duration / 2;
            string[] names = data?.events?.Find(a => a.animation == e.animationName)?.names;
            float from = e.time;
            e.time += dt;
            while (true)
            {
                if (from < half && e.time >= half && names != null)
                    foreach (var n in names)
                    {
                        Event?.Invoke(e, new Spine.Event(new EventData(n)));
                        if (current != e) return;
                    }
                if (e.time < duration) return;
                Complete?.Invoke(e);
                if (current != e) return;
                if (!e.loop) { e.ended = true; return; }
                e.time -= duration;
                from = 0;
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] Spine.AnimationState state;
        public Spine.AnimationState AnimationState => state ??= new Spine.AnimationState();
        public string AnimationName => state?.current?.animationName;

        void Update() => AnimationState.Update(Time.deltaTime, skeletonDataAsset);
    }

    // The placeholder skeleton data: how long each animation lasts and which events it raises.
    public class SkeletonDataAsset : ScriptableObject
    {
        public float duration = 1f;
        public List<AnimationEvents> events = new List<AnimationEvents>();

        [Serializable]
        public class AnimationEvents
        {
            public string animation;
            public string[] names;
        }
    }

    public class SpineAnimation : Attribute { }
    public class SpineEvent : Attribute { }
    public class SpineSlot : Attribute { }
}
