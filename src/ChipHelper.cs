/*
 * Base for chip components: Init stores the owning chip and then runs the subclass hook, so
 * overrides can already use selfChip.
 */
using UnityEngine;

class ChipHelper : MonoBehaviour
{
    protected Chip selfChip;
    // ============================================================================================================ INIT
    protected virtual void Init_Virtual() { }
    public void Init(Chip _chip)
    {
        selfChip = _chip;
        Init_Virtual();
    }
}
