/// <summary>
/// The number is the notification id, so LocalNotifHelper.Clear cancels ids 1 to 4.
/// </summary>
internal enum LocalNotifType
{
    Hearts = 1,
    Events = 2,
    Day = 3,
    Other = 4
}
