using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// Draws a character prefab only on demand and hides itself again after a short delay.
/// </summary>
class HiddenCamera : ExtMonoBeh
{
    [SerializeField] Transform _pivot;
    PersView _view;

    TweenWait _tween = null;

    /// <summary>
    /// Загружает префаб по указанному пути и помещает его в _pivot.
    /// </summary>
    void Load(string path)
    {
        // The instance is renamed to its path, so the same path loads only once and a new path
        // replaces the old one.
        if (_view == null || _view.name != path)
        {
            if (_view != null)
                DestroyImmediate(_view.gameObject);

            _view = ResStorage.GetPrefab(path).Clone<PersView>(_pivot);
            _view.Self.localPosition = Vector3.zero;
            _view.name = path;
        }
    }

    public void LoadPrefab(string path)
    {
        Load(path);
        // Hides after 0.1 s, giving the new prefab a moment to appear before it is turned off.
        StartCoroutine(TurnOff());
    }

    IEnumerator TurnOff()
    {
        yield return new WaitForSeconds(0.1f);
        Visible = false;
    }

    /// <summary>
    /// Включает отрисовку на указанный промежуток времени, после которого скрывает все.
    /// </summary>
    public void Run(float duration)
    {
        // Drops the previous timer, so calling Run again restarts the countdown rather than
        // stacking timers.
        if (_tween != null)
            TimersManager.Remove(_tween);

        Visible = true;
        _tween = new TweenWait(duration, () =>
        {
            // Coroutines cannot start on an inactive object, so a hidden camera stays as it is.
            if (gameObject.activeSelf)
                StartCoroutine(TurnOff());
        });
    }

    public void LoadAndRun(string path)
    {
        Load(path);
        Visible = true;
        _view.PlayWin();
    }

    /// <summary>
    /// Принудительное выключение камеры.
    /// </summary>
    public void Stop()
    {
        Visible = false;
    }
}
