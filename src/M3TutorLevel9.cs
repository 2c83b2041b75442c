/*
 * Scripted match-3 tutorial: OnStart shows tutor text at cell 2 with an arrow at cell 5 and sets
 * WaitTap; OnMove clears WaitTap and runs NextStep once the field settles.
 */
using UnityEngine.Events;

internal class M3TutorLevel9 : IMatch3Tutor
{
    private int _curStep;

    public bool WaitTap { get; private set; }

    public void OnStart(M3FieldView field)
    {
        _curStep = 0;
        field.SetValidTouch(M3Field.Size, M3Field.Size);
        M3Tutor.Init();
        M3Tutor.Wnd.Setup("tutor9_text1", field.GetCellTransform(2), 2);
        M3Tutor.Wnd.ShowArrow2(field.GetCellTransform(5), 2);
        field.SetValidTouch(M3Field.Size, M3Field.Size);
        field.HideTips();
        WaitTap = true;
    }

    private void NextStep(M3FieldView field)
    {
        // Only the first settled move turns the tutor off; later moves just advance the counter.
        if(_curStep == 0) M3Tutor.TurnOff(field);
        _curStep++;
    }

    public void OnMove(M3FieldView field)
    {
        WaitTap = false;
        M3Tutor.WaitFieldStatic(field, NextStep);
    }
}
