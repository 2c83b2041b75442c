/*
 * Records and restores the tutorial position. TutorialPos holds the extra tutor, the scene, the
 * next stage's name, the camera lock and the allowed touch names. By default, starting a TutorSave
 * snapshots these into the player's data, saves at once and finishes immediately. After Load,
 * starting instead reads the stored position, and each update either loads its scene in single
 * mode and activates it, or, once the active scene matches ignoring case, applies the position and
 * finishes.
 */
using System;
using UnityEngine;
using utils;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

[Serializable]
internal class TutorialPos
{
    public DopTutors Tutor;
    public string Scene = "menu";
    public string Stage;
	public bool CameraLock;
	public List<string> ValidTouches;

    /// <summary>
    /// The position before any tutorial save, with no extra tutor. A new object each time, so no two
    /// profiles share one.
    /// </summary>
    public static TutorialPos start
    {
        get { return new TutorialPos { Tutor = DopTutors.None }; }
    }
}


class TutorSave : TutorAction
{
    private TutorialPos _pos = null;
    private AsyncOperation _async = null;
    /// <summary>
    /// Starts true so a plain start saves; Load clears it, which switches DoStart and DoUpdate into
    /// restore mode.
    /// </summary>
    private bool _isFinished = true;

    public TutorSave(JSONNode node)
    {
    }


    public override void DoStart()
    {
		base.DoStart();		
        if(!_isFinished)
        {
            _pos = DataStorage.Player.TutorPos;
            return;
        }

        TutorialPos pos = new TutorialPos();
        pos.Tutor = Tutorial.Instance.DopTutor;
		pos.ValidTouches = ScreenManager.ValidTouch;
        // The stored stage is the next stage's name, so a restore moves past this save step rather
        // than onto it.
        pos.Stage = Tutorial.Instance.GetNextStage().Name;
        pos.CameraLock = MenuCamera.Controller.IsLocked;
        pos.Scene = SceneManager.GetActiveScene().name;
        // A missing name is only logged; the position is still stored and saved.
        if (String.IsNullOrEmpty(pos.Stage))
        {
            Helper.LogError("Next Stage don't have 'Name' for Tutorial Save");
        }
        DataStorage.Player.TutorPos = pos;
        Saver.DoSave();
    }


    public override bool IsFinished()
    {
        return _isFinished;
    }


    public void Load()
    {
        _isFinished = false;
    }


	public override void DoUpdate()
	{
		base.DoUpdate();
        if(_isFinished)
        {
            return;
        }
        // With no load pending, a scene mismatch starts a load; otherwise the saved state is
        // applied. After a load completes, a later update reaches this branch again, finds the
        // names equal and applies.
        if(_async == null)
        {
            if (!string.Equals(SceneManager.GetActiveScene().name, _pos.Scene, StringComparison.OrdinalIgnoreCase))
            {
                _async = SceneManager.LoadSceneAsync(_pos.Scene);
            }
            else
            {
                ApplySave();
                _isFinished = true;
            }
        }
        else if(_async != null && _async.isDone)
        {
            // Clearing the operation lets the next update re-check the scene name and apply the
            // save.
            _async = null;
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(_pos.Scene));
        }
    }


    private void ApplySave()
    {
        MenuCamera.Controller.IsLocked = _pos.CameraLock;
        ScreenManager.ValidTouch = _pos.ValidTouches;
        Tutorial.Instance.AddDopTutor(_pos.Tutor);
        Tutorial.Instance.MoveStageTo(_pos.Stage);
    }
}
