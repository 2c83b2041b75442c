// Stand-in for Unity's UnityEngine.Light: keeps its settings; lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public int cullingMask { get; set; } = -1;
    }
}
