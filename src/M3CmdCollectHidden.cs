/// <summary>
/// Collects a hidden object once its covers are gone. CanPop walks a block of hidden.Width by
/// hidden.Height cells starting at _cell, moving one field row (M3Field.Width) per y. It refuses
/// while any cell of the cover type still has health or is busy. Apply then collects the hidden
/// object and waits DestroyTime.
/// </summary>
class M3CmdCollectHidden : M3Cmd
{
    private int _cell;
    public void Setup(int cell)
    {
        _cell = cell;
    }

    public override bool CanPop(M3FieldView field, M3PlaceView[] places)
    {
        var place = field.Place(_cell);
        var hidden = place.Hidden;
        
        //for objects more than 1 cell. need to wait end of other cells harmonisation
        var canPop = true;
        for (int y = 0; y < hidden.Height && canPop; y++) {
            var startCell = _cell + y * M3Field.Width;
            for (int x = 0; x < hidden.Width; x++) {
                var cell = field.Place(startCell).Cell;
                if (cell.Type == hidden.Cover && (cell.Health > 0 || cell.IsBusy)) {
                    canPop = false;
                    break;
                }
                startCell++;
            }
        }
        return canPop;
    }
        
    public override float Apply(M3FieldView field, M3PlaceView[] places)
    {
        field.OnCollectHidden(_cell);
        return M3Const.DestroyTime;
    }
}
