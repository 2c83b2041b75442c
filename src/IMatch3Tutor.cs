/*
 * Contracts for pluggable match-3 behaviour, each tied to a field event such as a neighbour,
 * spawn, collect, swap, combo, turn or placement on the last line. Cells are passed either as int
 * indices into an M3Field or as M3Place objects. Several interfaces pair their hook with a Count
 * method that takes a chip type, bonus, task type and a List<int> named valid, and returns an int.
 */
using System.Collections.Generic;

internal interface INeighbourFunc
{  
    void OnNeighbour(M3Field field, int cell, int neighbour);
    int Count(M3Field field, int cell, int neighbour, M3ChipType type, M3ChipBonus bonus,
            M3TaskType task, List<int> valid); 
}

/// <summary>
/// A piece with its own reaction to damage: DoPreDamage runs before the hit, DoAfterDamage after.
/// </summary>
internal interface IDoDamageFunc
{
    bool NeedDoChipDamage { get; }
    void DoPreDamage(M3Place place, float delay);
    void DoAfterDamage(M3Place place, float delay);
}

internal interface IComboFunc
{
    void OnCombo(M3Place place, M3Combo combo);
}

internal interface IOnTurnFunc
{
    void OnTurn(M3Place place);
}

internal interface IAbilityFunc
{
    void Apply(M3Field field, M3Place[] places, int cell);
    /// <summary>
    /// Unlike the other Count methods, this one takes no cell and instead hands one back through
    /// its out parameter.
    /// </summary>
    int Count(M3Field field, out int cell, M3ChipType type, M3ChipBonus bonus, bool hidden,
              M3TaskType task, List<int> valid);
    float OnApply(M3FieldView field, int cell);
    float OnFinish(M3FieldView field, int cell);
}

internal interface IFieldFunc
{
    void OnStart(M3Field field);
    void OnTurn(M3Field field);
    /// <summary>
    /// Receives no field, so an implementation has to hold this state itself until its next OnTurn
    /// call.
    /// </summary>
    void SkipNextTurn();
    void OnCellCollect(M3Field field, int cell);
    void OnUpdate(M3Field field);
}

internal interface ISumHealthGetter
{
    int GetChipSumHealth(M3ChipType chip, int chipParam);
    int GetChipSum(M3ChipType chip, int chipParam);
    int GetCellSumHealth(M3CellType cell);
    int GetBonusSumHealth(M3ChipBonus bonus);
    int GetHiddenSumHealth();
}

internal interface ISpawnFunc
{
    void OnSpawn(M3Field field, int cell);
    int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden,
            M3TaskType task, List<int> valid); 
}

internal interface ICollectFunc
{
    bool OnCollect(M3Field field, int cell);
    int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden,
            M3TaskType task, List<int> valid); 
}

internal interface ILastLineFunc
{
    void OnPlace(M3Field field, int cell);
}

internal interface ISwapFunc
{
    void OnSwap(M3Field field, int cell, int pair);
    /// <summary>
    /// Returns a bool for the cell and its pair, while OnSwap takes the same two cells and returns
    /// nothing.
    /// </summary>
    bool CanSwap(M3Field field, int cell, int pair);

    int Count(M3Field field, int cell, int pair, M3ChipType type, M3ChipBonus bonus, bool hidden,
            M3TaskType task, List<int> valid); 
}

internal interface IMatch3Tutor
{
    bool WaitTap { get; }
        
    void OnStart(M3FieldView field);
    void OnMove(M3FieldView field);
}

internal interface IM3CmdBombComboApplier
{
    float OnApply(M3FieldView field, M3CmdItem item, List<M3CmdItem> combo);
}

internal interface IM3CmdColorBombComboApplier
{
    /// <summary>
    /// Besides the item and combo that the bomb applier also gets, this one receives the flying
    /// combo, uids and the bonus with its health and param1.
    /// </summary>
    float OnApply(M3FieldView field, M3CmdItem item, List<M3CmdItem> flyCombo, List<M3CmdItem> combo,
        List<int> uids, M3ChipBonus bonus, int bonusHealth, int param1);
}
