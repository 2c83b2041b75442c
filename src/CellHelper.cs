/*
 * Base for cell components: Init stores the owning cell first, then runs the subclass hook
 * Init_Virtual.
 */
using UnityEngine;

internal class CellHelper : MonoBehaviour
{
    protected Cell selfCell;

    protected virtual void Init_Virtual()
    {
    }

    public void Init(Cell _cell)
    {
        selfCell = _cell;
        Init_Virtual();
    }
}
