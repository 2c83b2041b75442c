/*
 * Posts one queued analytic line to set_analytics and reports back to AnalyticStorage; on success
 * it drops that line and sends the next, draining the queue one request at a time.
 */
using System.Collections.Generic;

class CmdAnalytics : NetPostCommand
{
    public CmdAnalytics(string data)
    {
        _data = data;
    }

    protected override string GetUrl()
    {
        return "set_analytics";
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
            AnalyticStorage.Remove(_data);
            AnalyticStorage.Send();
        }
    }

    protected override void OnError()
    {
        // Errors take the same path, which clears the waiting flag. With Success false, the line
        // stays at the front for a later Send.
        OnComplete();
    }

    private readonly string _data;
}
