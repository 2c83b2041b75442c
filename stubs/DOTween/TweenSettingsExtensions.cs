// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions: the chained settings of a tween
// (ease, loops, relative) and the ways to put tweens on a Sequence's timeline.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease;
            }
            return t;
        }

        /// <summary>-1 loops for ever (once inside a Sequence). No effect once the tween has started.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active || t.started)
            {
                return t;
            }
            if (loops < -1)
            {
                loops = -1;
            }
            else if (loops == 0)
            {
                loops = 1;
            }
            if (loops == -1 && t.sequenceParent != null)
            {
                loops = 1;
            }
            if (t is Sequence && loopType == LoopType.Incremental)
            {
                loopType = LoopType.Restart;
            }
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>The end value becomes an offset from the start value. No effect on Sequences or once started.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.started && !(t is Sequence))
            {
                t.isRelative = true;
            }
            return t;
        }

        /// <summary>Adds the tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active)
            {
                s.Add(s.duration, t);
            }
            return s;
        }

        /// <summary>Adds the tween at the position of the last tween added.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.active)
            {
                s.Add(s.LastInsertTime, t);
            }
            return s;
        }

        /// <summary>Adds the tween at the given time position.</summary>
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.active)
            {
                s.Add(atPosition, t);
            }
            return s;
        }
    }
}
