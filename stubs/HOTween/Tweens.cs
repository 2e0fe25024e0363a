// Stands in for HOTween (Holoville.HOTween): the HOTween manager, Tweener and Sequence. Tweens run on
// scaled time, updated each frame by a hidden runner object that is re-created if it was destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        static readonly List<ABSTween> tweens = new List<ABSTween>();
        static HOTweenRunner runner;

        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal) => To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
        public static Tweener To(object p_target, float p_duration, TweenParms p_parms) => Add(new Tweener(p_target, p_duration, p_parms, false));
        /// <summary>Tweens from the given values to the current ones; the target jumps to the given values at once.</summary>
        public static Tweener From(object p_target, float p_duration, TweenParms p_parms) => Add(new Tweener(p_target, p_duration, p_parms, true));

        /// <summary>Kills the tweens matching p: a tween or sequence, a string id, an int id, or a target (also inside sequences).</summary>
        public static int Kill(object p) => p == null ? 0 : Each(p, t => t.Kill(), true);
        /// <summary>Sends the matching tweens (see Kill) to their end, calling OnComplete; tweens with infinite loops are left alone.</summary>
        public static int Complete(object p) => p == null ? 0 : Each(p, t => t.Complete(), false);
        public static int Complete() => Each(null, t => t.Complete(), false);

        static int Each(object p, Action<ABSTween> f, bool intoSequences)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.destroyed) continue;
                if (p == null || t.Matches(p)) { f(t); n++; }
                else if (intoSequences && t is Sequence s) n += s.KillChildren(p);
            }
            return n;
        }

        internal static T Add<T>(T t) where T : ABSTween
        {
            if (runner == null)
            {
                if (!ReferenceEquals(runner, null)) tweens.Clear(); // the runner was destroyed: a new world
                var go = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<HOTweenRunner>();
            }
            tweens.Add(t);
            return t;
        }
        internal static void Remove(ABSTween t) => tweens.Remove(t);

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
                if (!t.destroyed && !t.paused)
                {
                    try { t.Advance(dt); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            tweens.RemoveAll(t => t.destroyed);
        }
    }

    /// <summary>The hidden component that drives HOTween every frame.</summary>
    public class HOTweenRunner : MonoBehaviour
    {
        void Update() => HOTween.Update(Time.deltaTime);
    }

    /// <summary>What Tweener and Sequence share: timing, loops, play state and callbacks.</summary>
    public abstract class ABSTween : IHOTweenComponent
    {
        internal string id; internal int intId = -1; internal int loops = 1; internal LoopType loopType;
        internal TweenDelegate.TweenCallback onStart, onUpdate, onComplete;
        internal TweenDelegate.TweenCallbackWParms onCompleteW; internal object[] onCompleteParms;
        internal float elapsed, lastLocal = -1f; internal bool paused, started; int loop;
        public float duration { get; internal set; }
        public bool isComplete { get; private set; }
        public bool destroyed { get; private set; }
        internal float fullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal virtual bool Matches(object p) => ReferenceEquals(p, this) || (p is string s && s == id) || (p is int i && i == intId);
        internal virtual bool TargetDestroyed => false;
        internal abstract void Startup();
        /// <summary>Shows the tween at time t of one loop; back is true when a Yoyo loop runs backwards.</summary>
        internal abstract void Evaluate(float t, bool back);
        internal virtual void NewLoop() { }

        internal void Start() { if (started) return; started = true; Startup(); onStart?.Invoke(); }

        /// <summary>Moves the whole tween (all loops) to time t; true once it has reached its end.</summary>
        internal bool GoTo(float t)
        {
            Start();
            t = Mathf.Min(t, fullDuration);
            int l = duration > 0 ? (int)(t / duration) : 0; float local = t - l * duration;
            if (loops > 0 && l >= loops) { l = loops - 1; local = duration; }
            if (l < loop) loop = l;
            while (loop < l) { Show(duration, loop); loop++; NewLoop(); }
            Show(local, l);
            return t >= fullDuration;
        }
        void Show(float local, int l) { bool back = loopType == LoopType.Yoyo && l % 2 == 1; Evaluate(back ? duration - local : local, back); }

        internal void Advance(float dt)
        {
            if (TargetDestroyed) { Kill(); return; }
            elapsed += dt;
            bool end = GoTo(elapsed);
            onUpdate?.Invoke();
            if (end) Finish();
        }

        void Finish()
        {
            if (isComplete) return;
            isComplete = true;
            Kill();
            onComplete?.Invoke();
            onCompleteW?.Invoke(new TweenEvent { tween = this, parms = onCompleteParms });
        }

        public void Play() { paused = false; }
        public void Kill() { destroyed = true; }
        public void Complete()
        {
            if (loops < 0 || destroyed) return;
            elapsed = fullDuration; GoTo(elapsed); Finish();
        }
        /// <summary>For a coroutine: waits until the tween is complete or killed.</summary>
        public IEnumerator WaitForCompletion() { while (!isComplete && !destroyed) yield return null; }
    }

    /// <summary>Tweens named fields or properties of one target.</summary>
    public class Tweener : ABSTween
    {
        readonly object target; readonly bool isFrom; readonly TweenParms parms;
        readonly List<Prop> props = new List<Prop>();
        class Prop { public Func<object> get; public Action<object> set; public object from, to; public ABSTweenPlugin plug; }

        internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
        {
            this.target = target; this.duration = duration; this.parms = parms; this.isFrom = isFrom;
            parms.ApplyTo(this);
            if (isFrom) Start();
        }
        internal override bool Matches(object p) => base.Matches(p) || ReferenceEquals(p, target);
        internal override bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        internal override void Startup()
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var (name, value, relative) in parms.props)
            {
                var t = target.GetType(); var pi = t.GetProperty(name, F); var fi = pi == null ? t.GetField(name, F) : null;
                if (pi == null && fi == null) { Debug.LogError("HOTween: " + t.Name + " has no field or property " + name); continue; }
                Type type = pi != null ? pi.PropertyType : fi.FieldType;
                var p = new Prop { get = () => pi != null ? pi.GetValue(target) : fi.GetValue(target), set = v => { if (pi != null) pi.SetValue(target, v); else fi.SetValue(target, v); } };
                object cur = p.get();
                if (value is ABSTweenPlugin plug) { p.plug = plug; plug.Startup(cur); }
                else
                {
                    object v = value is IConvertible && type.IsPrimitive ? Convert.ChangeType(value, type) : value;
                    if (relative) v = Values.Lerp(cur, v, 1f, true);
                    p.from = isFrom ? v : cur; p.to = isFrom ? cur : v;
                    if (isFrom) p.set(p.from);
                }
                props.Add(p);
            }
        }

        internal override void Evaluate(float t, bool back)
        {
            foreach (var p in props)
            {
                var ease = p.plug?.ease ?? parms.ease;
                float e = Easing.Eval(ease, t, duration, parms.amplitude, parms.period);
                p.set(p.plug != null ? p.plug.Evaluate(e) : Values.Lerp(p.from, p.to, e, false));
            }
        }
    }

    static class Values
    {
        static float L(float a, float b, float e) => a + (b - a) * e;
        /// <summary>Interpolates a to b by e; with add, returns a + b.</summary>
        public static object Lerp(object a, object b, float e, bool add)
        {
            if (add) e = 1f;
            switch (a)
            {
                case float x: return L(add ? 0 : x, Convert.ToSingle(b), e) + (add ? x : 0);
                case int x: return (int)Math.Round(L(add ? 0 : x, Convert.ToSingle(b), e)) + (add ? x : 0);
                case double x: return (double)L(add ? 0 : (float)x, Convert.ToSingle(b), e) + (add ? x : 0);
                case Vector2 x: { var y = (Vector2)b; if (add) return x + y; return new Vector2(L(x.x, y.x, e), L(x.y, y.y, e)); }
                case Vector3 x: { var y = (Vector3)b; if (add) return x + y; return new Vector3(L(x.x, y.x, e), L(x.y, y.y, e), L(x.z, y.z, e)); }
                case Vector4 x: { var y = (Vector4)b; if (add) return x + y; return new Vector4(L(x.x, y.x, e), L(x.y, y.y, e), L(x.z, y.z, e), L(x.w, y.w, e)); }
                case Color x: { var y = (Color)b; if (add) return x + y; return new Color(L(x.r, y.r, e), L(x.g, y.g, e), L(x.b, y.b, e), L(x.a, y.a, e)); }
                case Rect x: { var y = (Rect)b; if (add) return new Rect(x.x + y.x, x.y + y.y, x.width + y.width, x.height + y.height); return new Rect(L(x.x, y.x, e), L(x.y, y.y, e), L(x.width, y.width, e), L(x.height, y.height, e)); }
                case Quaternion x: { var y = (Quaternion)b; if (add) return x * y; return Quaternion.Slerp(x, y, e); }
                default: return e < 1f ? a : b;
            }
        }
    }

    /// <summary>Plays tweens and callbacks placed on one time line. Created paused: call Play.</summary>
    public class Sequence : ABSTween
    {
        class Item { public float at; public ABSTween tween; public TweenDelegate.TweenCallback cb; public TweenDelegate.TweenCallbackWParms cbw; public object[] parms; public bool done; }
        readonly List<Item> items = new List<Item>();

        public Sequence() : this(null) { }
        public Sequence(SequenceParms p_parms) { p_parms?.ApplyTo(this); paused = true; HOTween.Add(this); }

        public float Insert(float p_time, IHOTweenComponent p_twMember)
        {
            var t = (ABSTween)p_twMember; HOTween.Remove(t); t.paused = true;
            items.Add(new Item { at = p_time, tween = t });
            duration = Mathf.Max(duration, p_time + t.fullDuration);
            return duration;
        }
        public float Append(IHOTweenComponent p_twMember) => Insert(duration, p_twMember);
        public float AppendInterval(float p_duration) => duration += p_duration;
        [OverloadResolutionPriority(1)]
        public float InsertCallback(float p_time, TweenDelegate.TweenCallback p_callback) { items.Add(new Item { at = p_time, cb = p_callback }); return duration = Mathf.Max(duration, p_time); }
        public float InsertCallback(float p_time, TweenDelegate.TweenCallbackWParms p_callback, params object[] p_parms) { items.Add(new Item { at = p_time, cbw = p_callback, parms = p_parms }); return duration = Mathf.Max(duration, p_time); }
        [OverloadResolutionPriority(1)]
        public float AppendCallback(TweenDelegate.TweenCallback p_callback) => InsertCallback(duration, p_callback);
        public float AppendCallback(TweenDelegate.TweenCallbackWParms p_callback, params object[] p_parms) => InsertCallback(duration, p_callback, p_parms);

        internal int KillChildren(object p) => items.RemoveAll(i => i.tween != null && i.tween.Matches(p));
        internal override void Startup() { }
        internal override void NewLoop() { foreach (var i in items) i.done = false; }

        internal override void Evaluate(float t, bool back)
        {
            // Parts not reached yet go back to their start (latest first), then the reached ones play in time order.
            var order = items.Where(i => i.at > t).OrderByDescending(i => i.at).Concat(items.Where(i => i.at <= t).OrderBy(i => i.at)).ToList();
            foreach (var i in order)
            {
                if (i.tween == null)
                {
                    if (back || i.done || i.at > t) continue;
                    i.done = true;
                    i.cb?.Invoke(); i.cbw?.Invoke(new TweenEvent { tween = this, parms = i.parms });
                    continue;
                }
                var tw = i.tween;
                if (tw.destroyed || (i.at > t && !tw.started)) continue;
                if (tw.TargetDestroyed) { tw.Kill(); continue; }
                // At the sequence's end every part is at its end, whatever float rounding gives t - i.at.
                float local = t >= duration ? tw.fullDuration : Mathf.Clamp(t - i.at, 0f, tw.fullDuration);
                if (local == tw.lastLocal) continue;
                tw.lastLocal = local;
                tw.GoTo(local);
                if (local >= tw.fullDuration && !i.done) { i.done = true; tw.onComplete?.Invoke(); tw.onCompleteW?.Invoke(new TweenEvent { tween = tw, parms = tw.onCompleteParms }); }
            }
        }
    }
}
