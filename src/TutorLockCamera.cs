/*
 * Tutorial step that sets the menu camera's lock state from "Lock". If no camera controller exists
 * yet, it retries on each update and finishes only after the state has been applied.
 */
using utils;
using UnityEngine;

class TutorLockCamera : TutorAction
{
    private readonly bool _locked;
    private bool _isFinished;

    public TutorLockCamera(JSONNode node)
    {
        _locked = node.GetBool("Lock", false);
    }


    public override void DoStart()
    {
		base.DoStart();		
        DoUpdate();
    }


    public override void DoUpdate()
    {
        base.DoUpdate();
        if (MenuCamera.Controller != null)
        {
            MenuCamera.Controller.IsLocked = _locked;
            _isFinished = true;
        }
    }


    public override bool IsFinished()
    {
        return _isFinished;
    }
}
