using System;

[Serializable]
class DbResVal
{
	public int Id;
	public int Count;
	public int Bought;

	public DbResVal (int id, int count)
	{
		Id = id;
		Count = count;
	}

	/// <summary>
	/// Static and not readonly, so it is not serialised and can be reassigned.
	/// </summary>
	public static int CrystalsId = 1;
}
