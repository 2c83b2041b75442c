/*
 * Holds four directional sub-effects, a swirl and a second-stage effect; RunSecondStep swaps the
 * swirl for the second stage, then after one second hides that stage and this whole effect.
 */
using UnityEngine;

internal class M3FieldFxBigfoot4 : M3FieldFxBase
{
	[SerializeField]
	private M3FieldFxBase _top;
	[SerializeField]
	private M3FieldFxBase _left;
	[SerializeField]
	private M3FieldFxBase _bottom;
	[SerializeField]
	private M3FieldFxBase _right;
	[Space(5)]
	[SerializeField]
	private GameObject _swirl;
	[Space(5)]
	[SerializeField]
	private M3FieldFxBigfoot3 _secondStep;

	public void RunSecondStep()
	{
		_swirl.SetActive(false);
		_secondStep.Visible = true;
		new TweenWait(1.0f, () =>
		{
			_secondStep.Visible = false;
			Hide();
		}).DoAlive();
	}

	public void HideTop()
	{
		_top.Visible = false;
	}

	public void HideRight()
	{
		_right.Visible = false;
	}

	public void HideLeft()
	{
		_left.Visible = false;
	}

	public void HideBottom()
	{
		_bottom.Visible = false;
	}
}
