/*
 * Tutorial step that makes the named scene active, then optionally switches to a startup screen.
 * If the active scene already matches, ignoring case, DoStart switches the screen and finishes at
 * once. Otherwise DoStart begins an additive async load, and DoUpdate polls it until done, then
 * unloads the previous scene, activates the new one, switches the screen and finishes.
 */
using utils;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

class TutorLoadScene : TutorAction
{
	private readonly string _sceneName;
	private readonly string _startupScreen;
	private bool _finished;
    private Scene _curScene;
    private AsyncOperation _async = null;

    public TutorLoadScene(JSONNode node)
	{
		// Lowercased so it can be compared with the lowercased active scene name in DoStart.
		_sceneName = node.GetKey("Scene", string.Empty).ToLowerInvariant();
        _startupScreen = node.GetKey("Screen", string.Empty);
	}


	public override void DoStart()
	{
        if (SceneManager.GetActiveScene().name.ToLowerInvariant() != _sceneName)
        {
            // Remembered before loading so DoUpdate can unload it once the additive load
            // completes.
            _curScene = SceneManager.GetActiveScene();
            _async = SceneManager.LoadSceneAsync(_sceneName, LoadSceneMode.Additive);
        }
        else
        {
            if (!string.IsNullOrEmpty(_startupScreen))
            {
                ScreenManager.CurManager.SwitchScreen(_startupScreen);
            }
            _finished = true;
        }
	}


	public override bool IsFinished()
	{
		return _finished;
	}


    public override void DoUpdate()
    {
        if(_async != null && _async.isDone)
        {
            // Clearing the operation makes this completion block run only once.
            _async = null;
            SceneManager.UnloadSceneAsync(_curScene);
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(_sceneName));
            if(!string.IsNullOrEmpty(_startupScreen))
            {
                ScreenManager.CurManager.SwitchScreen(_startupScreen);
            }
            _finished = true;
        }
    }
}
