/*
 * Serializable pairing of a mission name with JSON load parameters built from the given JSON type
 * and text asset.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class LoaderJSON_Mission
{
    public string mission;

    public LoaderJSON_Params jsonParams;

    public LoaderJSON_Mission(string _mission, LoaderJSON.JSON_TYPE _jsonType, TextAsset _textAsset)
    {
        jsonParams = new LoaderJSON_Params(_jsonType, _textAsset);
        mission = _mission;
    }
}
