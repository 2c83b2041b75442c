/*
 * Win window for a challenge level. It shows a reward icon only the first time the level is
 * cleared, records the result with full stars, saves the current mana, gives back one heart and
 * then saves. Any button clears all timers and switches to the challenge or menu scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class ChallengeKeyWinWnd : GuiScreen
{
    Text _caption;
    readonly Animation[] _rewards = new Animation[5];
    Text _missReward;

    protected override void OnLoad()
    {
        base.OnLoad();
        _caption = GetChild<Text>("txt_level");
        for (int i = 0; i < _rewards.Length; i++)
            _rewards[i] = GetChild<Animation>("icon" + i);
        _missReward = GetChild<Text>("txt_miss_reward");
    }

    protected override void OnShow()
    {
        base.OnShow();

        for (int i = 0; i < _rewards.Length; i++)
            _rewards[i].gameObject.SetActive(false);
        _caption.text = Lang.Get("txt_level", GameData.LevelId);

        List<MissionResult> res = DataStorage.Player.GetChallegeResult(ChallengeContext.ChallengeIdx).Results;
        // Pads the results list so that the entry for this level index exists.
        while (res.Count <= GameData.LevelId)
            res.Add(new MissionResult());

        MissionResult resultInfo = res[GameData.LevelId];

        int rewardIdx = 0;
        // Only a level never cleared before (fewer than one star) gives a reward, and level 3
        // shows icon2. When rewardIdx stays 0, the missed-reward text is shown instead.
        if (resultInfo.Stars < 1)
        {
            rewardIdx = GameData.LevelId;
        }

        for (int i = 0; i < _rewards.Length; i++)
            if (i + 1 == rewardIdx)
                _rewards[i].gameObject.SetActive(i + 1 == rewardIdx);
        _missReward.gameObject.SetActive(rewardIdx == 0);

        if (resultInfo.BestScores < GameData.Scores)
            resultInfo.BestScores = GameData.Scores;

        // Stars are set to 3 whatever the score.
        resultInfo.Stars = 3;

        // Сохраняем текущее состояние ауры на этом уровне
        DataStorage.Player.CurPersMana = GameData.Mana;

        if (DataStorage.Player.Hearts < DataStorage.Contants.StartupHearts)
        {
            DataStorage.Player.Hearts++;
            // When this heart fills the stock, the restore timer is cleared.
            if (DataStorage.Player.Hearts >= DataStorage.Contants.StartupHearts)
                DataStorage.Player.HeartRestoreTimer = 0;
        }

        Saver.DoSave();
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        TimersManager.RemoveAll();
        LoaderContext.SwitchScene(GameData.Level.IsChallenge ? "challenge" : "menu");
    }
}
