/*
 * Chip view that also carries an inspector-set width and height, exposed read-only.
 */
using UnityEngine;

class M3BigChipView : M3ChipView
{
	[Space(10f)]
	[SerializeField] int _width;
	[SerializeField] int _height;

	public M3BigChipView()
	{
	}

	public int Width
	{
		get { return _width; }
	}

	public int Height
	{
		get { return _height; }
	}
}
