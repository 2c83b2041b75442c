/*
 * Row that shows a personage's icon and a level number, and keeps that level's ability for later
 * reads through Ability.
 */
using UnityEngine.UI;

internal class M3EditorHelperItem : ExtMonoBeh {
    private Image _icon;
    private Text _level;
    private ExToggle _toggle;

    protected override void OnAwake() {
        base.OnAwake();
        _icon = GetChild<Image>("icon");
        _level = GetChild<Text>("abillity_val");
        _toggle = GetComponent<ExToggle>();
    }

    public void Setup(int persId, int level) {
        _icon.sprite = ResStorage.GetSprite(DataStorage.Personages[persId].Icon);
        _level.text = level.ToString();
        // level is 1-based: level 1 reads Ability[0], so level must be at least 1.
        Ability = DataStorage.Personages[persId].Ability[level-1];
    }

    public bool IsSelect {
        get { return _toggle.IsOn; }
        set { _toggle.IsOn = value; }
    }

    public DbAbility Ability { get; private set; }
}
