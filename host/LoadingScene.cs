using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading scene as Unity would load it: the prefabs the start loads from Resources, and the
/// scene's root objects with the values the scene sets on them, blank where it points at art: the
/// art that is not bundled is a blank prefab named as the game looks it up, with the view component
/// its caller takes from it.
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
        // What DataLoader shows while a bundle loads, and when it cannot.
        var loadBundle = Node<LoadBundleWnd>(loader.transform, "load_bundle");
        Node<Image>(loadBundle.transform, "pr_download");
        Node<Image>(loadBundle.transform, "black");
        Node<Image>(Node<LostConnectionWnd>(loader.transform, "lost_connection").transform, "black");

        // The title page, the first two characters of Params/pers.json with their backs, and the
        // first challenge page (bundles.json serves its Challenges from it).
        var dataLoader = Root<DataLoader>("DataLoader");
        Set(dataLoader, "_firstPage", Prefab<Page>("page_0"));
        Set(dataLoader, "_firstPers", Prefab<PersView>("Fireball"));
        Set(dataLoader, "_secondPers", Prefab<PersView>("Bigfoot"));
        Set(dataLoader, "_firstBack", Back("Fireball_back"));
        Set(dataLoader, "_secondBack", Back("Bigfoot_back"));
        Set(dataLoader, "_firstChallenge", Prefab<Page>("challenge_0"));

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

    private static T Prefab<T>(string name) where T : Component
    {
        return new GameObject(name, true).AddComponent<T>();
    }

    /// <summary>A back with the ground that BackView takes on Awake.</summary>
    private static BackView Back(string name)
    {
        var back = Prefab<BackView>(name);
        var ground = new GameObject("ground", true);
        ground.transform.SetParent(back.transform, false);
        Set(back, "_ground", ground.transform);
        return back;
    }

    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
