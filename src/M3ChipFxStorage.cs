/*
 * Registers its configured field effects with the game field at start, and maps an index to an
 * effect type, giving None past the end of the list.
 */
using UnityEngine;

internal class M3ChipFxStorage : ExtMonoBeh {
	// vars
	[SerializeField] private M3FieldFxData[] _fxes = new M3FieldFxData[0];

	// engine
	protected override void OnStart() {
		base.OnStart();

		for (var i = 0; i < _fxes.Length; i++) {
			if ((_fxes[i].Fx != null) && (GameWnd.Field != null)) {
				GameWnd.Field.AddFx(_fxes[i]);
			}
		}
	}

	// api
	public M3FieldFx GetFxType(int idx) {
		if (_fxes.Length > idx) {
			return _fxes[idx].Type;
		}
		return M3FieldFx.None;
	}
}
