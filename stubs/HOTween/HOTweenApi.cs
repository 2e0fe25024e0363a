// Stands in for HOTween (Holoville.HOTween), the tweening library: the parameter builders, enums,
// delegates and plug-ins the game calls. The tween engine itself is in Tweens.cs.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }
}

namespace Holoville.HOTween
{
    public enum EaseType { Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInBack, EaseOutBack, EaseInElastic, EaseOutElastic, EaseOutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, Curved, CatmullRom }

    public interface IHOTweenComponent { bool isComplete { get; } void Play(); void Kill(); void Complete(); }

    /// <summary>What a TweenCallbackWParms receives: the tween and the extra parameters given with the callback.</summary>
    public class TweenEvent
    {
        public IHOTweenComponent tween { get; internal set; }
        public object[] parms { get; internal set; }
    }

    /// <summary>Settings shared by TweenParms and SequenceParms (each call returns the builder, for chaining).</summary>
    public abstract class ABSTweenComponentParms<T> where T : ABSTweenComponentParms<T>
    {
        internal string id; internal int intId = -1; internal int loops = 1; internal LoopType loopType;
        internal TweenDelegate.TweenCallback onStart, onUpdate, onComplete;
        internal TweenDelegate.TweenCallbackWParms onCompleteW; internal object[] onCompleteParms;
        public T Id(string p_id) { id = p_id; return (T)this; }
        public T IntId(int p_intId) { intId = p_intId; return (T)this; }
        public T Loops(int p_loops, LoopType p_loopType = LoopType.Restart) { loops = p_loops; loopType = p_loopType; return (T)this; }
        public T OnStart(TweenDelegate.TweenCallback f) { onStart = f; return (T)this; }
        public T OnUpdate(TweenDelegate.TweenCallback f) { onUpdate = f; return (T)this; }
        [OverloadResolutionPriority(1)] // so that a `delegate { }` picks this one, as the game expects
        public T OnComplete(TweenDelegate.TweenCallback f) { onComplete = f; return (T)this; }
        public T OnComplete(TweenDelegate.TweenCallbackWParms f, params object[] p_parms) { onCompleteW = f; onCompleteParms = p_parms; return (T)this; }
        internal void ApplyTo(ABSTween t)
        {
            t.id = id; t.intId = intId; t.loops = loops; t.loopType = loopType;
            t.onStart = onStart; t.onUpdate = onUpdate; t.onComplete = onComplete; t.onCompleteW = onCompleteW; t.onCompleteParms = onCompleteParms;
        }
    }

    public class SequenceParms : ABSTweenComponentParms<SequenceParms> { }

    public class TweenParms : ABSTweenComponentParms<TweenParms>
    {
        internal readonly List<(string name, object value, bool relative)> props = new List<(string, object, bool)>();
        internal EaseType ease = EaseType.EaseOutQuad; // HOTween's default ease
        internal float amplitude = float.NaN, period = float.NaN;
        /// <summary>Tweens the public field or property p_propName to p_endVal (a value, or a plug-in); relative adds it to the start value.</summary>
        public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative = false) { props.Add((p_propName, p_endVal, p_isRelative)); return this; }
        /// <summary>p_amplitude is the overshoot of Back eases or the amplitude of Elastic ones; p_period (seconds) is the Elastic period.</summary>
        public TweenParms Ease(EaseType p_easeType, float p_amplitude = float.NaN, float p_period = float.NaN) { ease = p_easeType; amplitude = p_amplitude; period = p_period; return this; }
    }

    /// <summary>Robert Penner's easing equations with time t in 0..d, from 0 to 1.</summary>
    internal static class Easing
    {
        public static float Eval(EaseType e, float t, float d, float a, float p)
        {
            if (d <= 0) return 1f;
            float x = Mathf.Clamp(t / d, 0f, 1f), PI = Mathf.PI;
            switch (e)
            {
                case EaseType.EaseInSine: return 1f - Mathf.Cos(x * PI / 2f);
                case EaseType.EaseOutSine: return Mathf.Sin(x * PI / 2f);
                case EaseType.EaseInOutSine: return -0.5f * (Mathf.Cos(PI * x) - 1f);
                case EaseType.EaseInQuad: return x * x;
                case EaseType.EaseOutQuad: return -x * (x - 2f);
                case EaseType.EaseInOutQuad: return x < 0.5f ? 2f * x * x : -2f * x * x + 4f * x - 1f;
                case EaseType.EaseInBack: { float s = float.IsNaN(a) ? 1.70158f : a; return x * x * ((s + 1f) * x - s); }
                case EaseType.EaseOutBack: { float s = float.IsNaN(a) ? 1.70158f : a; x -= 1f; return x * x * ((s + 1f) * x + s) + 1f; }
                case EaseType.EaseInElastic:
                case EaseType.EaseOutElastic:
                    {
                        if (x == 0f || x == 1f) return x;
                        float per = float.IsNaN(p) || p <= 0 ? d * 0.3f : p, amp = float.IsNaN(a) ? 0f : a, s;
                        if (amp < 1f) { amp = 1f; s = per / 4f; } else s = per / (2f * PI) * Mathf.Asin(1f / amp);
                        if (e == EaseType.EaseOutElastic) return amp * Mathf.Pow(2f, -10f * x) * Mathf.Sin((x * d - s) * (2f * PI) / per) + 1f;
                        x -= 1f; return -(amp * Mathf.Pow(2f, 10f * x) * Mathf.Sin((x * d - s) * (2f * PI) / per));
                    }
                case EaseType.EaseOutBounce:
                    if (x < 1f / 2.75f) return 7.5625f * x * x;
                    if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
                    if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
                    x -= 2.625f / 2.75f; return 7.5625f * x * x + 0.984375f;
                default: return x;
            }
        }
    }
}

