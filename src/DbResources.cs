using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class DbViewable
{
	public string Name;
	public string Desc;
	public string Icon;
	public string TextColor;
	public string FonFxColor;
}

[Serializable]
class DbResource : DbViewable
{
	public int Id;
	public string ReadableId;
	public int Value;
	public int CrystalPrice;
	/// <summary>
	/// A disabled resource is left out of chest rewards.
	/// </summary>
	public bool Disable;
	/// <summary>
	/// Shop packs of this resource: pack i holds PackSize[i] for PackPrice[i] crystals.
	/// </summary>
	public int[] PackSize;
	public int[] PackPrice;
	public string[] PackName;
}

[Serializable]
class DbResources : DbSignature
{
	public List<DbResource> Resources;

	/// <summary>
	/// Resource prices can't be relied on after a failed signature check, so each one is set to
	/// 1000 crystals.
	/// </summary>
	public override void OnBadSignature ()
	{
		base.OnBadSignature ();
		foreach (var res in Resources) {
			res.CrystalPrice = 1000;
		}
	}

}
