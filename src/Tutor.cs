/*
 * Scripted match-3 tutorials, one shared object per tutorial level, each a small step machine.
 * TutorFabric.Get starts the one for the current level. The game then calls OnMove after each move
 * or tap, and all but the level 110 tutorial wait for a static field before advancing _curStep.
 * Through M3Tutor each step sets text and an arrow, limits touchable cells and marks tips; the
 * last step calls TurnOff. WaitTap tells whether the current step expects a tap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Generic tutorial: a guided move with "tutor{level}_text1", then a tap with "tutor{level}_text2",
/// then shutdown.
/// </summary>
class M3OneStepTutor : IMatch3Tutor
{
	int _curStep;
	readonly int _level;
	readonly int _arrow;
	readonly int _side;
	readonly int _valid1;
	readonly int _valid2;
	readonly int[] _tips;

	/// <summary>
	/// _arrow is the cell the arrow points at and _side goes to the window with it. valid1 and
	/// valid2 go to SetValidTouch and tips lists the marked cells; level 4 points at 11, allows 11
	/// to 19 and marks 11, 18 and 20.
	/// </summary>
	public M3OneStepTutor(int level, int arrow, int side, int valid1, int valid2, params int[] tips)
	{
		_level = level;
		_arrow = arrow;
		_side = side;
		_valid1 = valid1;
		_valid2 = valid2;
		_tips = tips;
	}

	public bool WaitTap
	{
		get; private set;
	}

	public void OnStart(M3FieldView field)
	{
		// Resetting the step lets the shared instance run again.
		_curStep = 0;

		// Both touch ends are first set to M3Field.Size, then replaced by the tutorial range once
		// the window is up.
		field.SetValidTouch(M3Field.Size, M3Field.Size);

		M3Tutor.Init();
		M3Tutor.Wnd.Setup("tutor" + _level + "_text1", field.GetCellTransform(_arrow), _side);
		M3Tutor.SetValidTouch(field, _valid1, _valid2);
		M3Tutor.ShowTips(field, _tips);
	}

	void NextStep(M3FieldView field)
	{
		// The first call follows the guided move and asks for a tap; any later call ends the
		// tutorial.
		if(_curStep == 0)
		{
			M3Tutor.Wnd.SetText("tutor" + _level + "_text2");
			M3Tutor.MakeWantTap(field);
			WaitTap = true;
		}
		else if(_curStep >= 1)
		{
			M3Tutor.TurnOff(field);
		}

		_curStep++;
	}

	public void OnMove(M3FieldView field)
	{
		WaitTap = false;
		// NextStep runs only after the field stops animating.
		M3Tutor.WaitFieldStatic(field, NextStep);
	}
}

/// <summary>
/// Level 1 tutorial in six steps: a guided move, a tap, a mana potion from a highlighted button,
/// the first ability from a highlighted copy, a touch on one chosen cell, and a final tap.
/// </summary>
class M3TutorLevel1 : IMatch3Tutor
{
	int _curStep;
	M3FieldView _field;

	public bool WaitTap
	{
		get; private set;
	}

	public void OnStart(M3FieldView field)
	{
		_curStep = 0;

		field.SetValidTouch(M3Field.Size, M3Field.Size);

		M3Tutor.Init();
		M3Tutor.Wnd.Setup("tutor1_text1", field.GetCellTransform(12), 0);
		M3Tutor.SetValidTouch(field, 12, 20);
		M3Tutor.ShowTips(field, new[] { 12, 19, 21 });
	}

	public void OnMove(M3FieldView field)
	{
		WaitTap = false;
		M3Tutor.WaitFieldStatic(field, NextStep);
	}

	void OnManaClone(ExtMonoBeh item)
	{
		// The click hook is added only when the clone has a Button.
		Button btn = item.GetComponent<Button>();
		if(btn != null)
		{
			btn.onClick.AddListener(OnManaClick);
		}
	}

	void OnAbilityClone(ExtMonoBeh grid)
	{
		// The highlighted copy is wired to OnAbilityClick and set up with the current character
		// id, 0 and the character level.
		AbilityItem item = grid.GetChild<AbilityItem>("ability0");
		item.OnClick += OnAbilityClick;
		item.Setup(DataStorage.Player.CurrentPersParams.Id, 0, DataStorage.Player.CurrentPersLevel);
	}

	void NextStep(M3FieldView field)
	{
		// The field is kept so the button handlers can advance the tutorial through OnMove.
		_field = field;
		if(_curStep == 0)
		{
			M3Tutor.Wnd.SetText("tutor1_text1_2");
			field.DisableTouches();
			M3Tutor.MakeWantTap(field);
			WaitTap = true;
		}
		else if(_curStep == 1)
		{
			DataStorage.Player.GainReward(new DbResVal(5, 1), "tutorial");
			M3Tutor.Wnd.SetText("tutor1_text2");
			// Board touches are off while the mana button is highlighted, so this step advances
			// through OnManaClick rather than a move.
			field.DisableTouches();
			M3Tutor.Wnd.Highlight("btn_mana", "btn_mana", ScreenManager.CurManager.GetScreen("game"), Vector3.right * 0.09f, OnManaClone);
		}
		else if(_curStep == 2)
		{
			M3Tutor.Wnd.HideHighlight();
			M3Tutor.Wnd.SetText("tutor1_text3");
			AbilityItem ability = ScreenManager.CurManager.GetScreen<GameWnd>().GetChild<AbilityItem>("ability0");
			// Selection is on only while Highlight runs.
			ability.SetSelection(true);
			M3Tutor.Wnd.Highlight("grid", "ability0", ScreenManager.CurManager.GetScreen("game"), new Vector3(0f, 0f, 0f), OnAbilityClone);
			ability.SetSelection(false);
		}
		else if(_curStep == 3)
		{
			M3Tutor.Wnd.HideHighlight();
			int place = 20;
			// Picks the first of cells 20, 19 and 11 that holds a plain coloured chip with no
			// bonus, else 12 without a check. A bonus on 20 with a plain chip on 19 gives 19.
			if(!Match3Helper.IsValidColorType(field.Place(place).Chip.Type) || field.Place(place).Chip.Bonus != M3ChipBonus.None)
			{
				place = 19;
				if(!Match3Helper.IsValidColorType(field.Place(place).Chip.Type) || field.Place(place).Chip.Bonus != M3ChipBonus.None)
				{
					place = 11;
					if(!Match3Helper.IsValidColorType(field.Place(place).Chip.Type) || field.Place(place).Chip.Bonus != M3ChipBonus.None)
					{
						place = 12;
					}
				}
			}

			M3Tutor.Wnd.Setup("tutor1_text3", field.GetCellTransform(place), 0);
			M3Tutor.SetValidTouch(field, place, place);
			M3Tutor.ShowTips(field, place);
		}
		else if(_curStep == 4)
		{
			M3Tutor.Wnd.SetText("tutor1_text4");
			M3Tutor.MakeWantTap(field);
			WaitTap = true;
		}
		else if(_curStep >= 5)
		{
			M3Tutor.TurnOff(field);
		}

		_curStep++;
	}

	void OnAbilityClick(AbilityItem item)
	{
		M3Tutor.Wnd.HideHighlight();
		// Forwards the click to the game window's own ability0 item rather than the copy, then
		// advances.
		ScreenManager.CurManager.GetScreen<GameWnd>().OnClickAbility(ScreenManager.CurManager.GetScreen<GameWnd>().GetChild<AbilityItem>("ability0"));
		OnMove(_field);
	}

	void OnManaClick()
	{
		// Mana rises by the potion's value, capped at MaxMana, only if the payment succeeds; the
		// tutorial advances either way.
		if(DataStorage.Player.PayRes("mana_potion", 1, "match3"))
		{
			GameData.Mana += DataStorage.GetResource("mana_potion").Value;
			if(GameData.Mana > DataStorage.Contants.MaxMana)
			{
				GameData.Mana = DataStorage.Contants.MaxMana;
			}
			GameData.Statistic.applied_mana_bottles++;
		}
		OnMove(_field);
	}
}

/// <summary>
/// Level 110 tutorial of two taps. OnMove advances at once, without waiting for the field to
/// settle.
/// </summary>
class M3TutorLevel110 : IMatch3Tutor
{
	int _curStep;

	public bool WaitTap
	{
		get; private set;
	}

	public void OnStart(M3FieldView field)
	{
		_curStep = 0;

		// Touches are disabled and the very first step already asks for a tap.
		field.DisableTouches();

		M3Tutor.Init();
		M3Tutor.Wnd.Setup("tutor110_text1", field.GetCellTransform(11), 0);
		M3Tutor.MakeWantTap(field);
		WaitTap = true;
	}

	void NextStep(M3FieldView field)
	{
		if(_curStep == 0)
		{
			M3Tutor.Wnd.SetText("tutor110_text2");
			M3Tutor.MakeWantTap(field);
			WaitTap = true;
		}
		else if(_curStep >= 1)
		{
			M3Tutor.TurnOff(field);
		}

		_curStep++;
	}

	public void OnMove(M3FieldView field)
	{
		WaitTap = false;
		NextStep(field);
	}
}

/// <summary>
/// Level 2 tutorial: two guided moves, a tap, then shutdown.
/// </summary>
class M3TutorLevel2 : IMatch3Tutor
{
	int _curStep;

	public bool WaitTap
	{
		get; private set;
	}

	public void OnStart(M3FieldView field)
	{
		_curStep = 0;

		field.DisableTouches();

		M3Tutor.Init();
		M3Tutor.Wnd.Setup("tutor2_text1", field.GetCellTransform(11), 0);
		M3Tutor.SetValidTouch(field, 11, 19);
		M3Tutor.ShowTips(field, new[] { 11, 18, 20, 21 });
	}

	void NextStep(M3FieldView field)
	{
		if(_curStep == 0)
		{
			M3Tutor.Wnd.Setup("tutor2_text2", field.GetCellTransform(19), 2);
			// The touch range is given as 19 then 11, the reverse of the first step's pair.
			M3Tutor.SetValidTouch(field, 19, 11);
			M3Tutor.ShowTips(field, new[] { 19, 10, 12 });
		}
		else if(_curStep == 1)
		{
			M3Tutor.Wnd.SetText("tutor2_text3");
			M3Tutor.MakeWantTap(field);
			WaitTap = true;
		}
		else if(_curStep >= 2)
		{
			M3Tutor.TurnOff(field);
		}

		_curStep++;
	}

	public void OnMove(M3FieldView field)
	{
		WaitTap = false;
		M3Tutor.WaitFieldStatic(field, NextStep);
	}
}

/// <summary>
/// Level 5 tutorial: guided moves from cell 11 and then cell 28, followed by a tap.
/// </summary>
class M3TutorLevel5 : IMatch3Tutor
{
	int _curStep;

	public bool WaitTap
	{
		get; private set;
	}

	public void OnStart(M3FieldView field)
	{
		_curStep = 0;

		field.SetValidTouch(M3Field.Size, M3Field.Size);

		M3Tutor.Init();
		M3Tutor.Wnd.Setup("tutor5_text1", field.GetCellTransform(11), 0);
		M3Tutor.SetValidTouch(field, 11, 19);
		M3Tutor.ShowTips(field, new[] { 11, 17, 18, 27, 35 });
	}

	void NextStep(M3FieldView field)
	{
		if(_curStep == 0)
		{
			M3Tutor.Wnd.Setup("tutor5_text2", field.GetCellTransform(28), 0);
			M3Tutor.SetValidTouch(field, 28, 36);
			M3Tutor.ShowTips(field, new[] { 28, 35, 37 });
		}
		else if(_curStep == 1)
		{
			M3Tutor.Wnd.SetText("tutor5_text3");
			M3Tutor.MakeWantTap(field);
			WaitTap = true;
		}
		else if(_curStep >= 2)
		{
			M3Tutor.TurnOff(field);
		}

		_curStep++;
	}

	public void OnMove(M3FieldView field)
	{
		WaitTap = false;
		M3Tutor.WaitFieldStatic(field, NextStep);
	}
}

/// <summary>
/// Level 7 tutorial: a single guided move ends it, though WaitTap is set true from the start.
/// </summary>
class M3TutorLevel7 : IMatch3Tutor
{
	int _curStep;

	public bool WaitTap
	{
		get; private set;
	}

	public void OnStart(M3FieldView field)
	{
		_curStep = 0;

		field.SetValidTouch(M3Field.Size, M3Field.Size);

		M3Tutor.Init();
		M3Tutor.Wnd.Setup("tutor7_text1", field.GetCellTransform(11), 0);
		M3Tutor.SetValidTouch(field, 11, 19);
		M3Tutor.ShowTips(field, new[] { 11, 18, 20 });
		WaitTap = true;
	}

	void NextStep(M3FieldView field)
	{
		if(_curStep == 0)
		{
			M3Tutor.TurnOff(field);
		}

		_curStep++;
	}

	public void OnMove(M3FieldView field)
	{
		WaitTap = false;
		M3Tutor.WaitFieldStatic(field, NextStep);
	}
}

/// <summary>
/// Maps level ids to tutorial objects. The table is built once on first use and shared across plays
/// of the same level.
/// </summary>
class TutorFabric
{
	static Dictionary<int, IMatch3Tutor> _tutors;

	static void InitTutors()
	{
		// Ids must be unique, because Dictionary.Add throws on a duplicate key.
		_tutors.Add(1, new M3TutorLevel1());
		_tutors.Add(2, new M3TutorLevel2());
		// Arguments are level, arrow cell, side, the two touch cells and then the tip cells.
		_tutors.Add(3, new M3OneStepTutor(3, 12, 0, 12, 20, 12, 18, 19, 21, 22));
		_tutors.Add(4, new M3OneStepTutor(4, 11, 0, 11, 19, 11, 18, 20));
		_tutors.Add(5, new M3TutorLevel5());
		_tutors.Add(7, new M3TutorLevel7());
		_tutors.Add(8, new M3OneStepTutor(8, 10, 3, 10, 11, 10, 3, 19));
		_tutors.Add(15, new M3OneStepTutor(15, 12, 0, 12, 20, 12, 19, 21));
		_tutors.Add(20, new M3OneStepTutor(20, 20, 1, 20, 19, 20, 11, 27));
		_tutors.Add(31, new M3OneStepTutor(31, 20, 1, 19, 20, 11, 20, 27));
		_tutors.Add(37, new M3OneStepTutor(37, 18, 0, 18, 26, 18, 25, 27));
		_tutors.Add(40, new M3OneStepTutor(40, 8, 3, 8, 9, 8, 10, 11));
		_tutors.Add(45, new M3OneStepTutor(45, 27, 0, 27, 35, 34, 27, 36));
		_tutors.Add(61, new M3OneStepTutor(61, 12, 0, 12, 20, 12, 18, 19, 21));
		_tutors.Add(76, new M3OneStepTutor(76, 19, 3, 19, 20, 19, 12, 28));
		_tutors.Add(91, new M3OneStepTutor(91, 29, 3, 29, 30, 29, 22, 38));
		_tutors.Add(106, new M3OneStepTutor(106, 20, 3, 20, 21, 20, 13, 29));
		_tutors.Add(110, new M3TutorLevel110());
		_tutors.Add(121, new M3OneStepTutor(121, 12, 0, 12, 20, 19, 12, 21));
	}

	static public IMatch3Tutor Get(M3FieldView field)
	{
		if(!GameData.Level.IsTutorial)
		{
			return null;
		}

		if(_tutors == null)
		{
			_tutors = new Dictionary<int, IMatch3Tutor>();
			InitTutors();
		}

		IMatch3Tutor tutor;
		// A tutorial level with no entry gives null and starts nothing; otherwise the tutorial is
		// started here before it is returned.
		_tutors.TryGetValue(GameData.LevelId, out tutor);
		if(tutor != null)
		{
			tutor.OnStart(field);
		}

		return tutor;
	}
}
