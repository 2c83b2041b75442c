/*
 * Hides objects under runic plates at level start and reveals them once their plates are cleared.
 * OnStart takes the Hidden task's target, subtracts what the level already holds, and places 1x2
 * and 2x1 hiddens at random free RunicPlate cells through PushHidden. OnCellCollect scans the
 * stored hiddens and queues a reveal command for each one whose covering cells are all gone. Every
 * path through OnStart ends by invoking event 1 with "start".
 */
using System.Collections.Generic;

// hidden gnome
internal class HiddenFunc : IFieldFunc
{
    public void OnStart(M3Field field)
    {
        var count = 0;
        // The first valid Hidden task supplies the count, and its value is overwritten with -1.
        for (int i = 0; i < GameData.Level.Tasks.Length; i++)
        {
            if (GameData.Level.Tasks[i].IsValid 
                && GameData.Level.Tasks[i].Type == M3TaskType.Hidden)
            {
                count = GameData.Level.Tasks[i].Value;
                GameData.Level.Tasks[i].Value = -1;
                break;
            }
        }

        // Hiddens already accounted for by the level are subtracted, so only the remainder is
        // placed randomly.
        count -= Match3Helper.GetHealthForTask(GameData.Level, M3TaskType.Hidden, -1);
        if (count <= 0)
        {
            // The start event fires even when nothing needs placing.
            EventsManager.Instance.Invoke(1, "start");
            return;
        }

        var poss = new List<int>(M3Field.Size);
        var hiddens = new[]
        {
            new M3Hidden() {Width = 1, Height = 2, Cover = M3CellType.RunicPlate},
            new M3Hidden() {Width = 2, Height = 1, Cover = M3CellType.RunicPlate}
        };

        var offset = 0;
        // offset counts consecutive failed placements. It resets to 0 on success, and the loop
        // gives up after 20 failures in a row or when no free plate remains.
        while (count > 0 && offset < 20)
        {
            poss.Clear();
            for (int i = 0; i < M3Field.Size; i++)
            {
                // -1 marks a cell that no hidden occupies.
                if (GameData.Level.Hidden[i] != -1)
                    continue;

                var cell = field.Place(i);
                if (cell.Cell.Type != M3CellType.RunicPlate)
                    continue;

                poss.Add(i);
            }

            if (poss.Count == 0)
                break;

            var ix = Helper.SyncRand(0, poss.Count);
            // The shape alternates with offset + count. For example, count 3 and offset 0 pick
            // index 1 (2x1); if that fails, offset 1 picks index 0 (1x2) at a fresh random cell.
            if (GameData.Level.PushHidden(hiddens[(offset + count) % hiddens.Length], poss[ix]))
            {
                count--;
                offset = 0;
            }
            else
            {
                ++offset;
            }
        }

        EventsManager.Instance.Invoke(1, "start");
    }

    public void OnTurn(M3Field field)
    {

    }

    public void SkipNextTurn()
    {

    }

    public void OnCellCollect(M3Field field, int cell)
    {
        for (int i = 0; i < M3Field.Size; i++)
        {
            // Only cells whose stored value equals their own index are processed. Each such cell
            // is the starting corner of its rectangle.
            if (GameData.Level.Hidden[i] != i)
                continue;

            var place = field.Place(i);
            var hidden = place.Cell.Hidden;

            var valid = true;
            for (int j = 0; j < hidden.Height && valid; j++)
            {
                // ix starts row j of the rectangle. For a 1x2 hidden at cell 10, it checks 10 and
                // then 10 + Width.
                var ix = i + j * M3Field.Width;
                for (int w = 0; w < hidden.Width; w++)
                {
                    var cell2 = field.Place(ix).Cell;
                    // Any cover cell still holding health keeps the hidden covered.
                    if (cell2.Type == hidden.Cover && cell2.Health > 0)
                    {
                        valid = false;
                        break;
                    }

                    ix++;
                }
            }

            if (!valid)
                continue;

            var funcCmd = M3CmdQueue.Push(new M3CmdCollectHidden());
            funcCmd.Setup(i);

            // After the reveal is queued, the slot is replaced with a default M3Hidden.
            GameData.Level.PushHidden(new M3Hidden(), i);
        }
    }

    public void OnUpdate(M3Field field)
    {

    }
}
