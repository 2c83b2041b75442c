using System;

/// <summary>
/// Holds the kinds of JSON text asset that LoaderJSON_Params wraps.
/// </summary>
public class LoaderJSON
{
	public enum JSON_TYPE
	{
		Localization,
		Mission
	}
}
