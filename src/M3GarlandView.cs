/// <summary>
/// A lamp of a garland. A hit lights it instead of breaking it; once every lamp of its chain is
/// lit, GarlandFieldFunc destroys the chain lamp by lamp.
/// </summary>
internal class M3GarlandView : M3ChipView
{
    public bool IsLighting
    {
        get { return Health < MaxHealth; }
    }

    public void DoDestroyChain(M3Place place, float delay, float waitingForComplete)
    {
        place.Chip.CanBeDestroy = true;
        place.Chip.Health = 1;
        DoDamage(place, delay, waitingForComplete);
    }
}
