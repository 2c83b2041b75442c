/*
 * Tutorial step that reads a camera target position, a zoom (default 19), a duration (default 1)
 * and a lowercased "Pers" key from its JSON node. DoStart calls Init, and DoUpdate calls Init and
 * returns straight away while _inited is false. IsFinished only reports the _isFinished flag.
 */
using utils;
using System;
using DG.Tweening;
using UnityEngine;

class TutorMoveCamera : TutorAction
{
    private Vector3 _pos;
    private readonly float _zoom;
    private readonly string _pers;
    private readonly float _duration;
    private bool _isFinished;
    private Vector3 _from;
    private float _time;
    private float _startZoom;
    private bool _inited;


    public TutorMoveCamera(JSONNode node)
    {
        _pos = node.GetVector("Pos", Vector3.zero);
        _zoom = node.GetFloat("Zoom", 19f);
        _duration = node.GetFloat("Duration", 1);
        _pers = node.GetKey("Pers", string.Empty).ToLowerInvariant();
    }
     
    public override void DoStart()
    {
		base.DoStart();		
        Init();
    }


    private void Init()
    {
        if(_inited)
        {
            return;
        }
    }


    public override void DoUpdate()
    {
		base.DoUpdate();
        if(!_inited)
        {
            Init();
            return;
        }
    }


    public override bool IsFinished()
    {
        return _isFinished;
    }
}
