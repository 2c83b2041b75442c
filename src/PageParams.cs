using System;

/// <summary>
/// Parameters of one book page of 30 levels.
/// </summary>
[Serializable]
internal class PageParams
{
	/// <summary>
	/// Number of stages of each level on the page, by its place on the page.
	/// </summary>
	public int[] Stages;
}
