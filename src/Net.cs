using System;

internal static class Net
{
    // Overrides "server_url" of Resources/net_settings.json, e.g. to point at a test server.
    private const string UrlVariable = "GAME_SERVER_URL";

    private static string _settingsUrl;

    public static string Md5Sum(string s)
    {
        return Helper.Md5Sum(s);
    }

    /// <summary>
    /// The address of a server command: GAME_SERVER_URL if it is set, else the "server_url" setting,
    /// followed by the command.
    /// </summary>
    public static string Url(string command)
    {
        string url = Environment.GetEnvironmentVariable(UrlVariable);
        if (string.IsNullOrEmpty(url))
        {
            if (_settingsUrl == null)
                _settingsUrl = ResStorage.GetJson("net_settings").GetKey("server_url", string.Empty);
            url = _settingsUrl;
        }
        return url.TrimEnd('/') + "/" + command;
    }
}
