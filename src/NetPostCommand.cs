using UnityEngine.Networking;

/// <summary>
/// A server command that posts the JSON text of GetPostData as it is.
/// </summary>
internal abstract class NetPostCommand : NetCommand
{
    protected abstract string GetPostData();

    protected override UnityWebRequest CreateRequest(string url)
    {
        return UnityWebRequest.Post(url, GetPostData(), "application/json");
    }
}
