/*
 * Run shows the top, middle and bottom parts after the base run; the top and bottom can then be
 * switched off separately, while the middle stays on.
 */
using UnityEngine;

internal class M3FieldFxBigfoot2 : M3FieldFxBase
{
	[SerializeField]
	private GameObject _top;
	[SerializeField]
	private GameObject _middle;
	[SerializeField]
	private GameObject _bottom;

	public override void Run()
	{
		base.Run();

		_top.SetActive(true);
		_middle.SetActive(true);
		_bottom.SetActive(true);
	}

	public void HideTop()
	{
		_top.SetActive(false);		
	}

	public void HideBottom()
	{
		_bottom.SetActive(false);
	}
}
