/*
 * Pairs a target chip and cell with a callback taking field, places and int.
 */
using UnityEngine.Events;

class M3Waiter
{
    public M3Chip Target;
    public int TargetCell;
    public UnityAction<M3Field, M3Place[], int> Callback;
};
