// Stand-in for the Holoville HOTween tween library: the calls the game makes, tweening float,
// Vector3 and Quaternion members by reflection in scaled game time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType { Linear, EaseOutQuad, EaseInQuart, EaseOutQuart, EaseInQuint, EaseOutQuint, EaseOutBack, EaseOutBounce }

    /// <summary>
    /// The library's Tweener has its own controls, such as Play, Pause and Kill; this stub's
    /// Tweener has no public members.
    /// </summary>
    public class Tweener
    {
        internal object target;
        internal float duration, elapsed;
        internal TweenParms p;
        internal bool started, killed;
        internal List<object> from = new List<object>();
    }

    public class TweenParms
    {
        internal List<string> names = new List<string>();
        internal List<object> ends = new List<object>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal float delay;
        internal Action onComplete;

        public TweenParms Prop(string name, object endValue) { names.Add(name); ends.Add(endValue); return this; }
        public TweenParms Ease(EaseType e) { ease = e; return this; }
        public TweenParms Delay(float d) { delay = d; return this; }
        public TweenParms OnComplete(Action a) { onComplete = a; return this; }
    }

    public static class HOTween
    {
        static List<Tweener> tweens = new List<Tweener>();
        static bool overwrite;
        static GameObject manager;

        /// <summary>
        /// permanentInstance and renameInstance are ignored here; the object that To makes is
        /// always kept across scene loads.
        /// </summary>
        public static void Init(bool permanentInstance, bool renameInstance, bool allowOverwrite) { overwrite = allowOverwrite; }

        public static Tweener To(object target, float duration, TweenParms p)
        {
            if (manager == null)
            {
                manager = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(manager);
                manager.AddComponent<Core.TweenUpdater>();
            }
            // Copies the members so a TweenParms can be reused for another tween.
            TweenParms q = new TweenParms { ease = p.ease, delay = p.delay, onComplete = p.onComplete };
            q.names.AddRange(p.names);
            q.ends.AddRange(p.ends);
            Tweener t = new Tweener { target = target, duration = duration, p = q };
            tweens.Add(t);
            return t;
        }

        /// <summary>
        /// The library's Kill returns how many tweens it killed; this one returns nothing.
        /// </summary>
        public static void Kill(object target)
        {
            foreach (Tweener t in tweens)
                if (t.target == target)
                    t.killed = true;
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Update(float dt)
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (t.killed)
                    continue;
                if (t.target is UnityEngine.Object o && o == null)
                {
                    t.killed = true;
                    continue;
                }
                t.elapsed += dt;
                if (t.elapsed < t.p.delay)
                    continue;
                if (!t.started)
                    Start(t);
                float f = t.duration > 0f ? Math.Min((t.elapsed - t.p.delay) / t.duration, 1f) : 1f;
                float e = Ease(t.p.ease, f);
                for (int i = 0; i < t.p.names.Count; i++)
                    Member(t.target, t.p.names[i], Lerp(t.from[i], t.p.ends[i], e));
                if (f >= 1f && !t.killed)
                {
                    t.killed = true;
                    t.p.onComplete?.Invoke();
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        static void Start(Tweener t)
        {
            t.started = true;
            if (overwrite)
            {
                foreach (Tweener old in tweens)
                {
                    if (old == t || !old.started || old.killed || old.target != t.target)
                        continue;
                    for (int i = old.p.names.Count - 1; i >= 0; i--)
                    {
                        if (t.p.names.Contains(old.p.names[i]))
                        {
                            old.p.names.RemoveAt(i);
                            old.p.ends.RemoveAt(i);
                            old.from.RemoveAt(i);
                        }
                    }
                    if (old.p.names.Count == 0)
                        old.killed = true;
                }
            }
            foreach (string name in t.p.names)
                t.from.Add(Member(t.target, name));
        }

        // Reads the public field or property, or writes it when a value is given.
        static object Member(object target, string name, object value = null)
        {
            PropertyInfo pi = target.GetType().GetProperty(name);
            FieldInfo fi = target.GetType().GetField(name);
            if (value == null)
                return pi != null ? pi.GetValue(target) : fi.GetValue(target);
            if (pi != null)
                pi.SetValue(target, value);
            else
                fi.SetValue(target, value);
            return value;
        }

        /// <summary>
        /// Only Vector3, Quaternion and numbers are handled. Any other type, such as a Color, fails
        /// in Convert.ToSingle, while HOTween itself also tweens colours and other types.
        /// </summary>
        static object Lerp(object a, object b, float e)
        {
            if (a is Vector3 va)
                return va + ((Vector3)b - va) * e;
            if (a is Quaternion qa)
            {
                Quaternion qb = (Quaternion)b;
                float s = qa.x * qb.x + qa.y * qb.y + qa.z * qb.z + qa.w * qb.w < 0f ? -1f : 1f;
                Quaternion q = qa;
                q.x += (s * qb.x - qa.x) * e;
                q.y += (s * qb.y - qa.y) * e;
                q.z += (s * qb.z - qa.z) * e;
                q.w += (s * qb.w - qa.w) * e;
                float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
                q.x /= m; q.y /= m; q.z /= m; q.w /= m;
                return q;
            }
            float fa = Convert.ToSingle(a);
            return fa + (Convert.ToSingle(b) - fa) * e;
        }

        // Penner's easing equations on a 0..1 time.
        static float Ease(EaseType type, float t)
        {
            switch (type)
            {
                case EaseType.Linear: return t;
                case EaseType.EaseInQuart: return t * t * t * t;
                case EaseType.EaseOutQuart: t -= 1f; return 1f - t * t * t * t;
                case EaseType.EaseInQuint: return t * t * t * t * t;
                case EaseType.EaseOutQuint: t -= 1f; return t * t * t * t * t + 1f;
                case EaseType.EaseOutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
                case EaseType.EaseOutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return -t * (t - 2f);
            }
        }
    }
}

namespace Holoville.HOTween.Core
{
    // The hidden object's component that drives every tween, as the real library does.
    internal class TweenUpdater : MonoBehaviour
    {
        void Update()
        {
            HOTween.Update(Time.deltaTime);
        }
    }
}
