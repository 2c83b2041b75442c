/*
 * Draws line effects outward from the start cell along its row and column. Init finds the farthest
 * target cells to the left, right, top and bottom, then builds a band of lineBold particle pairs
 * for each axis. Each update eases the left and right groups on x and the top and bottom groups on
 * y, from the start cell toward those extremes. Every created instance is tracked in list_All.
 * Completion is signalled when that list empties, or at once if no instance was created.
 */
using System.Collections.Generic;
using UnityEngine;

class Effect_Animator_Linear : Effect_Animator
{
    public ParticleSystemDestroy prefab;

    public iTween.EaseType moveEaseType = iTween.EaseType.linear;

    public int lineBold = 1;

    /// <summary>
    /// Extreme target cells on the start cell's row (left, right) and column (bottom, top); each
    /// stays null while no such cell is in the list.
    /// </summary>
    Cell cell_left;
    Cell cell_right;
    Cell cell_top;
    Cell cell_bottom;

    List<ParticleSystemDestroy> list_Left = new List<ParticleSystemDestroy>();
    List<ParticleSystemDestroy> list_Right = new List<ParticleSystemDestroy>();
    List<ParticleSystemDestroy> list_Top = new List<ParticleSystemDestroy>();
    List<ParticleSystemDestroy> list_Bottom = new List<ParticleSystemDestroy>();
    /// <summary>
    /// Holds every live instance, whatever its direction; an entry leaves this list only when its
    /// instance reports destruction.
    /// </summary>
    List<ParticleSystemDestroy> list_All = new List<ParticleSystemDestroy>();

    private void OnParticleSystemDestroy(ParticleSystemDestroy self)
    {
        list_All.Remove(self);
        if (list_All.Count > 0)
            return;

        if (OnAnimator_Complete != null)
            OnAnimator_Complete();
    }

    /// <summary>
    /// Only the x coordinate changes, so each particle keeps the row position it was created with.
    /// </summary>
    private void Update_X(List<ParticleSystemDestroy> list, float x)
    {
        foreach (var psd in list)
        {
            psd.transform.position = new Vector3(x,
                                                 psd.transform.position.y,
                                                 psd.transform.position.z);
        }
    }

    private void Update_Y(List<ParticleSystemDestroy> list, float y)
    {
        foreach (var psd in list)
        {
            psd.transform.position = new Vector3(psd.transform.position.x,
                                                 y,
                                                 psd.transform.position.z);
        }
    }

    private void SteepUpdate_X(float progress)
    {
        // A group is filled only when a horizontal line was built, which also means cell_left and
        // cell_right are both set.
        if (list_Left.Count > 0)
        {
            float value = iTweenFunction.GetValue(moveEaseType,
                                                  startCell._transform.position.x,
                                                  cell_left._transform.position.x,
                                                  progress);

            Update_X(list_Left, value);
        }

        if (list_Right.Count > 0)
        {
            float value = iTweenFunction.GetValue(moveEaseType,
                                                  startCell._transform.position.x,
                                                  cell_right._transform.position.x,
                                                  progress);

            Update_X(list_Right, value);
        }
    }

    private void SteepUpdate_Y(float progress)
    {
        if (list_Top.Count > 0)
        {
            float value = iTweenFunction.GetValue(moveEaseType,
                                                  startCell._transform.position.y,
                                                  cell_top._transform.position.y,
                                                  progress);

            Update_Y(list_Top, value);
        }

        if (list_Bottom.Count > 0)
        {
            float value = iTweenFunction.GetValue(moveEaseType,
                                                  startCell._transform.position.y,
                                                  cell_bottom._transform.position.y,
                                                  progress);

            Update_Y(list_Bottom, value);
        }
    }

    private ParticleSystemDestroy GetPSD(Vector3 pos)
    {
        ParticleSystemDestroy psd = Instantiate(prefab);

        psd.transform.parent = _transform;
        psd.transform.position = pos;
        psd.OnParticleSystemDestroy = OnParticleSystemDestroy;
        psd.gameObject.SetActive(true);

        list_All.Add(psd);

        return psd;
    }

    protected override void SteepComplete_Virtual()
    {
        foreach (var psd in list_All)
        {
            var main = psd.pSystem.main;
            main.loop = false;
        }

        // With no instances, no destroy callback will ever arrive, so completion is raised here
        // instead.
        if (list_All.Count == 0 && OnAnimator_Complete != null)
            OnAnimator_Complete();
    }

    protected override void SteepUpdate_Virtual(float progress)
    {
        SteepUpdate_X(progress);
        SteepUpdate_Y(progress);
    }

    protected override void Init_Virtual()
    {
        foreach (Cell cell in list_Cells)
        {
            // A cell on the start row can update both left and right, and a cell on the start
            // column can update both bottom and top; a single cell on the row makes left and right
            // the same cell.
            if (cell.CellY == startCell.CellY)
            {
                if (cell_left == null || cell.CellX < cell_left.CellX)
                    cell_left = cell;

                if (cell_right == null || cell.CellX > cell_right.CellX)
                    cell_right = cell;
            }

            if (cell.CellX == startCell.CellX)
            {
                if (cell_bottom == null || cell.CellY < cell_bottom.CellY)
                    cell_bottom = cell;

                if (cell_top == null || cell.CellY > cell_top.CellY)
                    cell_top = cell;
            }
        }

        ParticleSystemDestroy psd = null;

        int startX = startCell.CellX;
        int startY = startCell.CellY;

        // Centres the band on the start cell using integer division: lineBold 3 shifts by 1 and
        // covers offsets -1 to 1, while lineBold 2 shifts by 0 and covers 0 to 1.
        startX -= (lineBold-1)/2;
        startY -= (lineBold-1)/2;

        Cell lineCell = null;

        // Equal ends mean the row holds at most one target, so no horizontal line is drawn.
        if (cell_left != cell_right)
        {
            for (int stepX = 0; stepX < lineBold; stepX++)
            {
                // Each step picks one row of the band; a missing cell skips that row and leaves
                // the band thinner.
                lineCell = CellsController.instance.GetCell(startX, startY + stepX);
                if (lineCell == null) continue;

                Vector3 startPos = _transform.position;
                startPos.y = lineCell._transform.position.y;

                // The left and right particles start at the same point and separate as the eases
                // pull them toward opposite ends.
                psd = GetPSD(startPos);
                list_Left.Add(psd);

                psd = GetPSD(startPos);
                list_Right.Add(psd);
            }
        }

        // Columns are built the same way: each band column gets a top and a bottom particle at
        // that column's x.
        if (cell_top != cell_bottom)
        {
            for (int stepY = 0; stepY < lineBold; stepY++)
            {
                lineCell = CellsController.instance.GetCell(startX + stepY, startY);
                if (lineCell == null) continue;

                Vector3 startPos = _transform.position;
                startPos.x = lineCell._transform.position.x;

                psd = GetPSD(startPos);
                list_Top.Add(psd);

                psd = GetPSD(startPos);
                list_Bottom.Add(psd);
            }
        }
    }
}
