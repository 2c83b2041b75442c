/// <summary>
/// Named sound channels for AudioManager; the value is the channel number that the int overloads
/// take.
/// </summary>
enum AUDIO_ID
{
    UI = 1,
}
