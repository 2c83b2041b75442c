using System;
using UnityEngine;
using utils;

[Serializable]
class Player : IWantSave
{

	public DbPlayer Data;

	public Player ()
	{
		WanterName = "player";
	}

	/// <summary>
	/// An absent or empty "data" key starts a new player. Otherwise the caller still has to run
	/// JobAfterLoad. Progress is kept beside "data", under its own keys.
	/// </summary>
	public override void Load (JSONNode data)
	{
		string sdata = data.GetKey ("data", string.Empty);
		if (string.IsNullOrEmpty (sdata)) {
			Data = new DbPlayer ();
			Data.NewPlayer ();
		} else {
			Data = JsonUtility.FromJson<DbPlayer> (sdata);
			Data.Progress.Load (data);
		}
	}

	/// <summary>
	/// Hashes the JSON taken with the placeholder signature plus a fixed suffix. The check must
	/// rebuild the same placeholder to compare.
	/// </summary>
	public override void Save (JSONNode data)
	{
		Data.Signature = "check";
		var json = JsonUtility.ToJson (Data);
		Data.Signature = Net.Md5Sum (json + 17032015);
		data.Add ("data", JsonUtility.ToJson (Data));
		Data.Progress.Save (data);
	}
}
