/*
 * Level briefing screen. The show parameter is a 1-based level number used to load the level into
 * GameData and show its caption, task rows, stars and hero. The play button spends a heart and
 * loads the game scene. With the tag "challenge", level and result come from the current
 * challenge.
 */
using UnityEngine;
using UnityEngine.UI;

internal class MissionInfoWnd : GuiScreen
{
    private Text _caption;
    private Text _taskDesc;

    private readonly TaskItem[] _tasks = new TaskItem[3];
    private readonly GameObject[] _stars = new GameObject[3];
    private readonly GameObject[] _places = new GameObject[3];

    private HelperItem _mainHero;

    private ExtMonoBeh _btn_info;

    protected override void OnLoad()
    {
        base.OnLoad();

        _caption = GetChild<Text>("txt_level");
        _taskDesc = GetChild<Text>("txt_task");

        _tasks[0] = GetChild<TaskItem>("item");
        // Three task rows: the first from the layout, two cloned from it.
        for (var i = 1; i < _tasks.Length; i++)
            _tasks[i] = _tasks[0].Clone();

        for (var i = 0; i < _stars.Length; i++)
        {
            _stars[i] = GetChild<MeshRenderer>("star" + i).gameObject;
            _places[i] = GetChild<Image>("fon" + i).gameObject;
        }

        _mainHero = GetChild<HelperItem>("btn_pers");

        _btn_info = GetChild<ExtMonoBeh>("btn_info");
    }

    protected override void OnShow()
    {
        base.OnShow();

        // Normal levels come 30 per card, so level 45 gives card 44 / 30 = 1 and index 44 - 30 =
        // 14.
        var card = (ShowParam - 1) / 30;

        var level = ShowTag == "challenge"
            ? M3Level.LoadChallenge(ChallengeContext.ChallengeIdx, ShowParam - 1)
            : M3Level.Load(card, ShowParam - 1 - card * 30);

        GameData.SetupGame(level, 0, ShowParam);

        _caption.text = Lang.Get("txt_level", GameData.LevelId);
        _taskDesc.text = Lang.Get(GameData.Level.TaskDesc);

        for (var i = 0; i < _tasks.Length; i++)
            _tasks[i].Setup(i, GameData.Level);

        var result = DataStorage.Player.GetResult(ShowParam);

        if (ShowTag == "challenge")
        {
            var bd = DataStorage.Player.GetChallegeResult(ChallengeContext.ChallengeIdx);
            var cr = bd.Results;
            // Challenge results are indexed by the level number itself, and a missing entry counts
            // as an empty result.
            result = ShowParam < cr.Count ? cr[ShowParam] : new MissionResult();
        }

        for (var i = 0; i < _stars.Length; i++)
        {
            // With 2 stars, stars 0 and 1 show and only empty place 2 remains.
            _stars[i].SetActive(result.Stars > i);
            _places[i].SetActive(result.Stars <= i);
        }

        if (_mainHero != null)
            _mainHero.Setup(DataStorage.Player.CurrentPersParams, DataStorage.Player.CurrentPersLevel);

        _btn_info.Visible = !GameData.Level.IsChallenge;
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if (btn == "btn_play")
        {
            DataStorage.Player.CheckHeartsRestore();
            // Play needs a heart or active infinite hearts, and PayHeart is called in both cases.
            if (DataStorage.Player.Hearts > 0 || DataStorage.Player.InfHeartTimer > Helper.TimeStamp)
            {
                DataStorage.Player.PayHeart();
                GameData.IncTryCount();
                LoaderContext.SwitchScene("game");
            }
            else
            {
                SwitchScreen("null_hearts");
            }
        }
        else if (btn == "btn_close")
        {
            // Cleared so the map does not treat this level as just played.
            GameData.LevelId = -1;
            base.OnBtnClick(btn, action);
        }
        else
            base.OnBtnClick(btn, action);
    }
}
