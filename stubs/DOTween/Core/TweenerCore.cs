// Stand-in for DOTween's DG.Tweening.Core.TweenerCore: the concrete tweener. T1 is the type of the
// animated value (getter/setter), T2 the type of its start/end values. How a T2 is read from the
// current value, how the change is formed (relative or not) and how a value is made at a given
// progress are supplied by whoever creates it (DOTween.To, the shortcut extensions).
using System;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal readonly DOGetter<T1> getter;
        internal readonly DOSetter<T1> setter;
        internal T2 startValue;
        internal T2 endValue;
        internal T2 changeValue;
        private readonly Func<T1, T2> _readStart;
        private readonly Func<T2, T2, bool, T2> _makeChange;
        private readonly Func<T2, T2, float, T1> _evaluate;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> readStart, Func<T2, T2, bool, T2> makeChange, Func<T2, T2, float, T1> evaluate)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration < 0f ? 0f : duration;
            _readStart = readStart;
            _makeChange = makeChange;
            _evaluate = evaluate;
        }

        internal override void Startup()
        {
            startValue = _readStart(getter());
            changeValue = _makeChange(startValue, endValue, isRelative);
        }

        internal override void ApplyProgress(float k)
        {
            setter(_evaluate(startValue, changeValue, k));
        }
    }
}
