// Stand-in for Unity's UnityEngine.AnimationState: the playback settings of one clip on an Animation;
// time does not advance by itself.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Holds a clip's time only through normalizedTime, a fraction of the clip's length that stays
    /// at 0 while the clip has no length; Unity's AnimationState also exposes that time in seconds
    /// as time.
    /// </summary>
    [Serializable]
    public class AnimationState
    {
        [SerializeField] private AnimationClip _clip;
        [SerializeField] private string _name = "";
        [SerializeField] private bool _enabled;
        [SerializeField] private int _layer;
        [SerializeField] private float _time;
        [SerializeField] private float _speed = 1f;
        [SerializeField] private float _weight;

        public AnimationState()
        {
        }

        internal AnimationState(AnimationClip clip, string name)
        {
            _clip = clip;
            _name = name;
        }

        public AnimationClip clip
        {
            get { return _clip; }
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public int layer
        {
            get { return _layer; }
            set { _layer = value; }
        }

        public float length
        {
            get { return _clip != null ? _clip.length : 0f; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? _time / length : 0f; }
            set { _time = value * length; }
        }

        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public float weight
        {
            get { return _weight; }
            set { _weight = value; }
        }
    }
}
