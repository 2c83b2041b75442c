/*
 * Contracts for per-frame updates with a finish flag, sound toggles, and coroutine purchases.
 */
using System.Collections;

internal interface IHaveUpdate
{
    void DoUpdate(float dt);
    bool IsDone { get; }
}

internal interface ISoundOptions
{
    bool Sound { get; set; }
    bool Music { get; set; }
}

internal interface IPurchaseScreen
{
    IEnumerator OnPurchase(string sku);
}
