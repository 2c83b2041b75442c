/*
 * Asks the server for friends' progress: the request lists friend ids, and each returned account
 * updates the matching friend's Progress.
 */
using System.Collections.Generic;

class GetUsersCmd : NetPostCommand
{  
    protected override string GetUrl()
    {
        return "get_user";
    }

    protected override string GetPostData()
    {
        string list = string.Empty;
        IList<FacebookUserData> _friends = FacebookData.GetUsers();
        // Builds a comma-separated list of quoted ids, skipping the player's own, e.g. friends A
        // and B give { "list":["A","B"]}. With no friends, the array is empty.
        for (int i = 0; i < _friends.Count; ++i)
        {
            if (_friends[i].Vid != DataStorage.Player.Vid)
            {
                if (list.Length > 0)
                    list += ",";
                list += "\"" + _friends[i].Vid + "\"";
            }
        }

        return "{ \"list\":[" + list + "]}";
    }

    protected override void OnComplete()
    {
        base.OnComplete();

        Helper.Log(Payload.ToString());
        var accounts = Payload.GetArray("accounts");
        for (int i = 0; i < accounts.Count; ++i)
        {
            // Ids not known locally are ignored, and a missing level reads as 0.
            FacebookUserData data = FacebookData.GetUserInfo(accounts[i].GetKey("id", string.Empty));
            if (data != null)
                data.Progress = accounts[i].GetInt("level", 0);
        }
    }
}
