using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Ability button of the match-3 screen. Its frame fills with the mana gathered toward the cost.
/// </summary>
class AbilityItem : ExtMonoBeh
{
    private Image _icon;
    private Image _progress;
    private GameObject _select;

    public UnityAction<AbilityItem> OnClick = a => { };

    protected override void OnAwake()
    {
        base.OnAwake();

        _icon = GetChild<Image>("icon");
        _progress = GetChild<Image>("progress");
        var fx = GetChild<RectTransform>("fx");
        _select = (fx != null) ? fx.gameObject : null;

        var btn = GetComponent<Button>();
        if (btn != null)
        {
            btn.onClick.AddListener(() =>
            {
                // During a tutorial only buttons named in the allowed set respond.
                if (ScreenManager.ValidTouch != null && !ScreenManager.ValidTouch.Contains(name)) return;
                OnClick(this);
                if (ScreenManager.ValidTouch != null) Tutorial.Instance.OnValidTouchTouched(name);
            });
        }
    }

    public DbAbility Ability { get; private set; }

    public bool HaveMana
    {
        get { return GameData.Mana >= Ability.Cost; }
    }

    /// <summary>
    /// A personage has one ability, which grows with its level (Ability[level - 1]), so only slot
    /// 0 is shown.
    /// </summary>
    public void Setup(int persId, int idx, int level)
    {
        Visible = idx == 0;
        var pers = DataStorage.Personages[persId];
        Ability = pers.Ability[Mathf.Clamp(level - 1, 0, pers.Ability.Count - 1)];
        _icon.sprite = ResStorage.GetSprite(Ability.Icon);
        if (_progress != null)
        {
            _progress.sprite = ResStorage.GetSprite("Ability/" + pers.Name + "_frame");
        }
        SetSelection(false);
    }

    public void SetSelection(bool sel)
    {
        if (_select != null)
        {
            _select.SetActive(sel);
        }
    }

    private void Update()
    {
        if (Ability != null && _progress != null)
        {
            // A free ability is always full.
            _progress.fillAmount = Ability.Cost > 0 ? Mathf.Clamp01(GameData.CurMana / Ability.Cost) : 1f;
        }
    }
}
