/*
 * Card for one character in a selection list, showing name, level, ticket progress and price. Glow
 * and progress bar variants cover the normal, enough-tickets and max-level states. UpdateView
 * rebuilds the card and runs on Setup, on a toggle change and on every IsOn set. While the card is
 * on, the progress display gives way to upgrade, info and take buttons. Taking a character makes
 * it current, turns the card off and calls OnTakeUp.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

class PersItem : ExtMonoBeh
{
  [SerializeField]
  private AudioClip[] _chooseClips;

  private Image _icon;
  private ExToggle _toggle;

  private Text _name;
  private Text _tickets;

  private Image _glowMaxLevel;
  private Image _glowFullExp;
  private Image _glowNormal;

  private Image _pbBkg;
  private Image _pbMaxLevel;
  private Image _pbFullExp;
  private Image _pbNormal;

  private Text _level;
  private ColorStorage _lvlColor;

  private Text _price;

  private Animatroller _btnUpgrade;
  private Animatroller _btnInfo;
  private Animatroller _btnTakeUp;
  private Image _checkMark;

  private DbPers _pers;

  protected override void OnAwake()
  {
    base.OnAwake();

    _toggle = GetComponent<ExToggle>();
    // Toggling re-renders the card so the buttons and the progress bar swap.
    if (_toggle != null)
      _toggle.OnChange += x => UpdateView();

    _icon = GetChild<Image>("helper_icon");
    _name = GetChild<Text>("txt_name");
    _tickets = GetChild<Text>("txt_cards");

    _glowMaxLevel = GetChild<Image>("glow_max_lvl");
    _glowFullExp = GetChild<Image>("glow_full_exp");
    _glowNormal = GetChild<Image>("glow_normal");

    _pbBkg = GetChild<Image>("progress_0");
    _pbMaxLevel = GetChild<Image>("progress_max_lvl");
    _pbFullExp = GetChild<Image>("progress_full_exp");
    _pbNormal = GetChild<Image>("progress_exp");

    _btnUpgrade = GetChild<Animatroller>("btn_upgrade");
    // Upgrade and info both open the same screen for this character id.
    GetChild<Button>("btn_upgrade")?.onClick.AddListener(() => ScreenManager.CurManager.SwitchScreen("choice_helper_up  " + _pers.Id));
    _btnInfo = GetChild<Animatroller>("btn_info");
    GetChild<Button>("btn_info")?.onClick.AddListener(() => ScreenManager.CurManager.SwitchScreen("choice_helper_up  " + _pers.Id));
    _btnTakeUp = GetChild<Animatroller>("btn_up_take");
    GetChild<Button>("btn_up_take")?.onClick.AddListener(
      () => {
        DataStorage.Player.TakePers(_pers);
        IsOn = false;
        OnTakeUp();
        // The choice sound index is the character Id minus one; ids past the array's end play
        // nothing.
        if (_pers.Id - 1 < _chooseClips.Length)
          AudioManager.Instance.PlaySound(_chooseClips[_pers.Id - 1], false, 0, 1);
      });

    _level = GetChild<Text>("txt_level");
    _lvlColor = _level.GetComponent<ColorStorage>();
    _price = GetChild<Text>("txt_price");
    _checkMark = GetChild<Image>("chekmark");
  }

  public void Setup(DbPers pers)
  {
    _pers = pers;
    UpdateView();
  }

  public void UpdateView()
  {
    var have = DataStorage.Player.HavePers(_pers.Id);
    _name.text = have ? Lang.Get(_pers.Name) : "???";

    // Unowned characters display level 0, but the ability data below still uses the real level.
    var persLvl = have ? DataStorage.Player.GetPersLevel(_pers) : 0;
    _level.text = Lang.Get("txt_short_level_2", persLvl);
    var abilityLvl = DataStorage.Player.GetPersLevel(_pers) - 1;
    // Abilities are indexed by level minus one, so level 1 reads entry 0.
    var ablt = _pers.Ability[abilityLvl];

    var cards = DataStorage.Player.GetRes(ablt.TicketId).Count;
    // A TicketPrice of zero marks max level, which shows the max text instead of a count.
    if (ablt.TicketPrice > 0)
      _tickets.text = cards + "/" + ablt.TicketPrice;
    else
      _tickets.text = Lang.Get("txt_max");

    _icon.sprite = ResStorage.GetSprite(_pers.Icon);
    _icon.color = have ? Color.white : Color.black;

    // For an owned card, price 0 picks the max-level glow, cards at or above a positive price pick
    // the full glow, and fewer cards pick the normal glow. Unowned cards use the normal glow.
    _glowMaxLevel.gameObject.SetActive(have && ablt.TicketPrice == 0);
    _glowFullExp.gameObject.SetActive(have && cards >= ablt.TicketPrice && ablt.TicketPrice > 0);
    _glowNormal.gameObject.SetActive(!have || cards < ablt.TicketPrice);

    // The ticket count and bars show only while the card is off and the character is owned.
    _tickets.gameObject.SetActive(!IsOn & have);
    _pbBkg.gameObject.SetActive(!IsOn & have);
    _pbMaxLevel.gameObject.SetActive(!IsOn & have && ablt.TicketPrice == 0);
    _pbFullExp.gameObject.SetActive(!IsOn & have && cards >= ablt.TicketPrice && ablt.TicketPrice > 0);
    _pbNormal.gameObject.SetActive(!IsOn & have && cards < ablt.TicketPrice);
    if (ablt.TicketPrice > 0)
      _pbNormal.fillAmount = cards / (float)ablt.TicketPrice;

    if (_lvlColor != null)
      _lvlColor.SetColorForce(ablt.Cost > 0 ? 1 : 0);
    if (_price != null)
      _price.text = ablt.CoinPrice.ToString();

    var curPers = DataStorage.Player.CurrentPersParams.Id == _pers.Id;
    if (_checkMark != null)
    {
      _checkMark.gameObject.SetActive(curPers);
      var prev = _btnUpgrade.Visible;
      _btnUpgrade.Visible = IsOn & have && cards >= ablt.TicketPrice && ablt.TicketPrice > 0;
      // OnShow runs only on a hidden-to-visible change, so it fires once per appearance and not on
      // every refresh.
      if (_btnUpgrade.Visible && !prev)
        _btnUpgrade.OnShow();
      prev = _btnInfo.Visible;
      // Info takes upgrade's place when tickets are short or the level is max.
      _btnInfo.Visible = IsOn & have && (cards < ablt.TicketPrice || ablt.TicketPrice == 0);
      if (_btnInfo.Visible && !prev)
        _btnInfo.OnShow();
      prev = _btnTakeUp.Visible;
      // Take appears for an owned, selected card that is not already the current character.
      _btnTakeUp.Visible = IsOn & have && !curPers;
      if (_btnTakeUp.Visible && !prev)
        _btnTakeUp.OnShow();
    }
  }

  public bool IsOn
  {
    // Without a toggle the card counts as off.
    get { return _toggle != null && _toggle.IsOn; }
    // The setter re-renders immediately.
    set { _toggle.IsOn = value; UpdateView(); }
  }

  public DbPers Pers { get { return _pers; } }
  public UnityAction OnTakeUp = () => { };
}
