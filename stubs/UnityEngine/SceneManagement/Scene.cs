// Stand-in for Unity's UnityEngine.SceneManagement.Scene: a scene known by its name.
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unity compares scenes by an internal handle; here the name alone decides equality and
    /// IsValid.
    /// </summary>
    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name)
        {
            _name = name;
        }

        public string name
        {
            get { return _name; }
        }

        public bool IsValid()
        {
            return _name != null;
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs._name == rhs._name;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs._name != rhs._name;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s == this;
        }

        public override int GetHashCode()
        {
            return _name == null ? 0 : _name.GetHashCode();
        }
    }
}
