// Stand-in for Unity's UnityEngine.Shader: a named handle; Find gives one shader per name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Found = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        public bool isSupported
        {
            get { return true; }
        }

        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            // Unlike Unity, Find never returns null for an unknown name.
            if (!Found.TryGetValue(name, out var shader) || !IsAlive(shader))
            {
                shader = new Shader();
                shader.name = name;
                Found[name] = shader;
            }
            return shader;
        }
    }
}
