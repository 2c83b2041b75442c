/*
 * Clickable jail on a book page guarding a challenge. Setup, called from OnStart and by the book,
 * stores whether the challenge is unlocked, its index and the mission to report; it plays the
 * fixed door state if already opened and shows arrow and effect while unlocked and the reward
 * character is not owned. Clicking shows a locked message or switches to the challenge scene.
 * ShowKeyAnim plays the key animation, then opens the doors and saves the opened state.
 */
using System.Collections;
using UnityEngine;

class JailView : ClickableCollider
{
  [SerializeField]
  private GameObject _openFx;
  [SerializeField]
  private GameObject _arrow;

  Animation _key;
  Animation _doors;
  int _mission;
  bool _isOpen;
  int _challengeIdx = -1;

  protected override void OnAwake()
  {
    base.OnAwake();
    _doors = GetChild<Animation>("jail_doors");
    _key = GetComponent<Animation>();
  }

  protected override void OnStart()
  {
    base.OnStart();
    _openFx.SetActive(false);
    _arrow.SetActive(false);
    // Reapplies the stored values after hiding the effects, so a Setup made earlier by the book
    // stays in force.
    Setup(false, _challengeIdx, _mission);
  }

  public void Setup(bool isOpen, int challengeIdx, int mission)
  {
    _isOpen = isOpen;
    _mission = mission;
    _challengeIdx = challengeIdx;
    if (DataStorage.IsLoaded && _challengeIdx >= 0)
    {
      if (DataStorage.Player.GetChallegeResult(_challengeIdx).IsOpened)
      {
        _doors.Play("fixed");
      }

      var level = M3Level.LoadChallenge(_challengeIdx, 4);
      var dropTable = DataStorage.DropTables[level.RewardChest];
      _arrow.SetActive(_isOpen && !DataStorage.Player.HavePers(dropTable.Pers));
      _openFx.SetActive(_isOpen && !DataStorage.Player.HavePers(dropTable.Pers));
    }
  }

  protected override void OnClick()
  {
    base.OnClick();
    if (!ScreenManager.CurManager.CurScreen.IsBase) return;
    if (!_isOpen)
    {
      ScreenManager.CurManager.CurScreen.SwitchScreen("message message_challenge " + 4);
      ScreenManager.CurManager.GetScreen<MessageWnd>().SetText(Lang.Get("message_challenge", _mission));
    }
    else
    {
      // The challenge index comes from the book's current page, not from _challengeIdx.
      ChallengeContext.ChallengeIdx = MenuContext.Book.GetChallengeIdx();
      LoaderContext.SwitchScene("challenge");
    }
  }

  public void ShowKeyAnim()
  {
    _arrow.SetActive(false);
    _openFx.SetActive(false);
    StartCoroutine(OpenDoorSecuence());
  }

  IEnumerator OpenDoorSecuence()
  {
    _key.Play();
    // Doors open only after the full key clip length.
    yield return new WaitForSeconds(_key.clip.length);
    _doors.Play("open");
    DataStorage.Player.GetChallegeResult(_challengeIdx).IsOpened = true;
    Saver.DoSave();
    _arrow.SetActive(true);
    _openFx.SetActive(true);
  }
}
