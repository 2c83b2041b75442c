// Stand-in for DOTween's DG.Tweening.Tween: the base of Tweener and Sequence. It keeps what both
// share (cycle duration, loops, ease, relative flag, target, elapsed time) and moves a tween to a
// point of its timeline; the hidden driver (Core.DOTweenComponent) advances root tweens each frame.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        /// <summary>Below this many seconds from its end a tween counts as finished (float sums of deltaTime).</summary>
        private const float EndEpsilon = 0.00001f;

        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool isRelative;
        internal UnityEngine.Object target;
        internal Sequence sequenceParent;
        internal float sequencedPosition;
        internal bool active = true;
        internal bool started;
        internal bool isComplete;
        internal float elapsed;
        internal readonly int createdFrame;

        internal Tween()
        {
            createdFrame = Time.frameCount;
        }

        /// <summary>Length of the whole timeline, loops included; infinite for endless loops.</summary>
        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        /// <summary>Unity's null rule: the target object was destroyed.</summary>
        internal bool TargetDestroyed
        {
            get { return !ReferenceEquals(target, null) && target == null; }
        }

        /// <summary>Called by the driver each frame for a root tween.</summary>
        internal void Advance(float deltaTime)
        {
            if (!active)
            {
                return;
            }
            if (TargetDestroyed)
            {
                active = false;
                return;
            }
            try
            {
                Goto(elapsed + deltaTime);
            }
            catch (Exception e)
            {
                active = false;
                DOTween.ReportTweenError(e);
                return;
            }
            if (isComplete)
            {
                active = false;
            }
        }

        /// <summary>Moves the tween to an elapsed time (loops included) and applies its state there.</summary>
        internal void Goto(float to)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            float full = FullDuration;
            if (to < 0f)
            {
                to = 0f;
            }
            if (to >= full - EndEpsilon)
            {
                to = full;
            }
            float from = elapsed;
            elapsed = to;
            isComplete = loops >= 0 && to >= full;
            ApplyRange(from, to);
        }

        /// <summary>Reads the start values; runs once, when the tween first plays.</summary>
        internal abstract void Startup();

        /// <summary>Applies the state at elapsed time 'to', having been at 'from'.</summary>
        internal abstract void ApplyRange(float from, float to);

        /// <summary>The cycle an elapsed time falls in and the time inside it; the very end stays in the last cycle.</summary>
        internal void Split(float t, out int loop, out float inLoop)
        {
            if (duration <= 0f)
            {
                loop = loops > 0 ? loops - 1 : 0;
                inLoop = 0f;
                return;
            }
            loop = (int)Math.Floor(t / duration);
            inLoop = t - loop * duration;
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                inLoop = duration;
            }
            if (inLoop > duration)
            {
                inLoop = duration;
            }
            else if (inLoop < 0f)
            {
                inLoop = 0f;
            }
        }

        /// <summary>Eased progress (0..1) of a cycle at a time inside it; odd Yoyo cycles run back.</summary>
        internal float EasedProgress(int loop, float inLoop)
        {
            float f = duration > 0f ? inLoop / duration : 1f;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1)
            {
                f = 1f - f;
            }
            return EaseManager.Evaluate(easeType, f);
        }
    }
}
