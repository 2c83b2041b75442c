// Stand-in for DOTween's DG.Tweening.DOTween: the entry point. Init keeps the global settings,
// Sequence and To create tweens that start playing on the next frame (autoplay), driven by the
// hidden Core.DOTweenComponent.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public sealed class DOTween : IDOTweenInit
    {
        private static readonly DOTween _instance = new DOTween();
        private static bool _initialized;
        internal static bool useSafeMode = true;
        internal static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
        internal static Ease defaultEaseType = Ease.OutQuad;

        private DOTween()
        {
        }

        /// <summary>Keeps the given settings; as in DOTween it has no effect once a tween was made.</summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (!_initialized)
            {
                _initialized = true;
                if (recycleAllByDefault.HasValue)
                {
                }
                if (useSafeMode.HasValue)
                {
                    DOTween.useSafeMode = useSafeMode.Value;
                }
                if (logBehaviour.HasValue)
                {
                    DOTween.logBehaviour = logBehaviour.Value;
                }
            }
            DOTweenComponent.Ensure();
            return _instance;
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return ToVector3(getter, setter, endValue, duration, null);
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> ToVector3(DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3 endValue, float duration, UnityEngine.Object target)
        {
            var t = new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                v => v,
                (start, end, relative) => relative ? end : end - start,
                (start, change, k) => start + change * k);
            return Register(t, target);
        }

        internal static TweenerCore<float, float, VectorOptions> ToFloat(DOGetter<float> getter, DOSetter<float> setter,
            float endValue, float duration, UnityEngine.Object target)
        {
            var t = new TweenerCore<float, float, VectorOptions>(getter, setter, endValue, duration,
                v => v,
                (start, end, relative) => relative ? end : end - start,
                (start, change, k) => start + change * k);
            return Register(t, target);
        }

        /// <summary>Gives a new tween the default ease and its target and hands it to the driver.</summary>
        internal static T Register<T>(T t, UnityEngine.Object target = null) where T : Tween
        {
            _initialized = true;
            if (t is Tweener)
            {
                t.easeType = defaultEaseType;
            }
            t.target = target;
            DOTweenComponent.Instance.AddTween(t);
            return t;
        }

        /// <summary>A tween threw while updating: it is killed; safe mode logs a warning, otherwise the error.</summary>
        internal static void ReportTweenError(Exception e)
        {
            if (!useSafeMode)
            {
                Debug.LogException(e);
            }
            else if (logBehaviour != LogBehaviour.ErrorsOnly)
            {
                Debug.LogWarning("DOTween: a tween was killed because it failed to update (" + e.Message + ")");
            }
        }
    }
}
