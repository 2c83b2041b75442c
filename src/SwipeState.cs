/// <summary>
/// How a chip moves on a swipe: Forward goes and comes back as Backwards, Oneway stays and fires the
/// swap, Booster is a move made by a field function.
/// </summary>
enum SwipeState
{
    None,
    Forward,
    Backwards,
    Oneway,
    Booster,
}
