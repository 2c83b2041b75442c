/*
 * Plays the cage-opening sequence. Run makes the object visible and starts Show on the DataLoader
 * instance, so the coroutine is owned by that object rather than by this one. After a short wait,
 * Show moves each UI effect over the matching cage pivot. It then opens the cage after
 * _cageOpenDelay seconds, and after _gratsDelay seconds it grants the reward chest's personage,
 * saves and switches to that personage's screen.
 */
using System.Collections;
using UnityEngine;

class OpenCageFx : ExtMonoBeh
{
    [SerializeField]
    private RectTransform[] _fxes;

    [SerializeField]
    private float _cageOpenDelay = 2;

    [SerializeField]
    private float _gratsDelay = 4;

    public void Run()
    {
        Visible = true;

        DataLoader.Instance.StartCoroutine(Show());
    }

    private IEnumerator Show()
    {
        yield return new WaitForSeconds(0.1f);

        // If the object was hidden during the 0.1 s wait, nothing else happens: no effects, no
        // opening and no reward.
        if (!Visible)
        {
            yield break;
        }

        CageView.Instance.ShowOpenFx();
        for (int i = 0; i < _fxes.Length; i++)
        {
            // Effect i goes to cage pivot i. The pivot's world position is projected to the screen
            // with the main camera, then mapped into the current screen manager's UI root.
            Transform fxPoint = CageView.Instance.GetPivot(i);

            RectTransform uiRoot = ScreenManager.CurManager.SelfRect;
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, fxPoint.position);
            Vector2 uiPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(uiRoot, screenPoint, Camera.main, out uiPos);

            Vector3 localPosInRoot;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(uiRoot, screenPoint, Camera.main, out localPosInRoot);

            localPosInRoot = ((RectTransform)uiRoot).TransformPoint(uiPos);

            _fxes[i].position = localPosInRoot;
        }

        new TweenWait(_cageOpenDelay, delegate
        {
            CageView.Instance.Open();
        }).DoAlive();

        new TweenWait(_gratsDelay, delegate
        {
            // The reward chest comes from level 4 of the current challenge, loaded again here.
            M3Level level = M3Level.LoadChallenge(ChallengeContext.ChallengeIdx, 4);
            DbDropTable rewDrop = DataStorage.DropTables[level.RewardChest];
            DataStorage.Player.AddPers(rewDrop.Pers);

            Saver.DoSave();
            ScreenManager.CurManager.CurScreen.SwitchScreen("pers  " + rewDrop.Pers);
        }).DoAlive();

        Visible = true;
    }
}
