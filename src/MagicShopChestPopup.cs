/*
 * Reveals a bought chest's contents. OnShow finds the shop item by ShowTag, rolls its drop table
 * Count times and schedules one timed reveal per reward, 0.3 s apart. Each reveal grows the pool
 * and appends to _rewards, so slot i and _rewards[i] describe the same reward. Any click starts
 * Return once, which flies each icon to a target on the parent MagicShopSelectPopup, then hides
 * this popup and calls the parent's Return.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

internal class MagicShopChestPopup : GuiScreen
{
    /// <summary>
    /// Picked by reveal order; reveals past the end of the array reuse the last clip.
    /// </summary>
    [SerializeField] private AudioClip[] _rewardSounds = new AudioClip[4];

    private readonly List<RewardItem> _pool = new List<RewardItem>();
    private RewardItem _sample;
    private readonly List<int> _rewards = new List<int>();
    private int _rewardIdx;
    private bool _doReturn;

    protected override void OnLoad()
    {
        base.OnLoad();
        _sample = GetChild<RewardItem>("reward");
    }

    protected override void OnShow()
    {
        base.OnShow();
        _doReturn = false;

        var wh = DataStorage.MagicShop.Items.Find(x => x.ReadableId == ShowTag);
        var dt = DataStorage.GetDropTable(wh.Chest);
        _pool.ResizePool(_sample, 0);
        _rewardIdx = 0;
        _rewards.Clear();

        // ShowParam is read as milliseconds. For example, 850 puts the first reveal at 0.85 s, and
        // a first roll of 3 rewards moves the next roll's start to 0.85 + 0.9 = 1.75 s.
        float time = ShowParam / 1000f;

        for(int j = 0; j < wh.Count; j++)
        {
            var reward = dt.GenerateReward("magicShopChest");
            for(int i = 0; i < reward.Count; i++)
            {
                new TweenWait(time + 0.3f * i, () =>
                {
                    // Uses _rewardIdx as it stands when the reveal fires, not i, so slots fill in
                    // firing order across all rolls.
                    _pool.ResizePool(_sample, 1 + _rewardIdx);
                    _pool[_rewardIdx].Setup(DataStorage.Resources[reward.Id].Icon, 1);
                    var iconObj = _pool[_rewardIdx].GetChild<FlyBezierItem>("fly").Object;
                    _pool[_rewardIdx].PlayAnim("show_item");
                    iconObj.SetActive(false);
                    iconObj.SetActive(true);
                    iconObj.transform.position = _pool[_rewardIdx].Self.position;
                    _rewards.Add(reward.Id);

                    AudioManager.Instance.PlaySound(_rewardSounds[_rewardIdx < _rewardSounds.Length ? _rewardIdx : _rewardSounds.Length - 1]);
                    _rewardIdx++;
                }).DoAlive();
            }
            time += 0.3f * reward.Count;
        }

        Saver.DoSave();
        AnalyticsManager.SendShopBuy(wh.ReadableId);
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if(!_doReturn)
        {
            _doReturn = true;
            StartCoroutine(Return());
        }
    }

    private IEnumerator Return()
    {
        var wnd = (MagicShopSelectPopup)Parent;
        var manaRes = DataStorage.GetResource("mana_potion");
        for(int i = 0; i < _pool.Count; i++)
        {
            // Stops at the first hidden slot, so rewards whose reveal has not fired yet are not
            // flown.
            if(!_pool[i].Visible) break;
            if(i > 0) yield return new WaitForSeconds(0.3f);
            _pool[i].PlayAnim("hide_item");
            _pool[i].GetChild<FlyBezierItem>("fly").Run(0f, _rewards[i] == manaRes.Id ? wnd.ManaFlyTarget : wnd.PartsFlyTarget);
        }

        yield return new WaitForSeconds(1.5f);

        DelayedHideNode();
        ((MagicShopSelectPopup)Parent).Return();
    }
}
