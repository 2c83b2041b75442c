/// <summary>
/// Adds no members; it only supplies a distinct ExtMonoBeh type to attach.
/// </summary>
class FullManaFx : ExtMonoBeh
{
}
