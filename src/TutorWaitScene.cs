/*
 * Tutorial step that is finished while the last update saw the active scene's name exactly equal
 * "Scene", compared case-sensitively.
 */
using utils;
using UnityEngine;
using UnityEngine.SceneManagement;

class TutorWaitScene : TutorAction
{
	private readonly string _scene;
	private bool _finished;

    public TutorWaitScene(JSONNode node)
	{
		_scene = node.GetKey("Scene", string.Empty);
	}


	public override bool IsFinished()
	{
		return _finished;
	}


    public override void DoUpdate()
    {
		_finished = SceneManager.GetActiveScene().name == _scene;
	}
}
