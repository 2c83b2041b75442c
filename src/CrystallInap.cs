using UnityEngine.UI;

/// <summary>
/// In-app button of a crystal pack; Item is the bank entry of its sku.
/// </summary>
class CrystallInap : InappButton
{
    public DbSkuItem Item
    {
        get { return DataStorage.GetSkuItem(Sku); }
    }

    /// <summary>
    /// The shops disable their packs while the bought one is still flying in.
    /// </summary>
    public bool Disable
    {
        set { GetComponent<Button>().interactable = !value; }
    }
}
