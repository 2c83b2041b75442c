using UnityEngine.UI;

/// <summary>
/// A helper's portrait with its level. In ChoiceHelperWnd the items form an ExToggleGroup, so
/// IsOn marks the chosen one.
/// </summary>
class HelperItem : ExToggle
{
    private Image _icon;
    private Text _level;

    protected override void OnAwake()
    {
        base.OnAwake();
        _icon = GetChild<Image>("helper_icon");
        _level = GetChild<Text>("txt_level");
    }

    public DbPers Pers { get; private set; }

    public void Setup(DbPers pers, int level)
    {
        Pers = pers;
        _icon.sprite = ResStorage.GetSprite(pers.Icon);
        if (_level != null)
        {
            _level.text = Lang.Get("txt_short_level", level);
        }
    }
}
