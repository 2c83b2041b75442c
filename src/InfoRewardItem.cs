using UnityEngine.UI;

/// <summary>
/// A reward of a level's info popup: an icon and a number, the stars to win for a chest or the
/// crystals of the 3-star bonus.
/// </summary>
class InfoRewardItem : ExtMonoBeh
{
    private Image _icon;
    private Text _val;

    protected override void OnAwake()
    {
        base.OnAwake();
        _icon = GetChild<Image>("icon");
        _val = GetChild<Text>("txt_count");
    }

    public void Setup(int val)
    {
        _val.text = val.ToString();
    }

    public void SetupIcon(string icon)
    {
        _icon.sprite = ResStorage.GetSprite(icon);
    }
}
