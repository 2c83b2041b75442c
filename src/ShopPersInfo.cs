/*
 * Shows a purchasable helper character, picked by ShowParam, with its localized name, description,
 * icon, background and in-app purchase SKU. If the player already owns that character, the screen
 * goes back instead of showing, and btn_info switches to a screen addressed by the character's id.
 */
using UnityEngine.UI;

internal class ShopPersInfo : GuiScreen
{
    private Text _name;
    private Text _desc;
    private InappButton _buyBtn;
    private Image _icon;
    private Image _back;
    private DbPers _pers;

    protected override void OnLoad()
    {
        base.OnLoad();
        _name = GetChild<Text>("txt_name");
        _desc = GetChild<Text>("txt_helper_desc");
        _buyBtn = GetChild<InappButton>("btn_up_take");
        _icon = GetChild<Image>("helper_icon");
        _back = GetChild<Image>("bkg_fon");
    }

    protected override void OnShow()
    {
        base.OnShow();
        _pers = DataStorage.Personages[ShowParam];
        // The early return leaves the text and images from the previous character in place, since
        // they are filled only for characters not yet owned.
        if (DataStorage.Player.HavePers(_pers.Id))
        {
            DelayedMoveBack();
            return;
        }

        _name.text = Lang.Get(_pers.Name);
        _desc.text = Lang.Get(_pers.Desc);
        _icon.sprite = ResStorage.GetSprite(_pers.Icon);
        // The background sprite is found by naming convention: the icon name with "_bkg" appended.
        _back.sprite = ResStorage.GetSprite(_pers.Icon + "_bkg");
        _buyBtn.Sku = _pers.Sku;
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if (btn == "btn_info")
            SwitchScreen("choice_helper_up  " + _pers.Id);
        else
            base.OnBtnClick(btn, action);
    }
}
