// Stand-in for Unity's UnityEngine.ParticleSystem: keeps its module settings and whether it plays;
// emits nothing. As in Unity, the module structs write straight through to their particle system.
namespace UnityEngine
{
    /// <summary>
    /// Each module property returns a new struct bound to this system, so a write through any copy
    /// changes the system's own fields. Play and Stop walk the systems they would affect but change
    /// nothing.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        private float _duration = 5f;
        private bool _loop = true;
        private bool _prewarm;
        private MinMaxGradient _colorOverLifetime = new MinMaxGradient { colorMin = Color.white, colorMax = Color.white };
        private Vector3 _shapeScale = Vector3.one;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public ColorOverLifetimeModule colorOverLifetime
        {
            get { return new ColorOverLifetimeModule(this); }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        /// <summary>
        /// In this stub, Play neither starts emission nor records a playing state; in Unity it
        /// starts this system and, by default, its children.
        /// </summary>
        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
            {
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Systems(withChildren))
            {
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration
            {
                get { return _system._duration; }
                set { _system._duration = value; }
            }

            public bool loop
            {
                get { return _system._loop; }
                set { _system._loop = value; }
            }

            public bool prewarm
            {
                get { return _system._prewarm; }
                set { _system._prewarm = value; }
            }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem _system;

            internal ColorOverLifetimeModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxGradient color
            {
                get { return _system._colorOverLifetime; }
                set { _system._colorOverLifetime = value; }
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _system;

            internal ShapeModule(ParticleSystem system)
            {
                _system = system;
            }

            public Vector3 scale
            {
                get { return _system._shapeScale; }
                set { _system._shapeScale = value; }
            }
        }

        /// <summary>Two colours and two gradients; the gradients stay null until set.</summary>
        public struct MinMaxGradient
        {
            public Color colorMin { get; set; }

            public Color colorMax { get; set; }

            public Gradient gradientMin { get; set; }

            public Gradient gradientMax { get; set; }
        }
    }
}
