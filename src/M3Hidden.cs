/// <summary>
/// Serializable rectangle of Width by Height cells, all of which must have cell type Cover.
/// </summary>
[System.Serializable]
class M3Hidden
{
    public int Width;
    public int Height;
    public M3CellType Cover;
}
