// Stand-in for Unity's UnityEngine.SceneManagement.LoadSceneMode enum.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
