using UnityEngine.UI;

/// <summary>
/// A Facebook friend in FriendsWnd: name, picture and the level reached.
/// </summary>
class FriendItem : ExtMonoBeh
{
    private Text _name;
    private Text _level;
    private Image _avatar;

    protected override void OnAwake()
    {
        base.OnAwake();
        _name = GetChild<Text>("txt_name");
        _level = GetChild<Text>("txt_level");
        _avatar = GetChild<Image>("avatar");
    }

    public FacebookUserData User { get; private set; }

    public void Setup(FacebookUserData user)
    {
        User = user;
        _name.text = user.Name;
        _level.text = Lang.Get("txt_level", user.Progress);
        // The picture arrives later than the name; until then the layout's placeholder stays.
        if (_avatar != null && user.Avatar != null)
        {
            _avatar.sprite = user.Avatar;
        }
    }
}
