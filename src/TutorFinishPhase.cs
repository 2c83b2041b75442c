/*
 * Tutorial step that, when started, marks the DopTutors value read from "Type" as completed, and
 * skips that call when it is None.
 */
using UnityEngine;
using System;
using utils;

class TutorFinishPhase : TutorAction
{
    private readonly DopTutors _tutor;

    public TutorFinishPhase(JSONNode node)
    {
        _tutor = node.GetEnum<DopTutors>("Type", DopTutors.None);
    }

    public override void DoStart()
    {
		base.DoStart();		
        DoUpdate();
        if(_tutor != DopTutors.None)
        {
            Tutorial.SetDopTutorCompleted(_tutor);
        }
    }
}
