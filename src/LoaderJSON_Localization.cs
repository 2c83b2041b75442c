/*
 * Serializable pairing of a system language with JSON load parameters built from the given JSON
 * type and text asset.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class LoaderJSON_Localization
{
	public SystemLanguage language;

	public LoaderJSON_Params jsonParams;

	public LoaderJSON_Localization(SystemLanguage _language, LoaderJSON.JSON_TYPE _jsonType, TextAsset _textAsset)
	{
		jsonParams = new LoaderJSON_Params(_jsonType, _textAsset);
		language = _language;
	}
}
