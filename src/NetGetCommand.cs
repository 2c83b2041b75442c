using UnityEngine.Networking;

/// <summary>
/// A server command sent as a GET of its URL.
/// </summary>
internal abstract class NetGetCommand : NetCommand
{
    protected override UnityWebRequest CreateRequest(string url)
    {
        return UnityWebRequest.Get(url);
    }
}
