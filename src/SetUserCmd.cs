/*
 * Posts the player's id and level count to set_user, signed with an MD5 of id, level and a fixed
 * suffix.
 */
using utils;

class SetUserCmd : NetPostCommand
{   
    protected override string GetUrl()
    {
        return "set_user";
    }

    protected override string GetPostData()
    {
        string Vid = DataStorage.Player.Vid;
        // The level is the number of stored results and is sent as a quoted string.
        int lvl = DataStorage.Player.Results.Count;
        string sign = Net.Md5Sum(Vid + lvl + "SIGN_SALT_PLACEHOLDER");
        return "{\"id\":\"" + Vid + "\", \"level\":\"" + lvl + "\", \"sign\":\"" + sign + "\" }";
    }
}
