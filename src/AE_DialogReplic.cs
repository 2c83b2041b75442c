using System;

/// <summary>
/// One replica of a finished dialog in AE_DialogComplete: its localization key and the time spent on
/// it. A struct, so the entries of a new array are ready to fill.
/// </summary>
[Serializable]
internal struct AE_DialogReplic
{
    public string localization_key;
    public int time;
}
