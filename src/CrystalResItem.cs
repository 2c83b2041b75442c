/*
 * Keeps a crystal counter in step with the player's crystal balance. OnAwake finds the child views
 * and the crystal resource, Setup sets the count at start and on each enable, and Update follows
 * the balance every frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Crystal counter that follows the player's crystal balance every frame.
/// </summary>
class CrystalResItem : ExtMonoBeh
{
    [SerializeField]
    private bool _hidePlus;

    private ScoresText _count;
    private Image _plus;
    private Transform _pic;

    private DbResVal _res;

    protected override void OnAwake()
    {
        base.OnAwake();
        _count = GetChild<ScoresText>("txt_count");
        _plus = GetChild<Image>("plus");
        _pic = GetChild<Image>("pic").transform;

        // The resource is read only if data has loaded by Awake; otherwise _res stays null and the
        // counter never changes.
        if (DataStorage.IsLoaded)
        {
            _res = DataStorage.Player.GetRes(DbResVal.CrystalsId);
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        Setup();
    }

    private void OnEnable()
    {
        Setup();
    }

    public void Setup()
    {
        if (_res != null)
        {
            _count.Setup(_res.Count);
            if (_hidePlus && _plus != null)
            {
                // With _hidePlus set, the plus shows only while the balance is 0 or less;
                // otherwise it keeps its scene state.
                _plus.gameObject.SetActive(_res.Count <= 0);
            }
        }
    }

    private void Update()
    {
        if (_res != null)
        {
            _count.Value = _res.Count;
            if (_hidePlus && _plus != null)
            {
                _plus.gameObject.SetActive(_res.Count <= 0);
            }
        }
    }

    public Transform GetFlyTransform()
    {
        return _pic;
    }
}
