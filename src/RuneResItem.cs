/*
 * Counter for the player's rune resource, bound once on awake if data has loaded. Setup snaps the
 * count on start and on enable, and Update follows it every frame. The plus can hide at zero, or
 * be forced with SetPlusVis.
 */
using UnityEngine;
using UnityEngine.UI;

class RuneResItem : ExtMonoBeh
{
  [SerializeField]
  private bool _hidePlus;

  private ScoresText _count;
  private Image _plus;
  private Button _btn;
  private Transform _pic;

  private DbResVal _res;

  protected override void OnAwake()
  {
    base.OnAwake();
    _count = GetChild<ScoresText>("txt_count");
    _plus = GetChild<Image>("plus");
    _btn = GetComponent<Button>();
    _pic = GetChild<Image>("pic").transform;

    // If data has not loaded at awake, _res stays null and the item never shows a count.
    if (DataStorage.IsLoaded)
      _res = DataStorage.Player.GetRes(ResId.Rune);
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
    if (_res != null)
    {
      _count.Setup(_res.Count);
      // With _hidePlus set, the plus shows only at zero or below.
      if (_hidePlus && _plus != null)
        _plus.gameObject.SetActive(_res.Count <= 0);
    }
  }

  private void Update()
  {
    if (_res != null)
    {
      _count.Value = _res.Count;
      if (_hidePlus && _plus != null)
        _plus.gameObject.SetActive(_res.Count <= 0);
    }
  }

  public Transform GetFlyTransform()
  {
    return _pic;
  }

  public void SetPlusVis(bool vis)
  {
    _plus.gameObject.SetActive(vis);
    // The button is clickable only while the plus shows.
    _btn.interactable = vis;
  }
}
