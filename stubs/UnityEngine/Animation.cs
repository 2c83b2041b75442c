// Stand-in for Unity's legacy UnityEngine.Animation: keeps its named clips and which one plays, with a
// queue; nothing moves. A clip counts as playing for its length (scaled by speed) of game time, then
// the next queued clip starts; a clip of length zero ends at once, a speed of zero never ends. Each
// frame, after Update, a playing clip calls the events whose time it passed (time 0 included) on
// the object's scripts, as Unity does.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> _states = new List<AnimationState>();
        private List<string> _queue = new List<string>();
        private string _playing;
        private float _startTime;
        private float _eventTime;
        private int _plays;
        private static readonly List<Animation> _sampled = new List<Animation>();

        public AnimationClip clip { get; set; }

        public bool playAutomatically { get; set; } = true;

        public AnimationState this[string name]
        {
            get { return _states.Find(s => s.name == name); }
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                return _playing != null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _states.RemoveAll(s => s.name == newName);
            _states.Add(new AnimationState(clip, newName));
        }

        public AnimationClip GetClip(string name)
        {
            return this[name]?.clip;
        }

        public int GetClipCount()
        {
            return _states.Count;
        }

        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            if (this[clip.name] == null)
            {
                AddClip(clip, clip.name);
            }
            return Play(clip.name);
        }

        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null)
            {
                return false;
            }
            Stop();
            Start(state, Time.time);
            return true;
        }

        public AnimationState PlayQueued(string animation)
        {
            var state = this[animation];
            if (state == null)
            {
                return null;
            }
            if (isPlaying)
            {
                _queue.Add(animation);
            }
            else
            {
                Play(animation);
            }
            return state;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            Play(animation);
        }

        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f)
        {
            return PlayQueued(animation);
        }

        public void Stop()
        {
            foreach (var s in _states)
            {
                s.enabled = false;
            }
            _queue.Clear();
            _playing = null;
        }

        public void Stop(string name)
        {
            var state = this[name];
            if (state == null)
            {
                return;
            }
            state.enabled = false;
            if (_playing == name)
            {
                _playing = null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _states.ToArray().GetEnumerator();
        }

        private void Start(AnimationState state, float startTime)
        {
            state.enabled = true;
            _playing = state.name;
            _startTime = startTime;
            _eventTime = -1f;
            _plays++;
            if (!_sampled.Contains(this))
            {
                _sampled.Add(this);
            }
        }

        /// <summary>Called by EngineLoop each frame after Update, as Unity samples its animations.</summary>
        internal static void SampleAll()
        {
            foreach (var anim in _sampled.ToArray())
            {
                if (!IsAlive(anim) || anim._playing == null)
                {
                    _sampled.Remove(anim);
                }
                else if (anim.isActiveAndEnabled)
                {
                    anim.Advance();
                }
            }
        }

        /// <summary>
        /// Calls the events of the playing clip whose time lies after the last call and up to the game
        /// time until; false when one of them played or stopped a clip.
        /// </summary>
        private bool FireEvents(AnimationState state, float until)
        {
            if (state.clip == null)
            {
                return true;
            }
            float clipTime = (until - _startTime) * Mathf.Abs(state.speed);
            int plays = _plays;
            foreach (var evt in state.clip.Events.Where(e => e.time > _eventTime && e.time <= clipTime).OrderBy(e => e.time).ToArray())
            {
                foreach (var mb in GetComponents<MonoBehaviour>())
                {
                    if (!EngineLoop.Send(mb, evt.functionName, evt.stringParameter))
                    {
                        EngineLoop.Send(mb, evt.functionName);
                    }
                }
                if (_plays != plays || _playing == null)
                {
                    return false;
                }
            }
            _eventTime = clipTime;
            return true;
        }

        private void Advance()
        {
            while (_playing != null)
            {
                var state = this[_playing];
                if (state == null)
                {
                    _playing = null;
                    return;
                }
                if (state.speed == 0f)
                {
                    FireEvents(state, Time.time);
                    return;
                }
                float end = _startTime + state.length / Mathf.Abs(state.speed);
                if (!FireEvents(state, Mathf.Min(Time.time, end)))
                {
                    continue;
                }
                if (Time.time < end)
                {
                    return;
                }
                state.enabled = false;
                _playing = null;
                while (_queue.Count > 0 && _playing == null)
                {
                    var next = this[_queue[0]];
                    _queue.RemoveAt(0);
                    if (next != null)
                    {
                        Start(next, end);
                    }
                }
            }
        }
    }
}
