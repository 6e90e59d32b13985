// Stand-in for the Spine runtime (spine-unity): SkeletonAnimation with an AnimationState whose entries advance over frames and raise Complete; nothing is drawn.
// Spine's Animation class is named SpineAnimation here, so that files importing both Spine and UnityEngine keep Animation as Unity's.
// The skeleton data (art) is missing here: an animation asked for by name lasts DefaultDuration seconds unless the skeleton has it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class SpineAnimation
    {
        public string Name { get; private set; }
        public float Duration { get; set; }

        public SpineAnimation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }
    }

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public SpineAnimation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; }
        public float Delay { get; set; }
        public bool IsComplete { get { return Animation.Duration <= 0f ? TrackTime >= 0f : TrackTime >= Animation.Duration; } }

        internal int completions;

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate End;
        public event AnimationState.TrackEntryDelegate Complete;

        internal void RaiseStart() { if (Start != null) Start(this); }
        internal void RaiseEnd() { if (End != null) End(this); }
        internal void RaiseComplete() { if (Complete != null) Complete(this); }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;

        public float TimeScale = 1f;

        readonly Dictionary<string, SpineAnimation> animations;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly List<TrackEntry> started = new List<TrackEntry>();

        public AnimationState(Dictionary<string, SpineAnimation> animations)
        {
            this.animations = animations;
        }

        SpineAnimation Find(string animationName)
        {
            SpineAnimation a;
            if (!animations.TryGetValue(animationName, out a))
            {
                a = new SpineAnimation(animationName, Spine.Unity.SkeletonAnimation.DefaultDuration);
                animations[animationName] = a;
            }
            return a;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, Find(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, SpineAnimation animation, bool loop)
        {
            // Replacing an entry here only raises End on it, at once, whereas the Spine runtime
            // raises Interrupt on the old entry and may keep it for mixing before its End.
            ClearTrack(trackIndex);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, Animation = animation, Loop = loop, TimeScale = 1f };
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            // Any index outside the list, negative ones included, gives null here, while the Spine
            // runtime returns null only past the end and throws on a negative index.
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry old = GetCurrent(trackIndex);
            if (old == null) return;
            tracks[trackIndex] = null;
            started.Remove(old);
            old.RaiseEnd();
            if (End != null) End(old);
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
        }

        // Advances every track by delta seconds, raising Start once and Complete at each end of the animation.
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null) continue;
                if (!started.Contains(e))
                {
                    started.Add(e);
                    e.RaiseStart();
                    if (Start != null) Start(e);
                    if (tracks[i] != e) continue;
                }
                e.TrackTime += delta * TimeScale * e.TimeScale;
                float duration = e.Animation.Duration;
                if (duration <= 0f)
                {
                    if (e.completions > 0) continue;
                    e.completions = 1;
                    e.RaiseComplete();
                    if (Complete != null) Complete(e);
                    continue;
                }
                int done = (int)(e.TrackTime / duration);
                if (!e.Loop) done = Math.Min(done, 1);
                while (e.completions < done && tracks[i] == e)
                {
                    e.completions++;
                    e.RaiseComplete();
                    if (Complete != null) Complete(e);
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        // How long an animation that the missing skeleton data would define lasts here.
        public static float DefaultDuration = 1f;

        [SerializeField] string _animationName;
        public bool loop;
        public float timeScale = 1f;

        readonly Dictionary<string, Spine.SpineAnimation> animations = new Dictionary<string, Spine.SpineAnimation>();
        Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null) state = new Spine.AnimationState(animations);
                return state;
            }
        }

        public string AnimationName
        {
            get
            {
                TrackEntry entry = AnimationState.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                _animationName = value;
                if (string.IsNullOrEmpty(value))
                {
                    AnimationState.ClearTrack(0);
                    return;
                }
                TrackEntry entry = AnimationState.GetCurrent(0);
                if (entry != null && entry.Animation.Name == value) return;
                AnimationState.SetAnimation(0, value, loop);
            }
        }

        void Start()
        {
            if (!string.IsNullOrEmpty(_animationName) && AnimationState.GetCurrent(0) == null) AnimationState.SetAnimation(0, _animationName, loop);
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }
}
