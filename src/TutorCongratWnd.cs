/*
 * Tutorial reward screen for the resource id passed as its show parameter. It grants one unit when
 * the player has none, then shows the resource's name and icon. Ids 11, 12, 13 and 17 get the
 * bonus caption, and any other id gets the booster caption.
 */
using UnityEngine;
using UnityEngine.UI;

class TutorCongratWnd : GuiScreen
{
    private ShopItem _item;
    private Text _caption;
    private Text _name;

    protected override void OnLoad()
    {
        base.OnLoad();
        _item = GetChild<ShopItem>("item");
        _caption = GetChild<Text>("txt_new_bonus");
        _name = GetChild<Text>("txt_name");
    }

    protected override void OnShow()
    {
        base.OnShow();
        DbResVal res = DataStorage.Player.GetRes(ShowParam);
        if (res.Count <= 0)
            DataStorage.Player.GainReward(new DbResVal(ShowParam, 1), "tutorial");
        _name.text = Lang.Get(DataStorage.Resources[res.Id].Name);
        _caption.text = (ShowParam == 11 || ShowParam == 12 || ShowParam == 13 || ShowParam == 17) ? Lang.Get("get_new_bonus") : Lang.Get("get_new_booster");
        _item.Setup(DataStorage.Resources[res.Id], 0, 0, 0, 0, "");
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        // When HaveDopTutors is false the get button simply moves back; otherwise the base click
        // handling runs.
        if (btn == "btn_get" && !Tutorial.Instance.HaveDopTutors)
        {
            DelayedMoveBack(null);
            return;
        }
        base.OnBtnClick(btn, action);
    }
}
