/// <summary>
/// Collects a single chip. CanPop locks its uid and path and waits until the chip is not busy.
/// Apply then starts the collect after the stored delay, releases the lock and asks for that delay
/// plus DestroyTime.
/// </summary>
class M3CmdCollectOne : M3Cmd
{
    private M3CmdItem _item;
    private float _delay;
    
    public void Setup(M3CmdItem cell, float delay = 0f)
    {
        _item = cell;
        _delay = delay;
    }

    public override bool CanPop(M3FieldView field, M3PlaceView[] places)
    {
        LockUidAndPath(_item, this);
        return !field.IsBusyAndUid(_item, this);
    }

    public override float Apply(M3FieldView field, M3PlaceView[] places)
    {
        places[_item.Cell].OnCollectCmd(field, _delay, 0f);
        UnlockUid(_item.Uid);
        return _delay + M3Const.DestroyTime;
    }
}
