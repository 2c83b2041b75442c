/*
 * Button for one booster resource. It mirrors the player's count of that resource, greys the icon
 * and shows a plus when the count is zero, and routes clicks to the shop or to OnClick. Update
 * polls the count every frame, reruns Setup when it changes and shows the full effect when it
 * rises.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

class BoosterButton : ExtMonoBeh
{
  [SerializeField]
  private ResId _boosterId = ResId.Hammer;
  [SerializeField]
  private Color _inactivIconColor = Color.gray;

  private Text _count;
  private Image _fonCount;
  private Image _icon;
  private GameObject _select;
  private Button _btn;
  private GameObject _plus;
  private AutoHider _fullFx;
  private DbResVal _res;
  private int _resCount;

  public UnityAction<BoosterButton> OnClick = a => { };

  protected override void OnAwake()
  {
    base.OnAwake();

    _count = GetChild<Text>("txt_count");
    _fonCount = GetChild<Image>("fon");
    _icon = GetChild<Image>("icon");
    var fx = GetChild<RectTransform>("fx");
    _select = (fx != null) ? fx.gameObject : null;
    var plus = GetChild<Image>("plus");
    _plus = (plus != null) ? plus.gameObject : null;
    _btn = GetComponent<Button>();
    if (_btn != null)
      _btn.onClick.AddListener(() => {
        // During a tutorial only listed object names accept taps, and taps after a win are
        // ignored.
        if (ScreenManager.ValidTouch != null && !ScreenManager.ValidTouch.Contains(name)) return;
        if (ScreenManager.CurManager.GetScreen<GameWnd>().IsWin) return;
        // With no stock this opens this resource's shop part, and OnClick still fires afterwards.
        if (!IsAvailable) ScreenManager.CurManager.CurScreen.SwitchScreen("shop_part  " + _res.Id);
        OnClick(this);
        if (ScreenManager.ValidTouch != null) Tutorial.Instance.OnValidTouchTouched(name);
      });
    _fullFx = GetChild<AutoHider>("fx_full");
    _fullFx.Visible = false;
    // _res is only bound if data has already loaded at awake.
    if (DataStorage.IsLoaded) _res = DataStorage.Player.GetRes(_boosterId);

    // -1 marks "not set up yet", so the first Update reruns Setup without showing the full effect.
    _resCount = -1;
  }

  public bool IsAvailable { get; private set; }

  public int BoosterId { get { return (int)_boosterId; } }

  public void Setup()
  {
    _resCount = _res.Count;
    IsAvailable = _resCount > 0;
    _icon.color = IsAvailable ? Color.white : _inactivIconColor;
    SetSelection(false);
    if (_fonCount != null) _fonCount.gameObject.SetActive(IsAvailable);
    if (_count != null) _count.text = _resCount.ToString();
    if (_plus != null) _plus.SetActive(!IsAvailable);
    Visible = !_res.Locked;
  }

  void Update()
  {
    // The effect shows only for a rise after the first sync, such as 2 to 3. A drop or the initial
    // sync from -1 does not show it.
    if (_res.Count > _resCount && _resCount >= 0)
      _fullFx.Visible = true;

    if (_res.Count != _resCount)
      Setup();
  }

  public void SetSelection(bool sel)
  {
    if (_select != null)
      _select.SetActive(sel);
  }

  public void Activate(bool val)
  {
    SetSelection(false);
    if (_btn != null) _btn.interactable = val;
  }
}