namespace Holoville.HOTween.Plugins.Core
{
    /// <summary>A plug-in given to TweenParms.Prop instead of an end value: it computes the value itself.</summary>
    public abstract class ABSTweenPlugin
    {
        internal EaseType? ease;
        internal abstract void Startup(object current);
        internal abstract object Evaluate(float e);
    }
}

namespace Holoville.HOTween.Plugins
{
    /// <summary>Tweens a Quaternion by euler angles (relative: added to the start angles). Without Beyond360 it takes the shortest way round.</summary>
    public class PlugQuaternion : ABSTweenPlugin
    {
        readonly Vector3 target; readonly bool relative; bool beyond360; Vector3 from, to;
        public PlugQuaternion(Vector3 p_endVal, EaseType p_easeType, bool p_isRelative) { target = p_endVal; ease = p_easeType; relative = p_isRelative; }
        public PlugQuaternion Beyond360() { beyond360 = true; return this; }
        internal override void Startup(object current)
        {
            from = ((Quaternion)current).eulerAngles; to = relative ? from + target : target;
            if (!beyond360) to = new Vector3(Near(from.x, to.x), Near(from.y, to.y), Near(from.z, to.z));
        }
        static float Near(float f, float t) => f + ((t - f + 180f) % 360f + 360f) % 360f - 180f;
        internal override object Evaluate(float e) => Quaternion.Euler(from + (to - from) * e);
    }

    /// <summary>Moves a Vector3 along a path that starts at the current value and passes through the given points, at constant speed.</summary>
    public class PlugVector3Path : ABSTweenPlugin
    {
        readonly Vector3[] path; readonly PathType type; Vector3[] pts; float[] len;
        public PlugVector3Path(Vector3[] p_path, PathType p_type = PathType.Curved) { path = p_path; type = p_type; }
        internal override void Startup(object current)
        {
            var l = new List<Vector3> { (Vector3)current };
            foreach (var p in path) if (p != l[l.Count - 1]) l.Add(p);
            pts = l.ToArray(); len = new float[pts.Length];
            for (int i = 1; i < pts.Length; i++) len[i] = len[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
        }
        internal override object Evaluate(float e)
        {
            int n = pts.Length - 1; if (n == 0) return pts[0];
            float d = e * len[n]; int i = 1;
            while (i < n && len[i] < d) i++;
            float seg = len[i] - len[i - 1], u = seg > 0 ? (d - len[i - 1]) / seg : 1f;
            Vector3 p1 = pts[i - 1], p2 = pts[i];
            if (type == PathType.Linear) return p1 + (p2 - p1) * u;
            Vector3 p0 = pts[Math.Max(i - 2, 0)], p3 = pts[Math.Min(i + 1, n)];
            return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
        }
    }
}
