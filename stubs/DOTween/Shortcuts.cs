// Stands in for DOTween (Demigiant): the DOTween entry class, the chained settings and the shortcut tweens
// the game calls, plus the path the DOPath shortcut follows (constant speed along its length).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public static class DOTween
    {
        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            ShortcutExtensions.Make(null, duration, () => x => setter(startValue + (endValue - startValue) * x));

        // Kills the tweens whose id or target is the given object; returns how many.
        public static int Kill(object targetOrId, bool complete = false) => TweenManager.Kill(targetOrId, complete);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // -1 loops for ever; 0 counts as 1.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            // Loops and delay are stored whenever these are called and are read again on every
            // frame, so changing them mid-run takes effect here; DOTween ignores SetLoops and
            // SetDelay on a tween that has already started.
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independent = isIndependentUpdate;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween
        {
            t.autoKill = autoKill;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        internal static Tweener Make(object target, float duration, Func<Action<float>> setup) =>
            TweenManager.Add(new Tweener(target, duration, setup));

        static float L(float a, float b, float x) => a + (b - a) * x;

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, () =>
            {
                Vector3 a = t.position;
                return x => t.position = a + (endValue - a) * x;
            });

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            Make(t, duration, () =>
            {
                float a = t.position.x;
                return x =>
                {
                    Vector3 p = t.position;
                    p.x = L(a, endValue, x);
                    t.position = p;
                };
            });

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, () =>
            {
                Vector3 a = t.localScale;
                return x => t.localScale = a + (endValue - a) * x;
            });

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Make(t, duration, () =>
            {
                Quaternion q = t.rotation;
                if (mode == RotateMode.LocalAxisAdd)
                {
                    return x => t.rotation = q * Quaternion.Euler(endValue * x);
                }
                Vector3 a = t.eulerAngles, d = endValue - a;
                if (mode == RotateMode.Fast)
                {
                    d = new Vector3(Shortest(d.x), Shortest(d.y), Shortest(d.z));
                }
                return x => t.eulerAngles = a + d * x;
            });

        static float Shortest(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) =>
            Make(t, duration, () =>
            {
                Vector2 a = t.anchoredPosition;
                return x => t.anchoredPosition = a + (endValue - a) * x;
            });

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Make(g, duration, () =>
            {
                float a = g.color.a;
                return x =>
                {
                    Color c = g.color;
                    c.a = L(a, endValue, x);
                    g.color = c;
                };
            });

        public static Tweener DOFade(this SpriteRenderer s, float endValue, float duration) =>
            Make(s, duration, () =>
            {
                float a = s.color.a;
                return x =>
                {
                    Color c = s.color;
                    c.a = L(a, endValue, x);
                    s.color = c;
                };
            });

        // The path starts from the current position, then runs through the waypoints.
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            Make(t, duration, () =>
            {
                var wps = new List<Vector3> { t.position };
                wps.AddRange(path);
                // The spline is sampled into resolution straight pieces per waypoint span, and the
                // tween runs along those chords; DOTween evaluates the curve itself and uses
                // resolution only to measure lengths, so positions here can sit slightly inside
                // the curve.
                var p = new Path(pathType, wps, resolution);
                return x => t.position = p.GetPoint(x);
            });
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        readonly List<Vector3> points = new List<Vector3>();
        readonly List<float> lengths = new List<float>();

        public Path(PathType type, List<Vector3> wps, int resolution)
        {
            if (type == PathType.CatmullRom && wps.Count > 2)
            {
                int n = Math.Max(resolution, 1), last = wps.Count - 1;
                for (int i = 0; i < last; i++)
                {
                    Vector3 p0 = wps[Math.Max(i - 1, 0)], p1 = wps[i], p2 = wps[i + 1], p3 = wps[Math.Min(i + 2, last)];
                    for (int s = 0; s < n; s++)
                    {
                        float u = (float)s / n, u2 = u * u, u3 = u2 * u;
                        points.Add((p1 * 2 + (p2 - p0) * u + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * u2
                            + (p1 * 3 - p0 - p2 * 3 + p3) * u3) * 0.5f);
                    }
                }
                points.Add(wps[last]);
            }
            else
            {
                points.AddRange(wps);
            }
            float total = 0;
            lengths.Add(0);
            for (int i = 1; i < points.Count; i++)
            {
                total += Vector3.Distance(points[i - 1], points[i]);
                lengths.Add(total);
            }
        }

        // The point at a fraction (0..1) of the path's length.
        public Vector3 GetPoint(float perc)
        {
            float total = lengths[lengths.Count - 1], d = Math.Clamp(perc, 0, 1) * total;
            for (int i = 1; i < points.Count; i++)
            {
                if (d <= lengths[i] && lengths[i] > lengths[i - 1])
                {
                    float u = (d - lengths[i - 1]) / (lengths[i] - lengths[i - 1]);
                    return points[i - 1] + (points[i] - points[i - 1]) * u;
                }
            }
            return points[points.Count - 1];
        }
    }
}
