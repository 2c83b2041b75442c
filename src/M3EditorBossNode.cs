/*
 * Edits the boss of the level that the parent M3EditorWnd is editing: one tab per iteration, three
 * ability rows, a class toggle group, period, order/random toggles, a prefab dropdown and a chip
 * property panel. OnShow reloads the level and resets to iteration 0 and ability 0. Tab and
 * ability changes rebuild the view through UpdateTabs, UpdateSliders and UpdateClass, in that
 * order. Every edit is written straight into the level's M3Boss objects, and Update polls the
 * property panel each frame to copy chip changes into the current ability.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;


class M3EditorBossNode : GuiScreen
{
	readonly List<M3EditorIterTab> _pool = new List<M3EditorIterTab>();
	M3EditorIterTab _sample;

	readonly M3EditorBossAbilityItem[] _abilities = new M3EditorBossAbilityItem[3];

	ExToggle _noneClass;
	ExToggle _swapClass;
	ExToggle _resetClass;
	ExToggle _regenClass;
	ExToggle _growersClass;
	ExToggle _spawnClass;
	ExToggleGroup _class;

	InputField _period;
	ExToggle _order;
	ExToggle _random;

	M3EditorItemProps _props;
	Dropdown _prefab;

	M3Level _level;
	int _curIter = 0;
	int _curAbil = 0;

	M3Chip _chip = null;


	protected override void OnLoad ()
	{
		base.OnLoad ();
		_sample = GetChild<M3EditorIterTab>("tab");
		var iters = GetChild<ExToggleGroup>("tabs"); 
		iters.OnChange += OnChangeTab; 

		_class = GetChild<ExToggleGroup>("ability_class");
		_class.OnChange += OnAbilityClassChange;
		_noneClass = GetChild<ExToggle>("chip_none");
		_swapClass = GetChild<ExToggle>("chip_change");
		_resetClass = GetChild<ExToggle>("reset_bonus");
		_regenClass = GetChild<ExToggle>("regenerations");
		_growersClass = GetChild<ExToggle>("reset_grower");
		_spawnClass = GetChild<ExToggle>("spawn_chip");

		_period = GetChild<InputField>("edit_iterations_duration");
		// Edits to an iteration without a boss are ignored.
		_period.onValueChanged.AddListener(x=>{
			var boss = _level.Iterations[_curIter].Boss; 
			if (boss != null)
				boss.Period = Helper.Parse (x);
		});

		_order = GetChild<ExToggle>("order");
		// The order and random toggles write the same flag with opposite meanings.
		_order.OnChange += x=>{
			var boss = _level.Iterations[_curIter].Boss; 
			if (boss != null)
				boss.RandomAbility = !x.IsOn;
		};
		_random = GetChild<ExToggle>("random");
		_random.OnChange += x=>{
			var boss = _level.Iterations[_curIter].Boss; 
			if (boss != null)
				boss.RandomAbility = x.IsOn;
		};


		for (int a = 0; a < _abilities.Length; a++)
		{
			_abilities[a] = GetChild <M3EditorBossAbilityItem>("item"+a);
			_abilities[a].OnChange += UpdateCurAbility;
		}

		_props = GetChild <M3EditorItemProps>("item_props");
		_prefab = GetChild<Dropdown>("boss_prefab");
		_prefab.onValueChanged.AddListener(OnPrefabChange);
	}

	/// <summary>
	/// Option 0 removes the boss from every iteration. Any other option gives the current iteration
	/// that prefab. If the current iteration had no boss, every boss-less iteration also gets a new
	/// boss with the chosen prefab, while existing bosses keep their own.
	/// </summary>
	void OnPrefabChange(int sel)
	{
		if (sel == 0) {
			for (int i = 0; i < _level.Iterations.Count; i ++) {
				_level.Iterations[i].Boss = null;
			}
		} else {
			if (_level.Iterations[_curIter].Boss == null) {
				_level.Iterations[_curIter].Boss = new M3Boss();

				for (int i = 0; i < _level.Iterations.Count; i ++) {
					if (_level.Iterations[i].Boss == null) {
						_level.Iterations[i].Boss = new M3Boss();
						_level.Iterations[i].Boss.Prefab = _prefab.options[sel].text;
					} 
				}
			}
			_level.Iterations[_curIter].Boss.Prefab = _prefab.options[sel].text;
		}

		// Rebuilds the panel, which returns to iteration 0, and asks the parent to redraw the
		// boss.
		OnShow();
		((M3EditorWnd)Parent).RefreshBoss();
	}


	protected override void OnShow ()
	{
		base.OnShow ();
		_class.TurnAllOff();
		_level = ((M3EditorWnd)Parent).GetLevel ();
		// Guarantees an iteration 0, which the code below indexes without checks.
		if (_level.Iterations.Count < 1)
			_level.Iterations.Add (new M3Iteration ());
		_curIter = 0;
		_curAbil = 0;

		var boss = _level.Iterations[_curIter].Boss;
		// "none" is matched against the option texts; if nothing matches, the dropdown keeps its
		// previous value.
		string prefabName = boss != null ? boss.Prefab : "none";
		for (int a = 0; a < _prefab.options.Count; a++)
		{
			if (_prefab.options[a].text == prefabName)
			{
				_prefab.value = a;
				break;
			}
		}
		if (boss != null)
		{
			_order.IsOn = !boss.RandomAbility;
			_random.IsOn = boss.RandomAbility;
		}

		UpdateTabs ();
		UpdateSliders ();
		UpdateClass ();
	}

	void OnChangeTab(ExtMonoBeh tab)
	{
		// A tab's position in the pool is its iteration index; an index at or past the end appends
		// a new iteration.
		_curIter = _pool.IndexOf (tab as M3EditorIterTab);
		if (_curIter >= _level.Iterations.Count)
			_level.Iterations.Add (new M3Iteration ());

		UpdateTabs ();
		UpdateSliders ();
		UpdateClass ();
	}

	void UpdateTabs()
	{
		Helper.ResizePool (_pool, _sample, _level.Iterations.Count);
		for (int a = 0; a < _level.Iterations.Count; a++)
		{
			_pool[a].Setup (a.ToString ());
			_pool[a].IsOn = (a == _curIter);
		}
		var boss = _level.Iterations[_curIter].Boss;
		_period.text = boss != null ? boss.Period.ToString() : "-";
	}

	void UpdateSliders()
	{
		for (int a = 0; a < _abilities.Length; a++)
		{
			_abilities[a].IsSelect = (a == _curAbil);
			_abilities[a].Setup (_level.Iterations[_curIter], a);
		}
	}
		
	void UpdateClass ()
	{
		var boss = _level.Iterations[_curIter].Boss;

		// No boss shows as class None.
		_noneClass.IsOn = boss == null || boss.Abilities[_curAbil].Class == "None";
		_swapClass.IsOn = boss != null && boss.Abilities[_curAbil].Class == "Swap";
		_resetClass.IsOn = boss != null && boss.Abilities[_curAbil].Class == "RemoveBonuses";
		_regenClass.IsOn = boss != null && boss.Abilities[_curAbil].Class == "Regeneration";
		_growersClass.IsOn = boss != null && boss.Abilities[_curAbil].Class == "ResetGrowers";
		_spawnClass.IsOn = boss != null && boss.Abilities[_curAbil].Class == "Spawn";


		_chip = boss != null ? boss.Abilities[_curAbil].Chip : null;
		_props.Setup (_chip);
	}

	private void UpdateCurAbility ()
	{
		for (int a = 0; a < _abilities.Length; a++)
		{
			if (_abilities[a].IsSelect)
			{
				_curAbil = a;
				break;
			}
		}
		UpdateClass ();
	}

	void OnAbilityClassChange(ExtMonoBeh sel)
	{
		var boss = _level.Iterations[_curIter].Boss; 
		if (boss != null)
		{

			// Every class except Spawn gets a fresh default chip; Spawn keeps its current chip so
			// that it can be edited in the property panel.
			if (sel == _swapClass)
			{
				boss.Abilities[_curAbil].Class = "Swap";
				boss.Abilities[_curAbil].Chip = new M3Chip();//no parameters
			}
			else if (sel == _resetClass)
			{
				boss.Abilities[_curAbil].Class = "RemoveBonuses";
				boss.Abilities[_curAbil].Chip = new M3Chip();//no parameters
			}
			else if (sel == _regenClass)
			{
				boss.Abilities[_curAbil].Class = "Regeneration";
				boss.Abilities[_curAbil].Chip = new M3Chip();//no parameters
			}
			else if (sel == _growersClass)
			{
				boss.Abilities[_curAbil].Class = "ResetGrowers";
				boss.Abilities[_curAbil].Chip = new M3Chip();//no parameters
			}
			else if (sel == _spawnClass)
			{
				boss.Abilities[_curAbil].Class = "Spawn";
			}
			else
			{
				boss.Abilities[_curAbil].Class = "None";
				boss.Abilities[_curAbil].Chip = new M3Chip();//no parameters
			}
			// Re-reads the class and chip, which also resets the property panel to the new chip.
			UpdateClass();
		}
	}

	/// <summary>
	/// Each frame it builds a chip from the panel and compares four fields with the stored chip. On
	/// any difference it stores the new chip in the current ability and reruns Setup on the rows so
	/// their icons follow.
	/// </summary>
	new void Update()
	{
		if (_chip != null)
		{
			var temp = new M3Chip();
			_props.SetupChip(temp);

			// Only these four fields are compared, so other panel changes are not copied.
			if (temp.Type != _chip.Type || 
				temp.Health != _chip.Health || 
				temp.Bonus != _chip.Bonus || 
				temp.BonusHealth != _chip.BonusHealth)
			{
				_chip = temp;
				var boss = _level.Iterations[_curIter].Boss;
				boss.Abilities[_curAbil].Chip = _chip;
				UpdateSliders();
			}
		}
	}
}
