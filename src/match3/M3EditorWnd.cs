/*
 * Level editor screen: it picks a chapter or challenge, loads a level into the editable field,
 * binds the form widgets, and writes edits straight into the current M3Level. Levels are addressed
 * by a global index, and the slot inside a chapter or challenge is that index modulo its level
 * count. Loaded levels are cached, so edits survive switching levels until they are saved. Update
 * turns mouse input into cell painting or shelf-edge toggles, while sub-nodes handle tasks,
 * iterations, bots and bosses. The last level and mode are kept in PlayerPrefs so that the next
 * start reopens them.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace match3
{
    class M3EditorWnd : GuiScreen
    {
        /// <summary>
        /// Also splits a global index into chapter and slot: index 65 is chapter 2, slot 5.
        /// </summary>
        public const int NumLevelsPerChapter = 30;
        /// <summary>
        /// Same split for challenges: index 12 is challenge 2, slot 2.
        /// </summary>
        public const int NumLevelsPerChallenge = 5;

        private M3FieldView _field;
        private M3EditorChaptersNode _chapters;
        private Text _curChapter;
        private M3EditorTasksNode _taskNode;
        private M3EditorIterNode _iterNode;
        private M3EditorTaskDescNode _taskDescNode;
        private M3EditorBotNode _botNode;
        private M3EditorBossNode _bossNode;
        private M3EditorLevelItem _sampleLevel;
        private InputField _moves, _star1, _star2, _star3;
        private InputField _challenge;
        private Dropdown _difficulty;
        private Dropdown _reward;
        private M3EditorItemProps _props;
        private Text _iterationsCount;
        private ExToggle _isTutor;
        private Image _bossIcon;
        /// <summary>
        /// Task slot, 0 to 2, that opened the task picker.
        /// </summary>
        private int _curTask;
        private Text _taskDesc;
        private int _chapterIdx;
        private int _challengeIdx;
        private M3Level _level;
        private int _levelIdx;
        /// <summary>
        /// Set through SetWaitBot so that the bot node reopens when this screen is shown again.
        /// </summary>
        private bool _waitBot;
        private bool _chapterMode = true;
        private readonly List<M3EditorLevelItem>            _levels         = new List<M3EditorLevelItem>();
        private readonly M3EditorTaskItem[]                 _tasks          = new M3EditorTaskItem[3];
        /// <summary>
        /// Caches keyed by global index; a cached level is reused when it is selected again, so
        /// unsaved edits stay in memory until btn_save writes them.
        /// </summary>
        private readonly Dictionary<int, M3Level>    _loadedLevels   = new Dictionary<int, M3Level>();
        private readonly Dictionary<int, M3Level>    _loadedChallengeLevels = new Dictionary<int, M3Level>();
        //-----------------------------------------------------------------
        protected override void OnLoad()
        {
            base.OnLoad();
            _field       = GetChild<M3FieldView>("field");
            _chapters    = GetNode<M3EditorChaptersNode>();
            _taskNode    = GetNode<M3EditorTasksNode>();
            _iterNode    = GetNode<M3EditorIterNode>();
            _taskDescNode = GetNode<M3EditorTaskDescNode>();
            _botNode     = GetNode<M3EditorBotNode>();
            _bossNode    = GetNode<M3EditorBossNode>();
            _sampleLevel = GetChild<M3EditorLevelItem>("sample");
            _curChapter  = GetChild<Text>("num_book");

            for (int i = 0; i < _tasks.Length; ++i)
            {
                _tasks[i] = GetChild<M3EditorTaskItem>("task_item" + i);                
            }
            _props = GetChild<M3EditorItemProps>("item_props");
            // These listeners write into whatever level is current when they fire, so _level must
            // be set first; the text assignments in Setup can fire them too, writing the same
            // values back.
            GetChild<InputField>("task_value0").onValueChanged.AddListener((x) =>
            {
                _level.Tasks[0].Value = Helper.Parse(x);
            });
            GetChild<InputField>("task_value1").onValueChanged.AddListener((x) =>
            {
                _level.Tasks[1].Value = Helper.Parse(x);
            });
            GetChild<InputField>("task_value2").onValueChanged.AddListener((x) =>
            {
                _level.Tasks[2].Value = Helper.Parse(x);
            });
            _taskDesc = GetChild<Text>("txt_desc");
            _moves = GetChild<InputField>("edit_move");
            _moves.onValueChanged.AddListener((x) =>
            {
                _level.Moves = Helper.Parse(x);
            });
            _star1 = GetChild<InputField>("star0");
            _star1.onValueChanged.AddListener((x) =>
            {
                _level.Star1 = Helper.Parse(x);
            });
            _star2 = GetChild<InputField>("star1");
            _star2.onValueChanged.AddListener((x) =>
            {
                _level.Star2 = Helper.Parse(x);
            });
            _star3 = GetChild<InputField>("star2");
            _star3.onValueChanged.AddListener((x) =>
            {
                _level.Star3 = Helper.Parse(x);
            });
            _challenge = GetChild<InputField>("edit_challenge");
            _challenge.onValueChanged.AddListener((x) =>
            {
                _level.ChallengeIdx = Helper.Parse(x);
            });
            _difficulty = GetChild<Dropdown>("level_difficulty");
            _difficulty.onValueChanged.AddListener((x) =>
            {
                _level.Difficulty = x;
            });
            _reward = GetChild<Dropdown>("reward");
            _reward.onValueChanged.AddListener((x) =>
            {
                // The options hold readable ids; the first drop table whose id matches the chosen
                // text becomes the reward key, and no match leaves the reward unchanged.
                foreach (var elem in DataStorage.DropTables)
                {
                    if (_reward.options[x].text == elem.Value.ReadableId)
                    {
                        _level.RewardChest = elem.Key;
                        break;
                    }
                }
            });
            _iterationsCount = GetChild<Text>("txt_iteration_count");
            _isTutor         = GetChild<ExToggle>("btn_tutorial");
            _isTutor.OnChange += (x) =>
            {
                _level.IsTutorial = x.IsOn;
            };
            // Toggles layer1 to layer5 map to field layers 0 to 4.
            GetChild<Toggle>("layer1").onValueChanged.AddListener((x) =>
            {
                _field.TurnOnLayer(0, x);
            });
            GetChild<Toggle>("layer2").onValueChanged.AddListener((x) =>
            {
                _field.TurnOnLayer(1, x);
            });
            GetChild<Toggle>("layer3").onValueChanged.AddListener((x) =>
            {
                _field.TurnOnLayer(2, x);
            });
            GetChild<Toggle>("layer4").onValueChanged.AddListener((x) =>
            {
                _field.TurnOnLayer(3, x);
            });
            GetChild<Toggle>("layer5").onValueChanged.AddListener((x) =>
            {
                _field.TurnOnLayer(4, x);
            });
            _bossIcon = GetChild<Image>("boss_icon");
        }
        //-----------------------------------------------------------------
        protected override void OnShow()
        {
            base.OnShow();
            // A loaded level means the screen is being shown again, for example after btn_play;
            // the current index is reloaded, from the cache, and the bot node reopens if
            // requested.
            if (_level != null)
            {
                OnLoadLevel(_levelIdx);
                if (_waitBot)
                {
                    _waitBot = false;
                    ShowNode(_botNode);
                }
                return;
            }
            _field.SetEditorMode(true);
            Helper.ResizePool(_levels, _sampleLevel, 0, null);
            _curChapter.text = string.Empty;
            _props.Refresh();
            // On first show the last index and mode are restored: with lastLevel 65, chapter mode
            // opens chapter 2 and challenge mode opens challenge 13.
            int lastLevel = PlayerPrefs.GetInt("m3edt_lastLevel", 1);
            bool chapterMode = PlayerPrefs.GetInt("m3edt_chapter_mode", 1) != 0;
            if (chapterMode)
            {
                int chapter = lastLevel <= 0 ? 0 : lastLevel / NumLevelsPerChapter;
                ShowNode(_chapters, "startup " + chapter);
            }
            else
            {
                int challenge = lastLevel <= 0 ? 0 : lastLevel / NumLevelsPerChallenge;
                ShowNode(_chapters, "startupChallenge " + challenge);
            }
        }
        //-----------------------------------------------------------------
        protected override void OnBtnClick(string btn, ClickAction action)
        {
            if (btn == "btn_book")
            {
                ShowNode(_chapters, " " + _chapterIdx);
            }
            else if (btn == "btn_save")
            {
                // Saves into the slot inside the current chapter or challenge; a level loaded from
                // the buffer is written to the currently selected slot.
                if(_chapterMode)
                    _level.Save(_chapterIdx, _levelIdx % NumLevelsPerChapter);
                else
                    _level.SaveChallenge(_challengeIdx, _levelIdx % NumLevelsPerChallenge);
            }
            else if (btn == "btn_play")
            {
                // Prepares the level before play; clearing _waitBot keeps the bot node closed on
                // return, and the game receives the 1-based level id.
                _level.JobBeforeSave();
                _waitBot = false;
                DataStorage.Player.CurPersMana = 0;
                GameData.SetupGame(_level, 0, GetLevelId());
                ScreenManager.CurManager.SwitchScreen("game");
                Visible = false;
            }
            else if (btn == "btn_bot")
            {
                _level.JobBeforeSave();
                ShowNode(_botNode);
            }
            else if (btn.StartsWith("task_item"))
            {
                if (_taskNode.Visible)
                {
                    // A task_item click while the picker is open applies the picker's selection to
                    // the slot that opened it, whichever task button was clicked.
                    _tasks[_curTask].Setup(_taskNode.GetSelection(), 0);
                    _level.Tasks[_curTask].Type = _tasks[_curTask].Type;
                    _taskNode.Visible = false;
                }
                else
                {
                    // Otherwise the slot number is parsed from the button name and the picker
                    // opens with the slot's current type as its tag.
                    _curTask = Helper.Parse(btn);
                    ShowNode(_taskNode, string.Empty + _level.Tasks[_curTask].Type);
                }
            }
            else if (btn == "btn_task_text")
            {
                ShowNode(_taskDescNode);
            }
            else if (btn == "btn_iterations")
            {
                _level.JobBeforeSave();
                ShowNode(_iterNode);
            }
            else if (btn == "btn_boss")
            {
                ShowNode(_bossNode);
            }
            else
            {
                base.OnBtnClick(btn, action);
            }
        }
        //-----------------------------------------------------------------
        public void SetChapter(int chapter, bool startup)
        {
            _chapterMode = true;

            _chapterIdx = chapter;

            string path = M3Level.Path() + _chapterIdx;
            // A missing chapter folder is filled with default levels in all 30 slots before
            // anything loads.
            if (!Directory.Exists(path))
            {
                var levelToCopy = new M3Level();
                for (int i = 0; i < NumLevelsPerChapter; ++i)
                {
                    levelToCopy.Save(_chapterIdx, i);
                }
            }

            _curChapter.text = chapter.ToString();
            Helper.ResizePool(_levels, _sampleLevel, NumLevelsPerChapter, OnCreateLevelItem);
            for (int i = 0; i < NumLevelsPerChapter; ++i)
            {
                // Items show 1-based global numbers: in chapter 2, item 0 reads 61.
                _levels[i].SetName((_chapterIdx * NumLevelsPerChapter + i + 1).ToString());
            }
            // At startup the saved global index is reused; otherwise the chapter's first level
            // opens.
            int curLevel = startup ? PlayerPrefs.GetInt("m3edt_lastLevel", 1) : chapter * NumLevelsPerChapter;
            OnLoadLevel(curLevel);
        }
        //-----------------------------------------------------------------
        public void SetChallenge(int challenge, bool startup)
        {
            _chapterMode = false;

            _challengeIdx = challenge;

            string path = M3Level.PathChallenges() + _challengeIdx;
            // Same as in SetChapter, with five slots per challenge.
            if (!Directory.Exists(path))
            {
                var levelToCopy = new M3Level();
                for (int i = 0; i < NumLevelsPerChallenge; ++i)
                {
                    levelToCopy.SaveChallenge(_challengeIdx, i);
                }
            }

            _curChapter.text = challenge.ToString();
            Helper.ResizePool(_levels, _sampleLevel, NumLevelsPerChallenge, OnCreateLevelItem);
            for (int i = 0; i < NumLevelsPerChallenge; ++i)
            {
                _levels[i].SetName((_challengeIdx * NumLevelsPerChallenge + i + 1).ToString());
            }
            int curLevel = startup ? PlayerPrefs.GetInt("m3edt_lastLevel", 1) : challenge * NumLevelsPerChallenge;
            OnLoadLevel(curLevel);
        }
        //-----------------------------------------------------------------
        public void SetTaskDesc(string key)
        {
            _level.TaskDesc = key;
            _taskDesc.text = Lang.Get(_level.TaskDesc);
        }
        //-----------------------------------------------------------------
        private void OnCreateLevelItem(M3EditorLevelItem item)
        {
            // Each level item's OnLoad event is routed to OnLoadLevel.
            item.OnLoad += OnLoadLevel;
        }
        //-----------------------------------------------------------------
        private void OnLoadLevel(int lvl)
        {
            // Challenge mode uses its own cache and slot count.
            if (!_chapterMode)
            {
                OnLoadChallengeLevel(lvl);
                return;
            }
            _levelIdx = lvl;
            // lvl becomes the slot, used only for the highlight, while _levelIdx keeps the global
            // index: 65 gives slot 5.
            lvl = lvl % NumLevelsPerChapter;

            if (_loadedLevels.ContainsKey(_levelIdx))
            {
                _level = _loadedLevels[_levelIdx];
            }
            else
            {
                _level = M3Level.Load(_chapterIdx, _levelIdx % NumLevelsPerChapter);
                _loadedLevels.Add(_levelIdx, _level);
            }

            for (int i = 0; i < NumLevelsPerChapter; ++i)
            {
                _levels[i].Select = i == lvl;
            }
            Setup();
        }
        //-----------------------------------------------------------------
        public void OnLoadBufferLevel(int idx)
        {
            // Replaces the current level without touching _levelIdx or the cache, so the cache
            // still holds the earlier level for this index.
            _level = M3Level.LoadBuffer(idx);
            Setup();
        }
        //-----------------------------------------------------------------
        private void OnLoadChallengeLevel(int lvl)
        {
            _levelIdx = lvl;
            lvl = lvl % NumLevelsPerChallenge;

            if (_loadedChallengeLevels.ContainsKey(_levelIdx))
            {
                _level = _loadedChallengeLevels[_levelIdx];
            }
            else
            {
                _level = M3Level.LoadChallenge(_challengeIdx, _levelIdx % NumLevelsPerChallenge);
                _loadedChallengeLevels.Add(_levelIdx, _level);
            }

            for (int i = 0; i < NumLevelsPerChallenge; ++i)
            {
                _levels[i].Select = i == lvl;
            }
            Setup();
        }
        //-----------------------------------------------------------------
        private void Setup()
        {
            // The field is loaded first, then every widget is refreshed from the level.
            _field.Setup(_level);
            for (int i = 0; i < _tasks.Length; ++i)
            {
                GetChild<InputField>("task_value" + i).text = _level.Tasks[i].Value.ToString();
                _tasks[i].Setup(_level.Tasks[i].Type, 0);
            }
            _moves.text = _level.Moves.ToString();
            _star1.text = _level.Star1.ToString();
            _star2.text = _level.Star2.ToString();
            _star3.text = _level.Star3.ToString();
            _challenge.text = _level.ChallengeIdx.ToString();
            _difficulty.value = _level.Difficulty;
            for (int i = 0; i < _reward.options.Count; ++i)
            {
                // Selects the option whose text matches the id of the level's reward table.
                if (_reward.options[i].text == DataStorage.DropTables[_level.RewardChest].ReadableId)
                {
                    _reward.value = i;
                    break;
                }
            }

            _props.Refresh();
            _iterationsCount.text = _level.Iterations.Count.ToString();
            _taskDesc.text        = Lang.Get(_level.TaskDesc);
            _isTutor.IsOn         = _level.IsTutorial;

            // Remembers the level and mode so that the next first show starts here.
            PlayerPrefs.SetInt("m3edt_lastLevel", _levelIdx);
            PlayerPrefs.SetInt("m3edt_chapter_mode", _chapterMode ? 1 : 0);
            PlayerPrefs.Save();

            // An open iteration node is shown again so that it reflects the new level.
            if (_iterNode.Visible)
            {
                ShowNode(_iterNode);
            }
            RefreshBoss();
        }
        //-----------------------------------------------------------------
        private void Update()
        {
            // Field editing pauses while the iteration, bot or chapter node is open.
            if (_iterNode.Visible || _botNode.Visible ||
                _chapters.Visible)
            {
                return;
            }
            _field.UpdateTouch();
            int cell = _field.GetTouchCell();
            if (_props.IsShelfSelect())
            {
                //Edit Shelfs.
                if (cell >= 0 && Input.GetMouseButtonDown(0))
                {
                    bool isVert = _props.IsShelfVert();
                    int edge = _field.GetTouchEdge(isVert);
                    if (edge != -1)
                    {
                        if (isVert)
                        {
                            int row = cell / M3Field.Width;
                            // Vertical shelves are stored per row and horizontal ones per column,
                            // one bit per edge; a click flips that bit, so edge 3 in row 2 XORs
                            // ShelfsVert[2] with 8.
                            _level.ShelfsVert[row] = _level.ShelfsVert[row] ^ (1 << edge);
                        }
                        else
                        {
                            int col = cell % M3Field.Width;
                            _level.ShelfsHor[col] = _level.ShelfsHor[col] ^ (1 << edge);
                        }
                        _field.UpdateShelfs();
                    }
                    Debug.Log(edge);                    
                }
            }
            else
            {
                // Holding the button paints the touched cell on every frame, so dragging paints
                // each cell passed over.
                if (Input.GetMouseButton(0) && cell >= 0)
                {
                    SetupCell(cell);
                }
            }
        }
        //-----------------------------------------------------------------
        private void SetupCell(int cell)
        {
            _props.SetupCell(_level, cell);
            _field.UpdateView(cell);
        }
        ///------------------------------------------------------------------
        public M3FieldView GetField()
        {
            return _field;
        }
        //-----------------------------------------------------------------
        public M3Level GetLevel()
        {
            return _level;
        }
        //-----------------------------------------------------------------
        public int GetLevelId()
        {
            // The global index is zero-based; the id given to the game is one-based.
            return _levelIdx + 1;
        }
        //-----------------------------------------------------------------
        public void SetWaitBot()
        {
            _waitBot = true;
        }
        //-----------------------------------------------------------------
        public void RefreshBoss()
        {
            // Only the first iteration's boss is shown, and the icon is hidden when no sprite is
            // found.
            M3Boss boss = _level.Iterations[0].Boss;
            _bossIcon.sprite = boss != null ? ResStorage.GetSprite("Icons/" + boss.Prefab) : null;
            _bossIcon.enabled = _bossIcon.sprite != null;
        }
    }
}
