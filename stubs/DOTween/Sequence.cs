// Stand-in for DOTween's DG.Tweening.Sequence: a tween that plays other tweens on one timeline,
// each at its own position. Its ease (Linear by default) and loops apply to the whole timeline;
// a moving playhead updates the nested tweens it passes, in order going forward and in reverse
// order going back, and a nested tween reads its start values when the playhead first reaches it.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _children = new List<Tween>();
        private float _lastInsertTime;
        private float _playhead;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        /// <summary>Position of the last tween added, where Join puts the next one.</summary>
        internal float LastInsertTime
        {
            get { return _lastInsertTime; }
        }

        /// <summary>Puts a tween on the timeline; false when it cannot be nested (as DOTween refuses it).</summary>
        internal bool Add(float atPosition, Tween t)
        {
            if (t == null || t == this || started || !t.active || t.started || t.sequenceParent != null)
            {
                return false;
            }
            if (atPosition < 0f)
            {
                atPosition = 0f;
            }
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            t.sequenceParent = this;
            t.sequencedPosition = atPosition;
            _children.Add(t);
            _lastInsertTime = atPosition;
            float end = atPosition + t.FullDuration;
            if (end > duration)
            {
                duration = end;
            }
            return true;
        }

        internal override void Startup()
        {
        }

        internal override void ApplyRange(float from, float to)
        {
            Split(from, out int fromLoop, out float _);
            Split(to, out int toLoop, out float toInLoop);
            if (to >= from)
            {
                if (toLoop - fromLoop > 1)
                {
                    fromLoop = toLoop - 1;
                }
                for (int l = fromLoop; l < toLoop; l++)
                {
                    MovePlayhead(PlayheadAt(l, duration));
                    MovePlayhead(PlayheadAt(l + 1, 0f));
                }
            }
            else
            {
                if (fromLoop - toLoop > 1)
                {
                    fromLoop = toLoop + 1;
                }
                for (int l = fromLoop; l > toLoop; l--)
                {
                    MovePlayhead(PlayheadAt(l, 0f));
                    MovePlayhead(PlayheadAt(l - 1, duration));
                }
            }
            MovePlayhead(PlayheadAt(toLoop, toInLoop));
        }

        private float PlayheadAt(int loop, float inLoop)
        {
            return duration * EasedProgress(loop, inLoop);
        }

        private void MovePlayhead(float to)
        {
            float from = _playhead;
            _playhead = to;
            if (to >= from)
            {
                for (int i = 0; i < _children.Count; i++)
                {
                    var c = _children[i];
                    if (c.sequencedPosition <= to && c.sequencedPosition + c.FullDuration >= from)
                    {
                        GotoChild(c, to);
                    }
                }
            }
            else
            {
                for (int i = _children.Count - 1; i >= 0; i--)
                {
                    var c = _children[i];
                    if (c.started && c.sequencedPosition <= from && c.sequencedPosition + c.FullDuration >= to)
                    {
                        GotoChild(c, to);
                    }
                }
            }
        }

        private static void GotoChild(Tween c, float playhead)
        {
            if (!c.active)
            {
                return;
            }
            if (c.TargetDestroyed)
            {
                c.active = false;
                return;
            }
            float local = playhead - c.sequencedPosition;
            float full = c.FullDuration;
            c.Goto(local < 0f ? 0f : (local > full ? full : local));
        }
    }
}
