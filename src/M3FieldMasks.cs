/*
 * Keeps falling chips under a masking parent until they pass a height threshold, then returns them
 * to the field root while keeping their world position.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

internal class M3FieldMasks : ExtMonoBeh {
	// inst
	private RectTransform _root;
	private int _cellSize;
	private readonly LinkedList<M3ChipView> _chips = new LinkedList<M3ChipView>();

	// api
	public void Setup(RectTransform root, int cellSize, M3Level level) {
		_root = root;
		_cellSize = cellSize;
		_chips.Clear();
	}

	public void Spawn(M3ChipView chip, int cell) {
		_chips.AddLast(chip);
		chip.Self.SetParent(Self, true);
		chip.UnderMask = true;
	}

	public void CheckChip(M3ChipView chip) {
		var minPosX = _cellSize / 2;
		// With cellSize 80 and Height 9 the threshold is 40*9-40 = 320; integer division drops the
		// half of an odd size.
		var maxPosX = M3Field.Height * minPosX - minPosX;
		if (chip.Pos.y < maxPosX) {
			_chips.Remove(chip);
			chip.Self.SetParent(_root, true);
			chip.UnderMask = false;
		}
	}
}
