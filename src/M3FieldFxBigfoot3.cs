/*
 * Groups effect objects into waves of three that are shown or hidden together; the effect runs
 * four waves and can hide a whole wave or one row of objects across two waves.
 */
using System;
using UnityEngine;

[Serializable]
struct M3BigfootFxWave
{
	public GameObject Top;
	public GameObject Middle;
	public GameObject Bottom;

	public void Show()
	{
		Top.SetActive(true);
		Middle.SetActive(true);
		Bottom.SetActive(true);
	}

	public void Hide()
	{
		Top.SetActive(false);
		Middle.SetActive(false);
		Bottom.SetActive(false);
	}
}

internal class M3FieldFxBigfoot3 : M3FieldFxBase
{
	[SerializeField]
	private M3BigfootFxWave _top;
	[SerializeField]
	private M3BigfootFxWave _left;
	[SerializeField]
	private M3BigfootFxWave _bottom;
	[SerializeField]
	private M3BigfootFxWave _right;

	public override void Run()
	{
		base.Run();

		_top.Show();
		_left.Show();
		_right.Show();
		_bottom.Show();		
	}

	public void HideTop()
	{
		_top.Hide();
	}

	public void HideRight()
	{
		_right.Hide();
	}

	public void HideLeft()
	{
		_left.Hide();
	}

	public void HideBottom()
	{
		_bottom.Hide();
	}

	/// <summary>
	/// Line hides cut across waves: the top line is the Top objects of the left and right waves,
	/// and the left line is the Top objects of the top and bottom waves.
	/// </summary>
	public void HideTopLine()
	{
		_left.Top.SetActive(false);
		_right.Top.SetActive(false);
	}

	public void HideBottomLine()
	{
		_left.Bottom.SetActive(false);
		_right.Bottom.SetActive(false);
	}

	public void HideLeftLine()
	{
		_top.Top.SetActive(false);
		_bottom.Top.SetActive(false);
	}

	public void HideRightLine()
	{
		_top.Bottom.SetActive(false);
		_bottom.Bottom.SetActive(false);
	}
}
