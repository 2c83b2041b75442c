/*
 * Chip view subclass that adds nothing to the base M3ChipView behaviour.
 */
using UnityEngine;

class M3BigChipPiece : M3ChipView
{
	public M3BigChipPiece()
	{
	}
}
