/// <summary>
/// (int)Axis indexes right, up, forward.
/// </summary>
public enum Axis
{
    X = 0,
    Y = 1,
    Z = 2
}
