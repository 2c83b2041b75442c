/*
 * Map screen for the menu book, also used as the screen named "challenge". On show it resets nodes
 * and toggles the friends button by Facebook login and the event button by whether an event is
 * near. On the challenge screen it also lights key parts from results and decides whether the key
 * button appears. A coroutine chain then runs an optional page turn, tutorials, a jail key hint,
 * the story check and unseen promotions. Each step waits until this screen is current again.
 */
using System.Collections;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

internal class MapWnd : GuiScreen
{
    [SerializeField] private KeyPartItem[] _keyParts;

    private Button _btnFriends;
    private Button _btnGameEvents;
    private Button _key;
    private TimerText _gameEventTimer;

    private OpenCageFx _openCageFx;
    private bool _fbLogin;
    private DbEvent _nearestEvent;
    private int _curPage = -1;

    protected override void OnLoad()
    {
        base.OnLoad();
        _btnFriends = GetChild<Button>("btn_friends");
        _btnGameEvents = GetChild<Button>("btn_special_offer");
        _gameEventTimer = GetChild<TimerText>("txt_special_offer_timer");
        _key = GetChild<Button>("btn_key");
        _openCageFx = GetChild<OpenCageFx>("key_open");

        if (_openCageFx != null)
        {
            _openCageFx.Visible = false;
        }
    }

    protected override void OnShow()
    {
        base.OnShow();
        HideNodes();

        // The tag is cleared so the return node appears only once per "return" request.
        if (ShowTag == "return")
        {
            ShowTag = string.Empty;
            ShowNode("return");
        }

        _fbLogin = FB.IsLoggedIn;
        _btnFriends.gameObject.SetActive(_fbLogin);

        _curPage = -1;

        _nearestEvent = GameEventsManager.Instance.GetNearest();
        _btnGameEvents.gameObject.SetActive(_nearestEvent != null);

        if (_nearestEvent != null)
            _gameEventTimer.Setup(_nearestEvent.EndTime - Helper.TimeStamp);

        // challenge
        if (name == "challenge")
        {
            var bd = DataStorage.Player.GetChallegeResult(ChallengeContext.ChallengeIdx);
            var cr = bd.Results;
            for (var i = 0; i < _keyParts.Length; i++)
            {
                // Part i reads result i + 1, so part 0 matches challenge level 1, and a missing
                // result counts as no score. The second flag is true only when the level just
                // played is that part's challenge level.
                var mr = i + 1 < cr.Count ? cr[i + 1] : new MissionResult();
                if (mr.BestScores > 0)
                {
                    _keyParts[i].Setup(true, GameData.Level != null && GameData.LevelId == i + 1 && GameData.Level
                                                 .IsChallenge);
                }
                else
                {
                    _keyParts[i].Setup(false, false);
                }
            }

            // Cleared so later shows don't treat the last level as just played.
            GameData.LevelId = -1;
            // Level index 4 has its result in slot 5, the slot the key button checks. The key
            // stays visible unless its chest's personage is already owned.
            var level = M3Level.LoadChallenge(ChallengeContext.ChallengeIdx, 4);
            var dt = DataStorage.DropTables[level.RewardChest];
            _key.gameObject.SetActive(dt.Pers <= 0 || !DataStorage.Player.HavePers(dt.Pers));

            OnFinishBookOpen();
        }
    }

    public IEnumerator HideReturnNode()
    {
        yield return new WaitForSeconds(0.1f);
        HideNodes();
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if (btn == "btn_portal")
        {
            ChallengeContext.ChallengeIdx = MenuContext.Book.GetChallengeIdx();
            LoaderContext.SwitchScene("challenge");
        }
        else if (btn == "btn_return")
        {
            new AE_LeaveChallenge().Send();
            LoaderContext.SwitchScene("menu");
        }
        else if (btn == "btn_key")
        {
            var bd = DataStorage.Player.GetChallegeResult(ChallengeContext.ChallengeIdx);
            var cr = bd.Results;
            // Results with at least six entries and a scored slot 5 open the cage. Otherwise the
            // message screen opens with 4 in its tag.
            if (cr.Count >= 6 && cr[5].BestScores > 0)
            {
                ShowOpenCage();
            }
            else
            {
                SwitchScreen("message message_cage " + 4);
            }
        }
        else
        {
            base.OnBtnClick(btn, action);
        }
    }

    private void Update()
    {
        if (_fbLogin != FB.IsLoggedIn)
        {
            _fbLogin = FB.IsLoggedIn;
            _btnFriends.gameObject.SetActive(_fbLogin);
        }

        if (_nearestEvent != null)
            _gameEventTimer.ValueLong = _nearestEvent.EndTime - Helper.TimeStamp;
    }

    public void OnFinishBookOpen()
    {
        DataLoader.Instance.StartCoroutine(CheckSomeAfterBookOpen());
    }

    private IEnumerator CheckSomeAfterBookOpen()
    {
        yield return new WaitForSeconds(0.5f);
        if (MenuContext.OpenNextPage)
        {
            // The page turn runs once per request: the flag is cleared, the page counter grows and
            // the animation gets a second.
            MenuContext.OpenNextPage = false;
            MenuContext.Book.OpenNextPage();
            MenuCamera.Controller.ResetPos();
            DataStorage.Player.LastBookPage++;
            yield return new WaitForSeconds(1);
        }

        yield return new WaitForSeconds(0.1f);
        // Waits out any screen opened over this one before each tutorial step.
        while (Manager.CurScreen != this)
            yield return new WaitForSeconds(0.1f);

        Tutorial.CheckDopTutorChangePers();

        yield return new WaitForSeconds(0.1f);
        while (Manager.CurScreen != this)
            yield return new WaitForSeconds(0.1f);
        if (name != "challenge" && MenuContext.Book != null && MenuContext.Book.GetJail() != null)
        {
            var mi = MenuContext.Book.GetChallengeMissionIdx();
            // The jail hint plays only off the challenge screen. It needs the jail's mission to be
            // current and the level just played to be the one before it.
            if (DataStorage.Player.IsCurrentMission(mi) && GameData.LevelId == mi - 1)
            {
                MenuCamera.Controller.DriveToPoint(MenuContext.Book.GetJail().transform);
                MenuContext.Book.GetJail().ShowKeyAnim();
            }
        }

        Tutorial.CheckStory();

        while (Tutorial.Instance.HaveDopTutors)
            yield return new WaitForSeconds(0.1f);

        yield return ShowEvents();
    }

    private IEnumerator ShowEvents()
    {
        var events = GameEventsManager.Instance.GetEvents();
        for (var i = 0; i < events.Count; ++i)
        {
            while (Manager.CurScreen != this)
                yield return new WaitForSeconds(0.1f);

            var evnt = events[i];
            // Each event is marked and saved as it opens, so it shows once, and the loop waits for
            // the player to return before the next.
            if (!DataStorage.Player.IsEventShowed(evnt))
            {
                DataStorage.Player.MarkEventShowed(evnt);
                SwitchScreen("promotions  " + evnt.Uid);
                Saver.DoSave();
            }
        }
    }

    public void ShowOpenCage()
    {
        _openCageFx.Run();
        _key.GetComponent<Animation>().Play("key_hide");
    }
}
