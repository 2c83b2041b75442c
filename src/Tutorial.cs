/*
 * Runs a step-by-step tutorial from JSON text resources. Each entry under "Stages" becomes a
 * TutorStage whose action class is found by reflection. Update starts the queued stage, updates it
 * each frame, and moves to the next stage in list order once it reports finished. Extra tutors,
 * keyed by DopTutors, are marked complete as bits of a long in player data, and CheckStory picks a
 * story tutor from mission progress. A task hint swaps in its own stage list until FinishTaskHint
 * restores the saved one.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using System.Reflection;
using Random = UnityEngine.Random;

/// <summary>
/// Base stage behaviour. IsFinished defaults to true, so an action that does not override it ends
/// after one DoUpdate.
/// </summary>
class TutorAction
{
    public bool Pause;
    public virtual void DoUpdate(){}
    public virtual void DoStart(){}
    public virtual bool IsFinished() { return true; }
    public virtual void OnValidTouched(string objName) { }
    public virtual void OnEvent(TutorEvent evnt) { }
}

class TutorStage
{
    public string Name;
    public TutorAction Action;
    /// <summary>
    /// Builds the class named "Tutor" plus the Action key, so Action "Wait" gives TutorWait,
    /// through its JSONNode constructor. If the type, the constructor or the cast is missing,
    /// Action, Name and Pause stay unset.
    /// </summary>
    public TutorStage(utils.JSONNode node)
    {
        Assembly assembly = Assembly.Load("Assembly-CSharp");
        var type = assembly.GetType("Tutor" + node.GetKey("Action"));
        if (type != null)
        {
            var constr = type.GetConstructor(new Type[] { typeof(utils.JSONNode) });
            if (constr != null)
            {
                object obj = constr.Invoke(new object[] { node });
                Action = obj as TutorAction;
                if (Action != null)
                {
					Name = node.GetKey("Name");
					Action.Pause = node.GetBool("Pause");
                }
            }
        }

    }
}
class Tutorial : ExtMonoBeh
{
    static List<TutorStage> _stages = new List<TutorStage>();
    public bool IsLoaded
    {
        get { return _stages.Count > 0; }
    }
    
    
    public static Tutorial Instance { get; private set; }
    protected override void OnAwake()
    {
        base.OnAwake();
        if (Instance == null)
        {
            Instance = this;

        }
        else
        {
            DestroyImmediate(this);
        }
    }

    [SerializeField] DopTutors _tutor;

    #region Stories

    struct StoryLevel
    {
        public readonly DopTutors Story;
        public readonly int Mission;

        public StoryLevel(DopTutors s, int m)
        {
            Story = s;
            Mission = m;
        }
    }
    /// <summary>
    /// Story tutors paired with their trigger mission, checked in this order by CheckStory.
    /// </summary>
    private static StoryLevel[] _storyLine = 
    {
        new StoryLevel(DopTutors.Story2, 2),  
        new StoryLevel(DopTutors.Story3, 3),  
        new StoryLevel(DopTutors.Story4, 4),  
        new StoryLevel(DopTutors.Story5, 10),  
        new StoryLevel(DopTutors.Story6, 21),  
        new StoryLevel(DopTutors.Story7, 29),  
        new StoryLevel(DopTutors.Story8, 33),  
        new StoryLevel(DopTutors.Story9, 38), 
        new StoryLevel(DopTutors.Story10, 50),
        new StoryLevel(DopTutors.Story11, 51),
        new StoryLevel(DopTutors.Story14, 61),
        new StoryLevel(DopTutors.Story15, 66),
        new StoryLevel(DopTutors.Story16, 72),
        new StoryLevel(DopTutors.Story17, 82),
        new StoryLevel(DopTutors.Story18, 90),
        new StoryLevel(DopTutors.Story19, 95),
        new StoryLevel(DopTutors.Story20, 110),
        new StoryLevel(DopTutors.Story21, 111),
        new StoryLevel(DopTutors.Story22, 116),
        new StoryLevel(DopTutors.Story23, 124),

        new StoryLevel(DopTutors.Story24, 132),
        new StoryLevel(DopTutors.Story27, 138),
        new StoryLevel(DopTutors.Story28, 144),
        new StoryLevel(DopTutors.Story29, 150),
        new StoryLevel(DopTutors.Story30, 156),
        
        new StoryLevel(DopTutors.Story31, 161),
        new StoryLevel(DopTutors.Story32, 165),
        new StoryLevel(DopTutors.Story33, 172),
        new StoryLevel(DopTutors.Story34, 178),
        new StoryLevel(DopTutors.Story35, 186),
        new StoryLevel(DopTutors.Story36, 193),
        new StoryLevel(DopTutors.Story37, 199),
        new StoryLevel(DopTutors.Story38, 204),
        new StoryLevel(DopTutors.Story39, 208)
        
    };

    #endregion
    #region Load save

    /// <summary>
    /// Clears the completion bit first so AddDopTutor does not skip the tutor, which lets a
    /// finished tutor be replayed. The XOR only runs when the bit is set, so it always clears it.
    /// </summary>
    public void RunDopTutor(DopTutors tutor)
    {
		if (IsDopTutorComplete(tutor))
		{
			var d = DataStorage.Player.DopTutor;
			long t = 1L << (int)tutor;
			d ^= t;
			DataStorage.Player.DopTutor = d;
		}

		AddDopTutor(tutor);
    }

	void LoadJson(string jsonRes, string startStage)
	{
	    _stages.Clear();
        string lang = string.Empty;
        
		var js = Resources.Load<TextAsset>(jsonRes + lang);
		if (js)
		{
			Init(js.text, startStage);
		}
		else
		{
            js = Resources.Load<TextAsset>(jsonRes);
            if (js)
			{
				Init(js.text, startStage);
			}
		}
	}
	/// <summary>
	/// Builds stages in JSON order and queues either the named start stage or the first stage. With
	/// no start stage, Stages must not be empty. _curStage is cleared so the next Update calls
	/// DoStart.
	/// </summary>
	void Init(string json, string startStage)
	{

	    _stages.Clear();

        var r = utils.JSON.Parse(json);
		var stages = r["Stages"];
		for (int i = 0; i < stages.Count; i++)
		{
			var stNode = stages[i];
            
			var stage = new TutorStage(stNode);
			_stages.Add(stage);
		}

		if (!string.IsNullOrEmpty(startStage))
		{
			Jump(startStage);
		    // Jump leaves _nextStage null when no name matches. A TutorSave start stage restores
		    // its saved state before it runs.
		    if (_nextStage != null)
		    {
		        var s = _nextStage.Action as TutorSave;
		        if (s != null)
                    s.Load();
                
            }
		}
		else
		{
			_nextStage = _stages[0];
		}
		_curStage = null;
	}

    #endregion

    static TutorStage _nextStage;
	static TutorStage _curStage;

	/// <summary>
	/// Does nothing until DataStorage is loaded. A queued stage becomes current and gets DoStart
	/// once, then DoUpdate every frame.
	/// </summary>
	void Update ()
    {
		if (!DataStorage.IsLoaded)
			return;

	    if (_nextStage != null)
	    {
	        _curStage = _nextStage;
	        _nextStage = null;

	        Helper.Log("TUTOR:" + _stages.IndexOf(_curStage) + ":" + _curStage.Action);
            _curStage.Action.DoStart();
            if (_curStage != null && _curStage.Action.Pause)
            {
            }
        }
		
		
			if (_curStage != null)
			{
				_curStage.Action.DoUpdate();
				// DoUpdate may jump or clear the stage, so _curStage is checked again. A stage
				// queued during DoUpdate takes priority over the normal advance, and the stage
				// stored by RunTaskHint is never advanced here.
				if (_curStage != null && _curStage != _curStored && _curStage.Action.IsFinished() && _nextStage == null)
				{
					_nextStage = GetNextStage();
					_curStage = null;
					if (_nextStage == null)
					{
                        Helper.Log("Tutor finished");

						// The end of the list only clears _tutor; the completion bit is not set
						// here.
						if (HaveDopTutors)
						{
							_tutor = DopTutors.None;
						}
						
					}
                }
			}
	}

	public void Jump(string next)
	{
        _curStage = null;
		_nextStage = _stages.FirstOrDefault(x => x.Name == next);
	}

	public bool IsFinished
	{
		get { return _nextStage == null; }
	}

    
    public static bool IsDopTutorComplete(DopTutors tutor)
	{
		var tuts = DataStorage.Player.DopTutor;
		long tmp = 1L << (int)tutor;
		if ((tuts & tmp) != 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Requires Instance, because it clears the active tutor through it. An already complete tutor
	/// is left alone and nothing is saved.
	/// </summary>
	public static void SetDopTutorCompleted(DopTutors tutor)
	{
		if (IsDopTutorComplete(tutor))
			return;
		
		var tuts = DataStorage.Player.DopTutor;
		long tmp = 1L << (int)tutor;
		tuts |= tmp;
		DataStorage.Player.DopTutor = tuts;
		Saver.DoSave();
		Instance.FinishDopTutor();
	}

	public void AddDopTutor(DopTutors tutor)
	{
		if (IsDopTutorComplete(tutor))
			return;
		_tutor = tutor;
		// The enum name picks the resource, so Story3 loads tutorial/Story3.
		LoadJson("tutorial/" + tutor, string.Empty);
	}

	/// <summary>
	/// Steps forward without calling DoStart. If the name does not follow _curStage, it runs to
	/// null.
	/// </summary>
	public void MoveStageTo(string stageName)
	{
		while (_curStage != null && _curStage.Name != stageName)
		{
			_curStage = GetNextStage();
		}
	}

	public TutorStage GetNextStage()
	{
		// A null or unknown stage gives index -1, so this returns the first stage. After the last
		// stage it returns null.
		var i = _stages.IndexOf(_curStage);
		i++;
		if (i < _stages.Count)
		{
			return _stages[i];
		}
		return null;
	}

	public TutorStage GetCurStage()
	{
		return _curStage;
	}

    string _hint;
    static List<TutorStage> _stagesStored;
    static TutorStage _curStored;
    static TutorStage _nextStored;
	/// <summary>
	/// Saves a copy of the stage list and the stage to resume after the hint, then loads the hint
	/// JSON as the new list. With no current or queued stage, the stored stages keep their earlier
	/// values.
	/// </summary>
	public void RunTaskHint(string hint)
	{
		if (!string.IsNullOrEmpty(hint))
		{
            _hint = hint;
            _stagesStored = _stages.ToList();
			if (_curStage != null)
			{
				_curStored = _curStage;
				_nextStored = GetNextStage();
			}
			else if (_nextStage != null)
			{
				_curStored = _curStage;
				_nextStored = _nextStage;
			}
			Init(hint, string.Empty);
		}
	}

	public bool IsHintNow
	{
		get
	    {
            return ! string.IsNullOrEmpty(_hint);
	    }
	}
	

	/// <summary>
	/// Needs an earlier RunTaskHint, because it reads _stagesStored. The stored next stage resumes,
	/// so an interrupted current stage is not restarted.
	/// </summary>
	public void FinishTaskHint()
	{
	    _stages = _stagesStored.ToList();
	    _nextStage = _nextStored;
        _curStored = null;
        _nextStored = null;
        _hint = string.Empty;
	}
	
	void FinishDopTutor()
	{
		_tutor = DopTutors.None;
	}

	public bool HaveDopTutors
	{
		get { return _tutor != DopTutors.None; }
	}

	public DopTutors DopTutor
	{
		get { return _tutor; }
	}
	

	public static void CheckDopTutors()
	{
	}

    public void OnValidTouchTouched(string objName)
	{
		if (_curStage != null)
		{
		    _curStage.Action.OnValidTouched(objName);
		}
	}

	public void OnMatch3Reward()
	{
		if (_curStage != null)
		{
			_curStage.Action.OnEvent(TutorEvent.Match3Reward);
		}
	}

	/// <summary>
	/// Skipped while any tutor runs or once this one is complete. If CurPers is above 0, it is
	/// marked complete first, which makes the later AddDopTutor return early.
	/// </summary>
	public static void CheckDopTutorChangePers()
	{
	    if (Instance.HaveDopTutors || IsDopTutorComplete(DopTutors.ChangePers))
	        return;

		if (DataStorage.Player.CurPers > 0)
		{
			SetDopTutorCompleted(DopTutors.ChangePers);
		}

		if (DataStorage.Player.Personages.Count > 1)
		{
			Instance.AddDopTutor(DopTutors.ChangePers);
		}
	}

	/// <summary>
	/// Starts at most one story tutor per call: Story1 on mission 0, then the first storyline entry
	/// whose mission is current, then Story25.
	/// </summary>
	public static void CheckStory()
	{
		if (Instance.HaveDopTutors)
			return;

		if (!IsDopTutorComplete(DopTutors.Story1))
		{
			if ( ! DataStorage.Player.IsCurrentMission(0))
			{
				SetDopTutorCompleted(DopTutors.Story1);
			}
			else
			{
				Instance.AddDopTutor(DopTutors.Story1);
				return;
			}
		}

		for (int i = 0; i < _storyLine.Length; i++)
		{
			if (CheckStoryMission(_storyLine[i].Story, _storyLine[i].Mission))
				return;
		}

	    if (!IsDopTutorComplete(DopTutors.Story25) 
	        && ChallengeContext.ChallengeIdx == 1 
	        && ScreenManager.CurManager is ChallengeContext)
	    {
	        if (DataStorage.Player.HavePers(3))
	        {
	            SetDopTutorCompleted(DopTutors.Story25);
	        }
            else if (DataStorage.Player.IsChallengeMissionComplete(1, 5))
	        {
	            Instance.AddDopTutor(DopTutors.Story25);
	            return;
	        }
        }

    }
    

	/// <summary>
	/// Example, Story5 with mission 10: if mission 10 is complete, the tutor is marked done and
	/// this returns false. If mission 10 is current, the tutor starts and this returns true, which
	/// stops CheckStory.
	/// </summary>
	private static bool CheckStoryMission(DopTutors story, int levelIdx)
	{
		if (!IsDopTutorComplete(story))
		{
			if (DataStorage.Player.IsMissionComplete(levelIdx))
			{
				SetDopTutorCompleted(story);
			}
			else if (DataStorage.Player.IsCurrentMission(levelIdx))
			{
				Instance.AddDopTutor(story);
                return true;
			}
		}
        return false;
	}
}
