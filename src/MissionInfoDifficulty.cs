/*
 * Difficulty row that shows either a reward text or a completion mark. Its caption is a localised
 * word followed by the level number.
 */
using UnityEngine;
using UnityEngine.UI;

class MissionInfoDifficulty : ExtMonoBeh
{
  private Text _caption;
  private string _langKey;

  private Text _reward;
  private Image _mark;

  protected override void OnAwake()
  {
    base.OnAwake();
    _reward = GetChild<Text>("txt_col");
    _mark = GetChild<Image>("mark");

    _caption = GetChild<Text>("txt");
    if (_caption != null)
    {
      // The key is kept and the Localized component removed, so the caption text comes only from
      // Setup.
      _langKey = _caption.GetComponent<Localized>().Key;
      DestroyImmediate(_caption.GetComponent<Localized>());
    }
  }

  public void Setup(bool complete, int levelId)
  {
    // The mark is toggled only when the reward text exists.
    if (_reward != null)
    {
      _reward.gameObject.SetActive(!complete);
      _mark.gameObject.SetActive(complete);
    }
    if (_caption != null)
      _caption.text = Lang.Get(_langKey) + " " + levelId;
  }
}
