/*
 * Marker for one mission on the map. Setup places it under a root for a regular mission and
 * SetupChallenge does the same for a challenge mission; each sets the number, the stars and the
 * current or complete state from the player's saved results. A click opens the level info screen,
 * and only from a base screen. When the player is logged in to Facebook, the marker shows a friend
 * with progress on the mission, and Update swaps in that friend's avatar once it is available.
 */
using System.Collections.Generic;
using Facebook.Unity;
using TMPro;
using UnityEngine;

class MissionPointItem : ClickableCollider
{
    [SerializeField]
    private GameObject _complete;

    [SerializeField]
    private GameObject _current;

    [SerializeField]
    private GameObject _challenge;

    [Space(5)]
    [SerializeField]
    private GameObject _star0;

    [SerializeField]
    private GameObject _star1;

    [SerializeField]
    private GameObject _star2;


    [Space(5)]
    [SerializeField]
    private TextMeshPro _number;

    [SerializeField]
    private SpriteRenderer _friend;


    private FacebookUserData _user;
    private Sprite _defaultAvatar;

    private int _missionIdx;
    private int _challengeMissionIdx;

    protected override void OnAwake()
    {
        base.OnAwake();

        // The prefab's own sprite is kept as the fallback for friends whose avatar has not loaded.
        _defaultAvatar = _friend.sprite;
    }

    protected override void OnClick()
    {
        if (_number == null || !ScreenManager.CurManager.CurScreen.IsBase)
        {
            return;
        }

        // In publish builds only current or completed points respond to a click; other builds let
        // any point open.
        bool allow = !LoaderContext.IsPublishBuild || _current.activeSelf || _complete.activeSelf;
        if (!allow)
        {
            return;
        }

        // A challenge index of 0 or less is routed as a regular mission, because Setup resets the
        // index to 0 and only SetupChallenge sets it.
        if (_challengeMissionIdx <= 0)
        {
            ScreenManager.CurManager.CurScreen.SwitchScreen("level_info  " + _missionIdx);
        }
        else if (_current.activeSelf || _complete.activeSelf)
        {
            ScreenManager.CurManager.CurScreen.SwitchScreen("level_info challenge " + _challengeMissionIdx);
        }
    }

    public void Setup(Transform root, int missionIdx, bool challenge)
    {
        _challengeMissionIdx = 0;
        transform.SetParent(root);
        transform.localPosition = Vector3.zero;
        transform.rotation = root.rotation;
        _missionIdx = missionIdx;
        _number.text = _missionIdx.ToString();

        MissionResult result = DataStorage.Player.GetResult(_missionIdx);
        // At most one star object is active, for 1 to 3 stars; 0 stars shows none.
        _star0.SetActive(result.Stars == 1);
        _star1.SetActive(result.Stars == 2);
        _star2.SetActive(result.Stars == 3);

        _current.SetActive(DataStorage.Player.IsCurrentMission(missionIdx));
        // A mission counts as complete if it has a best score or its index is below the number of
        // stored results. With 5 results, missions 0 to 4 qualify. The current mission is never
        // also marked complete.
        _complete.SetActive(!_current.activeSelf && (result.BestScores > 0 || missionIdx < DataStorage.Player.Results.Count));
        // The challenge marker appears only on a point that is neither current nor complete.
        _challenge.SetActive(challenge && !_current.activeSelf && !_complete.activeSelf);

        UpdateFriends();
    }

    public void SetupChallenge(Transform root, int missionIdx)
    {
        transform.SetParent(root);
        transform.localPosition = Vector3.zero;
        transform.rotation = root.rotation;
        _challengeMissionIdx = missionIdx;
        _number.text = _challengeMissionIdx.ToString();

        List<MissionResult> challeges = DataStorage.Player.GetChallegeResult(ChallengeContext.ChallengeIdx).Results;
        // An index past the stored results gets a fresh result, so the point shows no stars and is
        // not complete.
        MissionResult result = _challengeMissionIdx < challeges.Count ? challeges[_challengeMissionIdx] : new MissionResult();

        _star0.SetActive(result.Stars == 1);
        _star1.SetActive(result.Stars == 2);
        _star2.SetActive(result.Stars == 3);

        // The current challenge mission is the one just after the last stored result; with 3
        // results it is index 3.
        _current.SetActive(_challengeMissionIdx == challeges.Count);
        _complete.SetActive(!_current.activeSelf && result.BestScores > 0);

        UpdateFriends();
    }

    public void UpdateFriends()
    {
        if (FB.IsLoggedIn)
        {
            _user = FacebookData.GetUserWithProgress(_missionIdx);
            _friend.gameObject.SetActive(_user != null);
            if (_user != null)
            {
                _friend.sprite = _user.Avatar != null ? _user.Avatar : _defaultAvatar;
            }
        }
        else
        {
            _friend.gameObject.SetActive(false);
        }
    }

    public bool IsCurrent
    {
        get
        {
            return _current.activeSelf;
        }
    }

    protected override void Update()
    {
        base.Update();

        // An avatar can arrive after UpdateFriends has run, so the sprite is checked every frame
        // and replaced once the avatar exists.
        if (_user != null && _user.Avatar != null && _user.Avatar != _friend.sprite)
        {
            _friend.sprite = _user.Avatar;
        }
    }
}
