using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the field's effects from the prefab of their type and steps them with the field.
/// </summary>
class EffectController : MonoBehaviour
{
    public enum EFFECT_TYPE
    {
        grower,
        round_round,
    }

    public static EffectController instance;

    public List<Effect>     list_Prefabs = new List<Effect>();
    public List<Effect>     List_Effects = new List<Effect>();

    // ============================================================================================================ FUNC PRIV
    void OnEffect_Complete(Effect effect)
    {
        List_Effects.Remove(effect);
        Destroy(effect.gameObject);
    }
    // ============================================================================================================ FUNC
    /// <summary>
    /// The effect covers the chip's cell and the cells around it, 3x3, or 5x5 for round_round, as
    /// its round animator draws it.
    /// </summary>
    public void AddBombEffect(Chip chip, ChipSkin.CHIP_COLOR chipColor, EFFECT_TYPE effectType)
    {
        Effect prefab           = list_Prefabs.Find(e => e.effectType == effectType);
        if (prefab == null)
            return;

        Cell startCell          = chip.script_ChipHistory.GetCellCur();
        int range               = effectType == EFFECT_TYPE.round_round ? 2 : 1;

        List<Cell> list_Cells   = new List<Cell>();
        for (int y = -range; y <= range; y++)
        {
            for (int x = -range; x <= range; x++)
            {
                Cell cell       = CellsController.instance.GetCell(startCell, x, y);
                if (cell != null)
                    list_Cells.Add(cell);
            }
        }

        Effect effect           = Instantiate(prefab, transform);
        effect.transform.position = startCell._transform.position;
        effect.OnEffect_Complete = OnEffect_Complete;
        effect.Init(startCell, list_Cells);

        List_Effects.Add(effect);
    }
    // ============================================================================================================ FUNC STEEP
    /// <summary>
    /// True while any effect runs; an effect that completes leaves the list during its step.
    /// </summary>
    public bool SteepUpdate(float iterationDeltaTime)
    {
        bool result             = false;

        for (int i = List_Effects.Count - 1; i >= 0; i--)
            if (List_Effects[i].SteepUpdate(iterationDeltaTime))
                result          = true;

        return result;
    }
    // ============================================================================================================ INIT
    void Awake()
    {
        instance = this;
    }
    public void Init()
    {
        foreach (Effect effect in List_Effects)
            Destroy(effect.gameObject);

        List_Effects.Clear();
    }
}
