using System.Reflection;
using UnityEngine;

/// <summary>
/// The loading scene as Unity would load it: the prefabs the start loads from Resources, and the
/// scene's root objects with the values the scene sets on them, blank where it points at art.
/// </summary>
internal static class LoadingScene
{
    public static void Create()
    {
        Resources.CreatePrefab("_YManager").AddComponent<YManager>();

        var loader = Root<LoaderContext>("LoaderContext");
        JsonUtility.FromJsonOverwrite("{\"_isPublishBuild\":true,\"_startScreen\":\"loading\"}", loader);
        var loading = Node<LoadingWnd>(loader.transform, "loading");
        Node<GuiScreen>(loading.transform, "start");
        Node<GuiScreen>(loading.transform, "interim");

        var dataLoader = Root<DataLoader>("DataLoader");
        var firstPage = new GameObject("page_0");
        firstPage.SetActive(false);
        Set(dataLoader, "_firstPage", firstPage.AddComponent<Page>());

        var events = Root<GameEventsManager>("GameEventsManager");

        // Awake runs as each root turns active, after its values are set, as in a loaded scene.
        loader.gameObject.SetActive(true);
        dataLoader.gameObject.SetActive(true);
        events.gameObject.SetActive(true);
    }

    private static T Root<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    private static T Node<T>(Transform parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
