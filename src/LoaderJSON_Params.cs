/*
 * Holds a JSON type and text asset and caches the asset's text on the first Init, with later calls
 * doing nothing. GetText returns an empty string until Init runs. Release clears the cache and
 * drops the asset, so a later Init yields empty text.
 */
using System;
using UnityEngine;

[Serializable]
public class LoaderJSON_Params
{
	public LoaderJSON.JSON_TYPE jsonType;

	public TextAsset textAsset;

	private bool isInit;

    private string text = "";

    public bool IsInit
	{
		get
		{
			return isInit;
		}
	}

	// Utility constructor (To initialize parameters)
	public LoaderJSON_Params( LoaderJSON.JSON_TYPE _jsonType, TextAsset _textAsset )
    {
        textAsset = _textAsset;
		jsonType = _jsonType;
    }

    public string GetText()
    {
        return text;
    }

    public void Release()
    {
        text = "";
        textAsset = null;
        isInit = false;
    }

	public void Init()
    {
        if (isInit)
        {
            return;
        }
        text = textAsset != null ? textAsset.text : "";
        isInit = true;
    }
}
