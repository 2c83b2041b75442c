/*
 * Hosts the board controllers and advances the simulation in fixed substeps. Awake adds the
 * controller components, and Init then initialises effects, cells and chips in that order.
 * DoUpdate steps the effects and every cell and chip until nothing reports activity or the frame
 * time is used up. IsStatic is false after any reported activity or after an external SteepUpdate
 * call.
 */
using UnityEngine;

class Field : MonoBehaviour
{
    public static Field instance;

    public void Init()
    {
        EffectController.instance.Init();
        CellsController.instance.Init();
        ChipsController.instance.Init();
    }

    bool isSteepUpdate;
    private void Awake()
    {
        instance = this;

        this.gameObject.AddComponent<EffectController>();
        this.gameObject.AddComponent<CellsController>();
        this.gameObject.AddComponent<ChipsController>();
        this.gameObject.AddComponent<ChipsSteep>();
    }

    public void DoUpdate(float dt)
    {
        // Drops whole seconds from a large frame time, so 2.3 becomes about 0.3.
        if (dt > 1f)
            dt -= (int)dt;

        if (dt <= 0f) return;

        float iterationDeltaTime = ConstChip_Move.iterationUpdateTime;

        Cell cell = null;
        Chip chip = null;

        isSteepUpdate = false;

        int debugLoopCount = 0;

        do
        {
            debugLoopCount++;
            // Caps the substeps per call so that a board that never settles cannot hang the frame.
            if (debugLoopCount > 999)
            {
                Debug.LogError("!!");
                return;
            }

            // The last substep uses the leftover time: with dt 0.05, a step of 0.02 and continuing
            // activity, the steps are 0.02, 0.02 and 0.01.
            float prevDeltaTime = dt;
            dt -= iterationDeltaTime;
            if (dt < 0f)
                iterationDeltaTime = prevDeltaTime;

            if (EffectController.instance.SteepUpdate(iterationDeltaTime))
                isSteepUpdate = true;

            for (int y = 0; y < M3Field.Height+1; y++)
            {
                for (int x = 0; x < M3Field.Width; x++)
                {
                    cell = CellsController.instance.GetCell(x, y);
                    if (cell == null) continue;

                    chip = cell.SteepUpdate(iterationDeltaTime, ref isSteepUpdate);
                    if (chip == null) continue;

					_ = chip.script_ChipMover.MoveState;

					if (chip.SteepUpdate(iterationDeltaTime))
                        isSteepUpdate = true;
                }
            }
        } while (isSteepUpdate && dt > 0f);

		_ = (EffectController.instance.List_Effects.Count > 0);
	}

    public void SteepUpdate()
    {
        isSteepUpdate = true;
    }

    public bool IsStatic
    {
        get { return !isSteepUpdate; }
    }

    public void CheckCombos()
    {

    }
}
