/*
 * Shows the player's mana potion count and, when _hidePlus is set, shows the plus image only while
 * that count is zero or less. The resource is looked up once, in OnAwake, and only if data storage
 * is already loaded; otherwise _res stays null and the item never updates. Setup snaps the counter
 * to the count on start and on every enable, and Update passes the current count to the counter
 * each frame.
 */
using UnityEngine;
using UnityEngine.UI;

class ManaResItem : ExtMonoBeh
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

        _count = this.GetChild<ScoresText>("txt_count");
        _plus = this.GetChild<Image>("plus");
        _pic = this.GetChild<Image>("pic").transform;

        if (DataStorage.IsLoaded)
        {
            _res = DataStorage.Player.GetRes(DataStorage.GetResource("mana_potion").Id);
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
