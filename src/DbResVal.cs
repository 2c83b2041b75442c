using System;

[Serializable]
class DbResVal
{
	public int Id;
	public int Count;
	public int Bought;
	/// <summary>
	/// In a reward: this one may be doubled after an ad.
	/// </summary>
	public bool CanX2;
	/// <summary>
	/// In the player's resources: not available to the player yet.
	/// </summary>
	public bool Locked;

	public DbResVal (int id, int count)
	{
		Id = id;
		Count = count;
	}

	public DbResVal (ResId id, int count) : this ((int)id, count)
	{
	}

	/// <summary>
	/// Static and not readonly, so it is not serialised and can be reassigned.
	/// </summary>
	public static int CrystalsId = 1;
}
