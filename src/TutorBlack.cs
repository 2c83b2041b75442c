/*
 * Component that toggles a serialized hider object; it starts hidden on awake and is hidden again
 * whenever the component is disabled.
 */
using UnityEngine;

class TutorBlack : ExtMonoBeh
{
    [SerializeField]
    private GameObject _hider;

    protected override void OnAwake()
    {
        base.OnAwake();
        _hider.SetActive(false);
    }


    private void OnDisable()
    {
        _hider.SetActive(false);
    }


    public void Show(bool vis)
    {
        _hider.SetActive(vis);
    }
}
