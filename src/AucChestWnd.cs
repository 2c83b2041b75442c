/// <summary>
/// Hides this market entry on enable whenever InappManager.HaveAucChest() returns true.
/// </summary>
class AucChestWnd : MarketScrollData
{
	private void OnEnable()
	{
		if (InappManager.HaveAucChest())
		{
			Visible = false;
		}
	}
}
