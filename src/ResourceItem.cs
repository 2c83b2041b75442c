/*
 * Counter widget for the resource named by _resId, read fresh through ResVal on each access. Setup
 * snaps the count on start and on enable, and Update feeds it every frame. A click with zero stock
 * opens that resource's shop part.
 */
using UnityEngine;
using UnityEngine.UI;

class ResourceItem : ExtMonoBeh
{
  [SerializeField]
  private string _resId;
  [SerializeField]
  private bool _hidePlus;

  private ScoresText _count;
  private Image _plus;
  private GameObject _countFon;
  private Button _btn;
  private Transform _pic;

  protected override void OnAwake()
  {
    base.OnAwake();
    _count = GetChild<ScoresText>("txt_count");
    _plus = GetChild<Image>("plus");
    var pic = GetChild<Image>("pic");
    _pic = pic == null ? null : pic.transform;
    _btn = GetComponent<Button>();
    var fon = GetChild<Image>("fon_count");
    _countFon = fon == null ? null : fon.gameObject;

    if (_btn != null)
      _btn.onClick.AddListener(OnClick);
  }

  private void OnClick()
  {
    if (ResVal.Count == 0)
      ScreenManager.CurManager.CurScreen.SwitchScreen("shop_part  " + ResVal.Id);
  }

  protected override void OnStart()
  {
    base.OnStart();
    Setup();
  }

  void OnEnable()
  {
    Setup();
  }

  public void Setup()
  {
    // ResVal is null until player data exists, so Setup and Update do nothing before then.
    if (ResVal != null)
    {
      if (_count != null)
        _count.Setup(ResVal.Count);
      // With _hidePlus set, the plus and the count background swap: zero or less shows the plus, a
      // positive count shows the background.
      if (_hidePlus && _plus != null)
      {
        _plus.gameObject.SetActive(ResVal.Count <= 0);
        if (_countFon != null)
          _countFon.SetActive(ResVal.Count > 0);
      }
    }
  }

  private void Update()
  {
    if (ResVal != null)
    {
      if (_count != null)
        _count.Value = ResVal.Count;
      if (_hidePlus && _plus != null)
      {
        _plus.gameObject.SetActive(ResVal.Count <= 0);
        if (_countFon != null)
          _countFon.SetActive(ResVal.Count > 0);
      }
    }
  }

  public Transform GetFlyTransform()
  {
    return _pic;
  }

  /// <summary>
  /// Forces the plus visibility and makes the button clickable only while the plus shows.
  /// </summary>
  public void SetPlusVis(bool vis)
  {
    _plus.gameObject.SetActive(vis);
    _btn.interactable = vis;
  }

  /// <summary>
  /// Looks up the resource definition by its string id, then the player's value by that
  /// definition's Id.
  /// </summary>
  public DbResVal ResVal { get { return DataStorage.Player == null ? null : DataStorage.Player.GetRes(DataStorage.GetResource(_resId).Id); } }
}
