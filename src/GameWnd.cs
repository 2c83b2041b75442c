/*
 * Runs the match-3 game screen around an M3FieldView: moves, score, star bar, tasks, helper
 * abilities and the end-of-level flow. OnLoad wires the field's events and finds the task, ability
 * and popup parts. OnShow sets up the level unless the window is reopening over a running game.
 * Update syncs the counters each frame and detects a win or the end of moves once the field is
 * static. A win starts the ShowStarFall coroutine, which leads to the result screen. _level,
 * _isWin, _waitReturn and _selAbility are shared across these paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class GameWnd : GuiScreen
{
	/// <summary>
	/// Static so that the Field property can reach the field without a window instance. It holds
	/// the field of the last loaded window.
	/// </summary>
	static M3FieldView _field;
	[SerializeField]
	GameObject _starsBar;

	ScoresText _moves;
	ScoresText _scores;
	Image _pbStars;
	[SerializeField]
	Image _black;

	/// <summary>
	/// Three task slots. Slot 0 comes from the layout and the others are clones of it.
	/// </summary>
	readonly TaskItem[] _tasks = new TaskItem[3];
	readonly Image[] _stars = new Image[3];
	GameMovesEndedPopup _movesEnded;
	GameLosePopup _lose;
	GamePausePopup _pause;
	GuiScreen _starfall;
	GuiScreen _missClick;
	Button _returnToEditor;
	M3Level _level;
	bool _isWin;
	/// <summary>
	/// Set before moving to a sub-screen such as pause, the mana shop or moves-ended. The next
	/// OnShow then keeps the running level instead of setting it up again.
	/// </summary>
	bool _waitReturn;

	AbilityItem _selAbility;
	DbResVal _potionRes;
	Animation _screenAnim;

	readonly List<AbilityItem> _abilPool = new List<AbilityItem>();

	protected override void OnLoad()
	{
		base.OnLoad();

		_field = GetChild<M3FieldView>("field");

		_field.OnTipsEmpty += OnTipsEmpty;
		_field.OnApplyAbility += OnApplyAbility;

		_tasks[0] = GetChild<TaskItem>("item");
		for (var i = 1; i < _tasks.Length; ++i)
			_tasks[i] = _tasks[0].Clone<TaskItem>(null);

		_moves = GetChild<ScoresText>("txt_move_val");
		_scores = GetChild<ScoresText>("txt_score_val");

		// Four ability slots, named "ability0" to "ability3". The slot index is also the ability
		// index passed to Setup in OnShow.
		for (var i = 0; i < 4; ++i)
		{
			_abilPool.Add(GetChild<AbilityItem>("ability" + i));
			_abilPool[i].OnClick += OnClickAbility;
		}

		_pbStars = GetChild<Image>("pb_stars");
		for (var i = 0; i < _stars.Length; ++i)
			_stars[i] = GetChild<Image>("star" + i);

		_movesEnded = Manager.GetScreen<GameMovesEndedPopup>();
		_lose = Manager.GetScreen<GameLosePopup>();
		_pause = ScreenManager.CurManager.GetScreen<GamePausePopup>();
		_starfall = GetScreenNode("node_starfall");
		_missClick = GetScreenNode("node_abillity_miss_click");

		_returnToEditor = GetChild<Button>("btn_editor");

		// The helper's reactions are subscribed only if GameContext.Pers exists when the window
		// loads.
		if (GameContext.Pers != null)
		{
			_field.OnShowTips += GameContext.Pers.OnShowTips;
			_field.OnChipSpawn += GameContext.Pers.OnChipSpawn;
			_field.OnChipUpgrade += GameContext.Pers.OnChipUpgrade;
			_field.OnMove += GameContext.Pers.OnMove;
			_field.OnChipCollect += GameContext.Pers.OnChipCollect;
		}

		_screenAnim = GetComponent<Animation>();
	}

	protected override void OnShow()
	{
		base.OnShow();

		if (_waitReturn)
			_waitReturn = false;
		else
		{
			// Reshowing over a won, lost or paused game must not start the level again.
			if (_isWin || _lose.Visible || IsPause)
				return;

			_level = GameData.Level;
			if (_level == null)
				return;

			_starsBar.SetActive(!_level.IsChallenge);

			var colorStorages = GetComponentsInChildren<ColorStorage>();
			for (var i = 0; i < colorStorages.Length; ++i)
				colorStorages[i].SetColorForce(DataStorage.Player.CurrentPersParams.Id - 1);

			if (_returnToEditor != null)
				_returnToEditor.gameObject.SetActive(Application.isEditor);

			_potionRes = DataStorage.Player.GetRes("mana_potion");

			Setup();

			for (var i = 0; i < _abilPool.Count; ++i)
				_abilPool[i].Setup(DataStorage.Player.CurrentPersParams.Id, i, DataStorage.Player.CurrentPersLevel);

			// Mana flies to the first ability slot, and the starfall starts from the moves
			// counter.
			_field.SetupManaFlyTarget(_abilPool[0].Self);

			_field.SetupStarfallFlySource(_moves.Self);

			// In GameContext without a helper, the black overlay stays up until HideBlack is
			// called.
			if (ScreenManager.CurManager is GameContext && GameContext.Pers == null)
				_black.gameObject.SetActive(true);
		}
	}

	public void ShowBlack()
	{
		_black.gameObject.SetActive(true);
	}

	public void HideBlack()
	{
		_black.gameObject.SetActive(false);

		// A tutorial is set only when there is no show tag. Outside GameContext it is always set;
		// inside, only for a level whose result has zero stars.
		if (string.IsNullOrEmpty(ShowTag))
			if (!(ScreenManager.CurManager is GameContext) || DataStorage.Player.GetResult(GameData.LevelId).Stars == 0)
				_field.SetTutor(TutorFabric.Get(_field));
	}

	void Setup()
	{
		Helper.Log("Run level: " + GameData.LevelId + ", iteration: " + GameData.Iteration);

		_field.Setup(_level);
		// Re-read after the field setup so that _level refers to whatever GameData.Level holds
		// afterwards.
		_level = GameData.Level;

		// The first task is the default fly target. Hidden and GrowFlower tasks add their own
		// targets.
		_field.SetupTaskFlyTarget(_tasks[0].Self);

		for (var i = 0; i < _tasks.Length; ++i)
		{
			_tasks[i].Setup(i, _field);
			if (_tasks[i].Task.Type == M3TaskType.Hidden || _tasks[i].Task.Type == M3TaskType.GrowFlower)
				_field.SetupTaskFlyTarget(_tasks[i].FlyTarget);
		}

		_moves.Setup(_level.Moves);
		_scores.Setup(GameData.Scores);

		_isWin = false;

		_pbStars.fillAmount = 0;
		for (var i = 0; i < _stars.Length; ++i)
			_stars[i].gameObject.SetActive(false);

		_field.SetTutor(null);

		// The boss controller runs as a coroutine, and only under GameContext.
		if (Manager is GameContext)
			StartCoroutine(((GameContext)Manager).BossController.Setup(_field));
	}

	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "btn_editor")
			ReturnToEditor();
		else if (btn == "btn_pers" && GameContext.Pers != null)
			GameContext.Pers.PlayTap();
		else if (btn == "bkg_close_mana_tips")
		{
			_field.EnableTouches();
			GetNode("node_mana_tips").SetActive(false);
		}
		else if (btn == "btn_mana")
		{
			_field.EnableTouches();
			GetNode("node_mana_tips").SetActive(false);
			// With a potion in stock and mana below the maximum, one potion is paid and its value
			// added, capped at MaxMana. For example, with a maximum of 100, mana 90 and a potion
			// worth 25, mana becomes 100. Full mana returns before paying. No potions opens the
			// shop with _waitReturn set.
			if (DataStorage.Player.GetRes(_potionRes.Id).Count > 0)
			{
				if (GameData.Mana >= DataStorage.Contants.MaxMana)
					return;

				if (DataStorage.Player.PayRes("mana_potion", 1, "match3"))
				{
					GameData.Mana += DataStorage.GetResource("mana_potion").Value;
					++GameData.Statistic.applied_mana_bottles;

					if (GameData.Mana > DataStorage.Contants.MaxMana)
						GameData.Mana = DataStorage.Contants.MaxMana;
				}
			}
			else
			{
				_waitReturn = true;
				SwitchScreen("shop_mana_game");
			}
		}
		else if(btn == "btn_pause")
		{
			_waitReturn = true;
			base.OnBtnClick(btn, action);
		}
		else
			base.OnBtnClick(btn, action);
	}

	void Update()
	{
		_moves.Value = _level.Moves;
		_scores.Value = GameData.Scores;

		// The star bar has three segments: 0 to 0.3 before the first star, 0.3 to 0.64 up to the
		// second, and 0.64 to 1 up to the third. For example, with Star1 1000, Star2 2000 and 1500
		// points while Stars() returns 1, the fill is 0.3 + 0.34 * 500 / 1000 = 0.47.
		var starNum = GameData.Stars();
		if (starNum == 0)
			_pbStars.fillAmount = 0.3f * GameData.Scores / _level.Star1;
		else if (starNum == 1)
			_pbStars.fillAmount = 0.3f + 0.34f * (GameData.Scores - _level.Star1) / (_level.Star2 - _level.Star1);
		else if (starNum == 2)
			_pbStars.fillAmount = 0.64f + 0.36f * (GameData.Scores - _level.Star2) / (_level.Star3 - _level.Star2);
		else
			_pbStars.fillAmount = 1;

		for (var i = 0; i < _stars.Length; ++i)
			_stars[i].gameObject.SetActive(i < starNum);

		// The visuals above are updated every frame; the end-of-level checks below stop while
		// paused or after a win.
		if (IsPause || _isWin)
			return;

		// The fast bot tags skip all win and lose handling.
		if (ShowTag == "bot1_fast" || ShowTag == "bot2_fast")
			return;

		// Out of moves: touches are blocked, and the result is decided only once the field is
		// static. Completed tasks count as a win; otherwise moves-ended opens only for an empty
		// show tag.
		if (_level.Moves <= 0)
		{
			_field.DisableTouches();
			if (_field.IsStatic())
			{
				if (IsTaskComplete())
				{
					_isWin = true;
					if(ShowTag != "bot1")
						StartCoroutine(ShowStarFall());
				}
				else
				{
					if (ShowTag == string.Empty)
					{
						_waitReturn = true;
						SwitchScreen("node_moves_ended");
					}

					if (GameContext.Pers != null)
						GameContext.Pers.PlayDefeat();
				}
			}
		}
		else if (IsTaskComplete())
		{
			_field.DisableTouches();
			if (_field.IsStatic())
			{
				_isWin = true;
				if (ShowTag != "bot1")
					StartCoroutine(ShowStarFall());
			}
		}

		// The low-content flag is copied into the player data once the FPS switcher has turned it
		// on.
		if (LowFpsContentSwitcher.UseLowContent && !DataStorage.Player.UseLowContent)
			DataStorage.Player.UseLowContent = true;
	}

	IEnumerator ShowStarFall()
	{
		// The previous result is captured before the win is processed, so that the first-win check
		// below can use it.
		var oldResult = DataStorage.Player.GetResult(GameData.LevelId);

		ShowNode(_starfall, string.Empty);
		if (_selAbility != null)
			_selAbility.SetSelection(false);

		yield return new WaitForSeconds(1.5f);

		_starfall.DelayedHideNode();

		yield return new WaitForSeconds(0.2f);

		if (_selAbility != null)
			_selAbility.SetSelection(false);

		yield return _field.ShowStarFall();

		// Polls every 0.2 seconds until the field has no activity left.
		while (!_field.IsStatic())
			yield return new WaitForSeconds(0.2f);

		yield return new WaitForSeconds(1);

		if (GameData.Level.IsChallenge)
			SwitchScreen("level_win_challenge");
		else
		{
			// A reward chest whose drop table holds a helper the player lacks leads to the "pers"
			// screen instead of the regular win screen.
			var dropTable = DataStorage.DropTables[GameData.Level.RewardChest];
			if (dropTable.Pers > 0 && !DataStorage.Player.HavePers(dropTable.Pers))
				SwitchScreen("pers");
			else
				SwitchScreen("level_win");
		}		

		yield return new WaitForSeconds(0.5f);

		if (GameContext.Pers != null)
			GameContext.Pers.PlayWin();

		GameData.Statistic.Send(true);

		// The level-win analytics event is sent only when the earlier best score was zero.
		// Level-complete is sent on every win.
		if (oldResult.BestScores == 0)
			AnalyticsManager.SendLevelWin(_field.Field.MakedMoves);

		AnalyticsManager.SendLevelComplete(_field.Field.MakedMoves);
	}

	/// <summary>
	/// Tasks that are not valid are ignored, so a level with no valid tasks counts as complete.
	/// </summary>
	bool IsTaskComplete()
	{
		for (var i = 0; i < _tasks.Length; ++i)
			if (_tasks[i].Task.IsValid && !_tasks[i].Task.IsComplete)
				return false;

		return true;
	}

	void OnTipsEmpty()
	{
		ShowNode("node_tips_empty");

		// Hides the empty-tips node after a TweenWait of 2.
		new TweenWait(2, delegate
		{
			var wnd = GetNode("node_tips_empty").GetComponent<GuiScreen>();
			wnd.DelayedHideNode();
		}).DoAlive();
	}

	/// <summary>
	/// Any of the moves-ended, lose, pause or miss-click nodes being visible counts as a pause.
	/// </summary>
	public bool IsPause { get { return _movesEnded.Visible || _lose.Visible || _pause.Visible || _missClick.Visible; } }
	public bool IsWin { get { return _isWin; } }

	public void Restart()
	{
		GameData.Restart();
		_level = GameData.Level;
		Setup();
	}

	public void NextLevel()
	{
		// Levels are grouped 30 to a book. For LevelId 45, bookNum is 1, level 15 of book 1 is
		// loaded, and the new LevelId is 46.
		var bookNum = GameData.LevelId / 30;
		DataStorage.Player.LastBookPage = bookNum;
		GameData.SetupGame(M3Level.Load(bookNum, GameData.LevelId - bookNum * 30), 0, GameData.LevelId + 1);
		GameData.IncTryCount();
		_level = GameData.Level;
		Setup();
	}

	public void OnClickAbility(AbilityItem item)
	{
		// Ability clicks are ignored while a starfall runs.
		if (_field.Field.IsStarFall || _field.IsStarfall)
			return;

		if (_selAbility != null)
			_selAbility.SetSelection(false);

		_field.SetAbility(null);

		// Clicking the selected ability again only clears the selection.
		if (_selAbility == item)
		{
			_selAbility = null;
			return;
		}

		// An item without mana blocks touches and shows the mana tips until one of their buttons
		// closes them. An item whose cost exceeds the current mana ends up with nothing selected.
		if (!item.HaveMana)
		{
			_field.DisableTouches();
			GetNode("node_mana_tips").SetActive(true);
		}
		else if (item.Ability.Cost <= GameData.Mana)
		{
			_selAbility = item;
			_selAbility.SetSelection(true);
			_field.SetAbility(_selAbility.Ability);
		}
	}

	/// <summary>
	/// Called by the field after an ability is applied, so the selection and the field's ability
	/// are cleared together.
	/// </summary>
	void OnApplyAbility()
	{
		_selAbility.SetSelection(false);
		_selAbility = null;
		_field.SetAbility(null);
	}

	public void ReturnToEditor()
	{
		Manager.MoveScreenBack(Manager.GetScreen<match3.M3EditorWnd>().name);
	}

	public static M3FieldView Field { get { return _field; } }

	public override void OnChangeOrientation(bool landscape)
	{
		base.OnChangeOrientation(landscape);

		// The tutorial window follows orientation changes only while it is visible.
		var wnd = Manager.GetScreen<Match3TutorWnd>();
		if (wnd.Visible)
			wnd.OnChangeOrientation(landscape);
	}

	public void PlayScreenAnim()
	{
		if(_screenAnim != null)
			_screenAnim.Play();
	}
}
