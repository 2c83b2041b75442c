/*
 * Runs a dialogue screen with a speaker on each side. Setup fills both sides with a character,
 * message and emotion, and stores a callback that btn_close runs. Any "[nickname]" token in a
 * message is replaced by the player's name, colored by the character's color.
 */
using System.Linq;
using UnityEngine.Events;

internal class StoryWnd : GuiScreen
{
    private SpokenHead _left;
    private SpokenHead _right;
    private UnityAction _handler;

    protected override void OnLoad()
    {
        base.OnLoad();
        _left = GetChild<SpokenHead>("pers_left");
        _right = GetChild<SpokenHead>("pers_right");
    }

    public void Setup(string persLeft, string msgLeft, string emoLeft, string persRight, string msgRight,
        string emoRight, UnityAction handler)
    {
        // "current" picks the player's active character; any other value is matched against
        // personage names. No match gives id 0, which is still passed to GetColor.
        var dbPers = persLeft == "current"
            ? DataStorage.Player.CurrentPersParams
            : DataStorage.Personages.Values.FirstOrDefault(x => x.Name == persLeft);
        int persId = dbPers != null ? dbPers.Id : 0;
        // Wraps the name in a rich-text color tag; both sides take that color from _left.GetColor.
        msgLeft = msgLeft.Replace("[nickname]",
            "<color=#" + Helper.ColorToHex(_left.GetColor(persId)) + ">" + DataStorage.Player.Name + "</color>");
        _left.Setup(persLeft, msgLeft, emoLeft);

        dbPers = persRight == "current"
            ? DataStorage.Player.CurrentPersParams
            : DataStorage.Personages.Values.FirstOrDefault(x => x.Name == persRight);
        persId = dbPers != null ? dbPers.Id : 0;
        msgRight = msgRight.Replace("[nickname]",
            "<color=#" + Helper.ColorToHex(_left.GetColor(persId)) + ">" + DataStorage.Player.Name + "</color>");
        _right.Setup(persRight, msgRight, emoRight);

        _handler = handler;
    }

    /// <summary>
    /// Only btn_close is handled, and other buttons don't reach the base class; Setup must run
    /// first, because _handler is called without a null check.
    /// </summary>
    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if (btn == "btn_close")
            _handler();
    }
}
