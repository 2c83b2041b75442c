// Stand-in for the game's server: answers the commands of the game's NetGetCommand/NetPostCommand
// (get_event, set_user, get_user, set_analytics, get_app_data) on 127.0.0.1 and serves the event
// icons. Every answer is {"success": true, "payload": {...}} or {"success": false, "error": "..."}.
// Port: --port N or GAME_SERVER_PORT (8787). Data folder: --data DIR or GAME_SERVER_DATA (the
// program's folder). It holds server_data.json (events and A/B difficulty groups; the one beside
// the program if the folder has none), state.json (levels by id, groups by device) and
// analytics.log (one event a line).
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

internal static class Program
{
    // The salt SetUserCmd signs with: sign = md5(id + level + salt) in lower-case hex.
    private const string SignSalt = "SIGN_SALT_PLACEHOLDER";

    // A 1x1 PNG, served for every icon an event names.
    private static readonly byte[] Icon = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

    private static string _dataDir;
    private static JsonObject _state;

    private static int Main(string[] args)
    {
        int port = int.Parse(Option(args, "--port", "GAME_SERVER_PORT", "8787"));
        _dataDir = Path.GetFullPath(Option(args, "--data", "GAME_SERVER_DATA", AppContext.BaseDirectory));
        Directory.CreateDirectory(_dataDir);
        string statePath = Path.Combine(_dataDir, "state.json");
        _state = File.Exists(statePath) ? JsonNode.Parse(File.ReadAllText(statePath)).AsObject() : new JsonObject();
        _state.TryAdd("levels", new JsonObject());
        _state.TryAdd("devices", new JsonObject());

        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/ with data in " + _dataDir);
        while (true)
        {
            var context = listener.GetContext();
            try
            {
                Handle(context);
            }
            catch (HttpListenerException)
            {
                // The game went away before its answer was written.
            }
        }
    }

    private static string Option(string[] args, string name, string variable, string def)
    {
        int i = Array.IndexOf(args, name);
        if (i >= 0 && i + 1 < args.Length)
            return args[i + 1];
        string value = Environment.GetEnvironmentVariable(variable);
        return string.IsNullOrEmpty(value) ? def : value;
    }

    private static void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        string command = request.Url.AbsolutePath.Trim('/');
        int status = 200;
        byte[] body;
        string type = "application/json";
        try
        {
            if (command.StartsWith("icons/") && command.EndsWith(".png"))
            {
                body = Icon;
                type = "image/png";
            }
            else
            {
                string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                // Unity's Post(url, string) sends the text URL-encoded as a form.
                if (request.ContentType != null && request.ContentType.StartsWith("application/x-www-form-urlencoded"))
                    text = WebUtility.UrlDecode(text);
                JsonNode payload = command switch
                {
                    "get_event" => GetEvent(request.Url),
                    "set_user" => SetUser(Parse(text)),
                    "get_user" => GetUser(Parse(text)),
                    "set_analytics" => SetAnalytics(text),
                    "get_app_data" => GetAppData(Parse(text)),
                    _ => throw new Refusal(404, "unknown command '" + command + "'")
                };
                body = Answer(new JsonObject { ["success"] = true, ["payload"] = payload });
            }
        }
        catch (Exception e)
        {
            status = e is Refusal r ? r.Status : e is System.Text.Json.JsonException || e is InvalidOperationException ? 400 : 500;
            body = Answer(new JsonObject { ["success"] = false, ["error"] = e.Message });
        }
        Console.WriteLine(request.HttpMethod + " /" + command + " " + status);
        context.Response.StatusCode = status;
        context.Response.ContentType = type;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    /// <summary>The events of the data file; an icon given as a relative path is served here.</summary>
    private static JsonNode GetEvent(Uri url)
    {
        var events = ReadData()["events"]?.AsArray() ?? new JsonArray();
        foreach (var evnt in events)
        {
            string icon = (string)evnt["icon_url"];
            if (!string.IsNullOrEmpty(icon) && !Uri.IsWellFormedUriString(icon, UriKind.Absolute))
                evnt["icon_url"] = url.GetLeftPart(UriPartial.Authority) + "/" + icon.TrimStart('/');
        }
        return new JsonObject { ["events"] = events.DeepClone() };
    }

    /// <summary>Stores the level under the id when the sign is SetUserCmd's.</summary>
    private static JsonNode SetUser(JsonObject data)
    {
        string id = Text(data, "id");
        string level = Text(data, "level");
        if (!string.Equals(Md5(id + level + SignSalt), Text(data, "sign"), StringComparison.OrdinalIgnoreCase))
            throw new Refusal(403, "bad sign");
        if (id.Length == 0 || !int.TryParse(level, out int lvl))
            throw new Refusal(400, "no id or level");
        _state["levels"][id] = lvl;
        SaveState();
        return new JsonObject();
    }

    /// <summary>The stored levels of the ids in "list"; ids not stored are left out.</summary>
    private static JsonNode GetUser(JsonObject data)
    {
        var accounts = new JsonArray();
        foreach (var item in data["list"]?.AsArray() ?? new JsonArray())
        {
            string id = item?.ToString() ?? string.Empty;
            var level = _state["levels"][id];
            if (level != null)
                accounts.Add(new JsonObject { ["id"] = id, ["level"] = level.DeepClone() });
        }
        return new JsonObject { ["accounts"] = accounts };
    }

    private static JsonNode SetAnalytics(string text)
    {
        string line = text.Replace("\r", " ").Replace("\n", " ").Trim();
        if (line.Length == 0)
            throw new Refusal(400, "no event");
        File.AppendAllText(Path.Combine(_dataDir, "analytics.log"), line + "\n");
        return new JsonObject();
    }

    /// <summary>The device's difficulty group; a new device gets the next group in turn, kept from then on.</summary>
    private static JsonNode GetAppData(JsonObject data)
    {
        string device = Text(data, "device_id");
        if (device.Length == 0)
            throw new Refusal(400, "no device_id");
        var devices = _state["devices"].AsObject();
        if (devices[device] == null)
        {
            var groups = ReadData()["ab_difficulty_groups"]?.AsArray() ?? new JsonArray(1);
            devices[device] = groups[devices.Count % groups.Count].DeepClone();
            SaveState();
        }
        return new JsonObject { ["ab_difficulty"] = devices[device].DeepClone() };
    }

    private static JsonObject ReadData()
    {
        string path = Path.Combine(_dataDir, "server_data.json");
        if (!File.Exists(path))
            path = Path.Combine(AppContext.BaseDirectory, "server_data.json");
        return JsonNode.Parse(File.ReadAllText(path)).AsObject();
    }

    private static void SaveState()
    {
        File.WriteAllText(Path.Combine(_dataDir, "state.json"), _state.ToJsonString());
    }

    private static JsonObject Parse(string text)
    {
        return JsonNode.Parse(text) as JsonObject ?? throw new Refusal(400, "the body is not a JSON object");
    }

    /// <summary>A string or number field as text, empty when missing.</summary>
    private static string Text(JsonObject data, string key)
    {
        return data[key]?.ToString() ?? string.Empty;
    }

    private static string Md5(string s)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
    }

    private static byte[] Answer(JsonObject answer)
    {
        return Encoding.UTF8.GetBytes(answer.ToJsonString());
    }

    private sealed class Refusal : Exception
    {
        public Refusal(int status, string message) : base(message)
        {
            Status = status;
        }

        public int Status { get; }
    }
}
