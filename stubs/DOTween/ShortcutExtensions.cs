// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (and the RectTransform shortcut
// DOJumpAnchorPos from its UI module): DO* tweens on a Transform's position, rotation and scale,
// linear paths through waypoints, and a jumping move of a RectTransform's anchoredPosition. The
// transform is the tween's target: once it is destroyed the tween stops.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.ToVector3(() => target.position, v => target.position = v, endValue, duration, target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.ToFloat(() => target.position.x, x =>
            {
                var p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration, target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.ToFloat(() => target.position.y, y =>
            {
                var p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration, target);
        }

        /// <summary>Turns the world rotation to the given euler angles the short way (no axis turns more than 180°).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            var t = new TweenerCore<Quaternion, Vector3, VectorOptions>(() => target.rotation, q => target.rotation = q,
                endValue, duration,
                q => q.eulerAngles,
                (start, end, relative) => relative ? end : new Vector3(ShortAngle(end.x - start.x), ShortAngle(end.y - start.y), ShortAngle(end.z - start.z)),
                (start, change, k) => Quaternion.Euler(start + change * k));
            return DOTween.Register(t, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.ToVector3(() => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration, target);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.ToFloat(() => target.localScale.y, y =>
            {
                var s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration, target);
        }

        /// <summary>Moves the world position from where it is through the waypoints, in straight lines at even speed.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration)
        {
            return PathTween(() => target.position, v => target.position = v, path, duration, target);
        }

        /// <summary>As DOPath, with the local position.</summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration)
        {
            return PathTween(() => target.localPosition, v => target.localPosition = v, path, duration, target);
        }

        /// <summary>
        /// Moves the anchoredPosition to endValue while making numJumps jumps on Y, each a parabola
        /// jumpPower high. Returns a Sequence, as DOTween does, with the default ease.
        /// </summary>
        public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration)
        {
            int jumps = numJumps < 1 ? 1 : numJumps;
            var jump = new TweenerCore<Vector2, Vector2, VectorOptions>(() => target.anchoredPosition, v => target.anchoredPosition = v,
                endValue, duration,
                v => v,
                (start, end, relative) => relative ? end : end - start,
                (start, change, k) =>
                {
                    float phase = k * jumps;
                    float f = phase - (float)Math.Floor(phase);
                    return start + change * k + new Vector2(0f, jumpPower * 4f * f * (1f - f));
                });
            DOTween.Register(jump, target).SetEase(Ease.Linear);
            var s = DOTween.Sequence();
            s.target = target;
            s.Append(jump);
            return s.SetEase(DOTween.defaultEaseType);
        }

        private static float ShortAngle(float degrees)
        {
            float a = degrees % 360f;
            if (a > 180f)
            {
                a -= 360f;
            }
            else if (a <= -180f)
            {
                a += 360f;
            }
            return a;
        }

        private static Tweener PathTween(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] path, float duration, Transform target)
        {
            var waypoints = path == null ? new Vector3[0] : (Vector3[])path.Clone();
            var t = new TweenerCore<Vector3, Vector3[], VectorOptions>(getter, setter, waypoints, duration,
                v => new[] { v },
                (start, end, relative) =>
                {
                    var points = new Vector3[end.Length + 1];
                    points[0] = start[0];
                    for (int i = 0; i < end.Length; i++)
                    {
                        points[i + 1] = relative ? start[0] + end[i] : end[i];
                    }
                    return points;
                },
                (start, points, k) => PointOnPath(points, k));
            return DOTween.Register(t, target);
        }

        /// <summary>The point at fraction k of the polyline's length; whole numbers above 1 repeat the path's offset (Incremental).</summary>
        private static Vector3 PointOnPath(Vector3[] points, float k)
        {
            var first = points[0];
            var last = points[points.Length - 1];
            float whole = (float)Math.Floor(k);
            float frac = k - whole;
            if (k >= 1f && frac == 0f)
            {
                whole -= 1f;
                frac = 1f;
            }
            var offset = (last - first) * whole;
            float total = 0f;
            for (int i = 1; i < points.Length; i++)
            {
                total += Vector3.Distance(points[i - 1], points[i]);
            }
            if (total <= 0f)
            {
                return (frac >= 1f ? last : first) + offset;
            }
            float d = frac * total;
            for (int i = 1; i < points.Length; i++)
            {
                float len = Vector3.Distance(points[i - 1], points[i]);
                if (d <= len && len > 0f)
                {
                    return points[i - 1] + (points[i] - points[i - 1]) * (d / len) + offset;
                }
                d -= len;
            }
            return last + offset;
        }
    }
}
