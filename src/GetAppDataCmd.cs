/*
 * Posts the device id to "get_app_data". On success, a positive ab_difficulty in the payload that
 * differs from the stored one is saved and the missions are reloaded; the difficulty is then
 * reported to analytics. Errors take the same completion path.
 */
using UnityEngine;


internal class GetAppDataCmd : NetPostCommand
{
    private readonly string _data;

    public GetAppDataCmd()
    {
        _data = "{ \"device_id\":\"" + SystemInfo.deviceUniqueIdentifier + "\"}";
    }

    protected override string GetUrl()
    {
        return "get_app_data";
    }

    protected override string GetPostData()
    {
        return _data;
    }

    protected override void OnComplete()
    {
        base.OnComplete();
        AnalyticStorage.OnResult();
        if (Success)
        {
            var difficulty = Payload.GetInt("ab_difficulty", 0);
            if (difficulty > 0 && difficulty != DataStorage.Player.AB_Difficulty)
            {
                DataStorage.Player.AB_Difficulty = difficulty;
                Saver.DoSave();

                DataStorage.ReloadMissions();
            }
            
#pragma warning disable CS0618
            AnalyticsManager.SendAB_Difficulty();
#pragma warning restore CS0618
        }
    }

    protected override void OnError()
    {
        // Routing errors through OnComplete makes AnalyticStorage.OnResult run on failure too; the
        // payload handling stays behind the Success check.
        OnComplete();
    }
}
