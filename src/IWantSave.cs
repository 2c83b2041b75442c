using utils;

/// <summary>
/// Something that keeps its state through a Saver. Each wanter owns one part of the saved data,
/// stored under its WanterName.
/// </summary>
internal abstract class IWantSave
{
    /// <summary>
    /// Name of this wanter's part; set in the constructor, before the wanter is added to a Saver.
    /// </summary>
    public string WanterName { get; protected set; }

    /// <summary>
    /// Reads the wanter's part. With nothing saved the part is empty, and getters give defaults.
    /// </summary>
    public abstract void Load(JSONNode data);

    /// <summary>
    /// Writes the wanter's state into data, an empty object.
    /// </summary>
    public abstract void Save(JSONNode data);
}
