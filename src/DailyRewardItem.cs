using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A day of the daily rewards: days before the next reward are marked taken, and the next one is
/// highlighted.
/// </summary>
class DailyRewardItem : RewardItem
{
    private Text _day;
    private GameObject _taken;
    private GameObject _current;

    protected override void OnAwake()
    {
        base.OnAwake();
        _day = GetChild<Text>("txt_day");
        var rt = GetChild<RectTransform>("taken");
        _taken = (rt != null) ? rt.gameObject : null;
        rt = GetChild<RectTransform>("current");
        _current = (rt != null) ? rt.gameObject : null;
    }

    /// <summary>
    /// idx is the zero-based day of this item and next the day of the reward to come.
    /// </summary>
    public void Setup(DbResVal reward, int idx, int next)
    {
        Setup(DataStorage.Resources[reward.Id].Icon, reward.Count);
        if (_day != null)
        {
            _day.text = (idx + 1).ToString();
        }
        if (_taken != null)
        {
            _taken.SetActive(idx < next);
        }
        if (_current != null)
        {
            _current.SetActive(idx == next);
        }
    }
}
