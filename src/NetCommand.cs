using System;
using System.Collections;
using UnityEngine.Networking;
using utils;

/// <summary>
/// A command to the game's server. The server answers {"success": true, "payload": {...}};
/// OnComplete runs when it took the command, OnError on a network or HTTP error, an unreadable
/// answer or "success": false.
/// </summary>
internal abstract class NetCommand
{
    // Seconds before a request that got no answer counts as a network error.
    private const int Timeout = 30;

    public bool Success { get; private set; }

    /// <summary>The answer's "payload"; a null node until a successful answer came.</summary>
    public JSONNode Payload { get; private set; } = JSON.Parse(null);

    public void DoIt()
    {
        DataLoader.Instance.StartCoroutine(Send());
    }

    protected abstract string GetUrl();

    protected abstract UnityWebRequest CreateRequest(string url);

    protected virtual void OnComplete()
    {
    }

    protected virtual void OnError()
    {
    }

    private IEnumerator Send()
    {
        string url = Net.Url(GetUrl());
        using (var request = CreateRequest(url))
        {
            request.timeout = Timeout;
            yield return request.SendWebRequest();

            string text = request.downloadHandler != null ? request.downloadHandler.text : null;
            JSONNode answer = null;
            if (!request.isNetworkError && !request.isHttpError)
            {
                try
                {
                    answer = JSON.Parse(text);
                }
                catch (FormatException)
                {
                }
            }

            Success = answer != null && answer.GetBool("success", false);
            if (Success)
            {
                Payload = answer["payload"];
                OnComplete();
            }
            else
            {
                Helper.LogError("Net: " + url + " failed: " + request.error + " " + text);
                OnError();
            }
        }
    }
}
