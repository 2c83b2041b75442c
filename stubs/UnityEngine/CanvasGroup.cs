// Stand-in for Unity's UnityEngine.CanvasGroup: alpha and interaction switches for a UI subtree;
// Selectables under a group that is not interactable do not take clicks.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;
    }
}
