// Stands in for the Spine runtime (spine-csharp: AnimationState, TrackEntry) and spine-unity's
// SkeletonAnimation, with the pre-3.5 event signature the game uses. There are no skeleton files
// here: every animation lasts AnimationLength seconds; Complete is raised at the end of each loop.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public string Animation { get; internal set; }
        public bool Loop { get; set; }
        public float Time { get; internal set; }
        internal int completed;
    }

    public class AnimationState
    {
        public const float AnimationLength = 1f;
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
        public event CompleteDelegate Complete;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var e = new TrackEntry { Animation = animationName, Loop = loop };
            tracks[trackIndex] = e;
            return e;
        }
        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;
        public void ClearTrack(int trackIndex) => tracks.Remove(trackIndex);

        /// <summary>Advances every track; a track passing the end of its animation raises Complete (a looping one at every loop).</summary>
        public void Update(float delta)
        {
            foreach (var kv in new List<KeyValuePair<int, TrackEntry>>(tracks))
            {
                var e = kv.Value;
                if (!e.Loop && e.completed > 0) continue;
                e.Time += delta;
                while (e.Time >= AnimationLength * (e.completed + 1) && (e.Loop || e.completed == 0) && GetCurrent(kv.Key) == e)
                { e.completed++; Complete?.Invoke(this, kv.Key, e.completed); }
            }
        }

        /// <summary>The name of the animation on track 0.</summary>
        public override string ToString() => GetCurrent(0)?.Animation ?? "<none>";
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public AnimationState state = new AnimationState();
        public bool loop;
        public float timeScale = 1f;
        /// <summary>The animation on track 0. Setting another name plays it with the current loop flag; setting the same name again changes nothing.</summary>
        public string AnimationName
        {
            get => state.GetCurrent(0)?.Animation;
            set
            {
                if (value == AnimationName) return;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0); else state.SetAnimation(0, value, loop);
            }
        }

        void Update() => state.Update(Time.deltaTime * timeScale);
    }
}
