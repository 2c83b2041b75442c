/*
 * BossController drives a match-three boss. Setup loads the boss prefab for the current level
 * iteration and counts the abilities whose class is set and is not "None". Registered as
 * FuncFabric.BossFunc, it counts turns and starts ApplyAbility once the boss's Period is reached.
 * ApplyAbility blocks touches, waits for the field to settle, skips if every valid task is done,
 * plays the boss animation and then runs one ability as commands pushed to M3CmdQueue. Each
 * ability draws target cells through Helper.SyncRand and removes each pick, so no cell is used
 * twice within one ability.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

class BossController : ExtMonoBeh, IFieldFunc
{
	M3Boss _boss;
	PersView _view;
	M3FieldView _field;

	/// <summary>
	/// _activateMove counts turns since the last ability; _curAbil indexes only the counted
	/// abilities.
	/// </summary>
	int _activateMove;
	int _curAbil;
	int _numAbilities;
	bool _waitAnimEvent;

	protected override void OnAwake()
	{
		base.OnAwake();
		FuncFabric.BossFunc = this;
	}

	void OnLoadPrefab(GameObject prefab)
	{
		_view = Helper.Clone<PersView>(prefab, Self);
		Helper.HackBundleMaterials(_view.gameObject);
		_view.Self.localPosition = Vector3.zero;
		_view.name = _boss.Prefab;
		_view.Visible = false;

		// Landscape is taken as the screen being wider than tall.
		OnChangeOrientation(Screen.width > Screen.height);
	}

	public IEnumerator Setup(M3FieldView field)
	{
		_field = field;
		_boss = GameData.Level.Iterations[GameData.Iteration].Boss;

		Visible = _boss != null;
		if (_boss == null)
			yield break;

		// A view built from another prefab is destroyed so the right boss loads; a view with the
		// same name is reused.
		if (_view != null && _view.name != _boss.Prefab)
		{
			DestroyImmediate(_view.gameObject);
			_view = null;
		}

		// The coroutine waits for the loader, whose callback OnLoadPrefab assigns _view before the
		// lines below use it.
		if (_view == null)
			yield return DataLoader.Instance.GetBoss(_boss.Prefab, (UnityAction<GameObject>)OnLoadPrefab);

		_view.DisableSpecialIdle();
		_view.Visible = false;
		_numAbilities = 0;
		for (int a = 0; a < _boss.Abilities.Length; a++)
		{
			// Empty or "None" classes are skipped here and in GetCurAbility, so both count the
			// same entries.
			if (!string.IsNullOrEmpty(_boss.Abilities[a].Class) && _boss.Abilities[a].Class != "None")
				_numAbilities++;
		}
	}

	public void OnStart(M3Field field)
	{
		_activateMove = 0;
		_curAbil = 0;
	}

	public void OnTurn(M3Field field)
	{
		if (_numAbilities == 0)
			return;

		_activateMove++;
		// With Period 3, turns one and two only count up, and turn three starts the ability and
		// resets the counter.
		if (_activateMove >= _boss.Period)
		{
			StartCoroutine(ApplyAbility(field));
			_activateMove = 0;
		}
	}

	IEnumerator ApplyAbility(M3Field field)
	{
		_field.DisableTouches();
		_field.HideTips();
		// Polls every 0.2 s until the field is static.
		while (!_field.IsStatic())
			yield return new WaitForSeconds(0.2f);

		bool isCompleteLevel = true;
		for (int i = 0; i < GameData.Level.Tasks.Length; i++)
			if (GameData.Level.Tasks[i].IsValid && !GameData.Level.Tasks[i].IsComplete)
			{
				isCompleteLevel = false;
				break;
			}
		if (isCompleteLevel)
			yield break;

		_view.Visible = true;
		_waitAnimEvent = true;
		// The returned time is cut by 0.2 and then by 0.1 for each 0.1 s spent waiting for the
		// animation event, so the final loop only waits out the rest.
		float minorTimer = _view.PlayBossAbility(() => { _waitAnimEvent = false; });
		minorTimer -= 0.2f;

		if (GameContext.Pers != null)
			GameContext.Pers.PlayAngry();

		while (_waitAnimEvent)
		{
			minorTimer -= 0.1f;
			yield return new WaitForSeconds(0.1f);
		}

		// A random index replaces the sequential one; the increment below still runs afterward.
		if (_boss.RandomAbility)
			_curAbil = Helper.SyncRand(0, _numAbilities);

		M3BossAbility ability = GetCurAbility();

		switch (ability.Class)
		{
			case "Spawn":
				DoSpawn(field, ability);
				break;
			case "Swap":
				DoSwap(field, ability);
				break;
			case "RemoveBonuses":
				DoRemoveBonuses(field, ability);
				break;
			case "Regeneration":
				DoRegeneration(field);
				break;
			case "ResetGrowers":
				DoResetGrowers(field, ability);
				break;
		}

		// Wraps so abilities cycle in order; with three abilities the sequence is 0,1,2,0.
		_curAbil++;
		if (_curAbil >= _numAbilities)
			_curAbil = 0;

		_field.HideTips();

		while (minorTimer > 0f)
		{
			minorTimer -= 0.1f;
			yield return new WaitForSeconds(0.1f);
		}

		_field.EnableTouches();
		_view.Visible = false;
	}

	M3BossAbility GetCurAbility()
	{
		// Counts only entries with a class other than "None", matching _numAbilities.
		int curAbil = 0;
		for (int a = 0; a < _boss.Abilities.Length; a++)
		{
			if (!string.IsNullOrEmpty(_boss.Abilities[a].Class) && _boss.Abilities[a].Class != "None")
			{
				if (curAbil == _curAbil)
					return _boss.Abilities[a];

				++curAbil;
			}
		}
		return null;
	}

	public void SkipNextTurn()
	{
	}

	public void OnCellCollect(M3Field field, int cell)
	{
	}

	#region Spawn

	void DoSpawn(M3Field field, M3BossAbility ability)
	{
		System.Collections.Generic.List<M3Place> places = new System.Collections.Generic.List<M3Place>();

		// Starting at Width skips the first row; chips must be destructible and coloured, with no
		// bonus health and no area bomb.
		for (int c = M3Field.Width; c < M3Field.Size; c++)
		{
			M3Place p = field.Place(c);
			if (p.Chip.CanBeDestroy &&
				p.Chip.Color > M3ChipColor.None &&
				p.Chip.BonusHealth == 0 &&
				p.Chip.Bonus != M3ChipBonus.AreaBomb)
				places.Add(p);
		}

		for (int a = 0; a < ability.Count; a++)
		{
			if (places.Count == 0)
				break;

			int rand = Helper.SyncRand(0, places.Count);

			M3CmdBossSpawn boss = M3CmdQueue.Push(new M3CmdBossSpawn());
			boss.Setup(places[rand].Item, ability.Chip);
			boss.Process(field);

			places.RemoveAt(rand);
		}
	}
	#endregion

	#region Swap
	void DoSwap(M3Field field, M3BossAbility ability)
	{
		System.Collections.Generic.List<M3Place> places = new System.Collections.Generic.List<M3Place>();
		for (int a = 0; a < M3Field.Size; a++)
		{
			M3Place p0 = field.Place(a);
			M3Place p1 = p0.Neighbours[M3Field.DirE];
			// Each candidate is a movable chip with a movable, non-empty east neighbour; the pair
			// is swapped.
			if (p0.Chip.CanMove && !p1.Chip.IsEmpty && p1.Chip.CanMove)
				places.Add(p0);
		}

		for (int a = 0; a < ability.Count; a++)
		{
			if (places.Count == 0)
				break;

			int rand = Helper.SyncRand(0, places.Count);

			M3CmdSwap swap = M3CmdQueue.Push(new M3CmdSwap(places[rand].Item, places[rand].Neighbours[M3Field.DirE].Item));
			swap.Process(field);

			places.RemoveAt(rand);
		}
	}
	#endregion

	void DoRegeneration(M3Field field)
	{
		field.Regenerate(0.1f);
	}

	bool IsGoodBonus(M3ChipBonus bonus)
	{
		return bonus == M3ChipBonus.AreaBomb || bonus == M3ChipBonus.HorBomb || bonus == M3ChipBonus.VertBomb;
	}

	void DoRemoveBonuses(M3Field field, M3BossAbility ability)
	{
		System.Collections.Generic.List<M3Place> places = new System.Collections.Generic.List<M3Place>();

		for (int c = 0; c < M3Field.Size; c++)
		{
			M3Place p0 = field.Place(c);
			if (IsGoodBonus(p0.Chip.Bonus))
				places.Add(p0);
		}

		for (int a = 0; a < ability.Count; a++)
		{
			if (places.Count == 0)
				break;

			int rand = Helper.SyncRand(0, places.Count);
			// Upgrades the chip to the same type and Param1 with the bonus set to None.
			M3CmdUpgrade swap = M3CmdQueue.Push(new M3CmdUpgrade());
			swap.Setup(places[rand].Item, places[rand].Chip.Type, M3ChipBonus.None, 1,
				places[rand].Chip.Param1, false, false);
			swap.Process(field);

			places.RemoveAt(rand);
		}
	}

	void DoResetGrowers(M3Field field, M3BossAbility ability)
	{
		System.Collections.Generic.List<M3Place> places = new System.Collections.Generic.List<M3Place>();

		for (int c = 0; c < M3Field.Size; c++)
		{
			M3Place p0 = field.Place(c);
			if (p0.Chip.Ext<M3GrowerBoxDataExt>() != null)
				places.Add(p0);
		}

		for (int a = 0; a < ability.Count; a++)
		{
			if (places.Count == 0)
				break;

			int rand = Helper.SyncRand(0, places.Count);
			M3CmdDowngradeHealth growReset = M3CmdQueue.Push(new M3CmdDowngradeHealth());
			growReset.Setup(places[rand].Item);
			growReset.Process(field);

			places.RemoveAt(rand);
		}
	}

	public void OnChangeOrientation(bool landscape)
	{
		// Landscape shows the boss at twice the portrait scale, 0.4 against 0.2.
		Self.localScale = Vector3.one * (landscape ? 0.4f : 0.2f);
	}

	public void OnUpdate(M3Field field)
	{
	}
}
