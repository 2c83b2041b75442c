/*
 * Cell view that takes its health from an M3Cell model, can build a TilesMap from the field's
 * place data, and forwards collect, move and teleport commands to a Match3Beh helper. A hidden
 * view attached to the cell is revealed when the cell is collected on its last stage.
 */
using DG.Tweening;
using UnityEngine;

internal class M3CellView : M3BaseView {
	// vars
	[SerializeField] private M3CellType _type;
	// inst
	private M3Cell _cell;
	private TilesMap _tiles;
	private readonly Match3Beh _beh = new Match3Beh();

	// engine
	protected override void OnAwake() {
		base.OnAwake();

		_tiles = GetComponent<TilesMap>();
	}

	// api
	public override bool Visible {
		get { return base.Visible; }
		set {
			// Every change of visibility, showing included, hides the tile map; AfterSetupJob or
			// SetupEditor show it again.
			base.Visible = value;
			if (_tiles != null) {
				_tiles.Hide();
			}
		}
	}
	public int Hidden {
		get; private set;
	}
	public void Setup(M3Cell chip, int hidden) {
		_cell = chip;
		SetHealth(_cell.Health);
		Hidden = hidden;

		if (_tiles != null) {
			_tiles.Hide();
		}

		HiddenView = null;
	}
	public void SetupEditor() {
		if (_tiles != null) {
			_tiles.Show();
			_tiles.SetupEditor(Size);
		}
	}

	public void AfterSetupJob(M3FieldView field, int cellIdx, bool pickNeighbours, Transform root) {
		if (_tiles == null) {
			return;
		}
		var place = field.Place(cellIdx);
		_tiles.Show();
		_tiles.Setup(place, Type, Size, root, Position);

		// Neighbours are rebuilt with pickNeighbours false, so the walk stops one cell out; Idx -1
		// marks a missing neighbour.
		if (pickNeighbours) {
			for (var i = 0; i < place.Neighbours.Length; i++) {
				var it = place.Neighbours[i];
				if (it.Idx != -1 && it.Cell != null) {
					it.Cell.AfterSetupJob(field, it.Idx, false, root);
				}
			}
		}
	}

	public M3CellType Type {
		get { return _type; }
	}
	public bool IsBusy {
		get { return _beh.IsBusy; }
	}
	public bool IsMoved {
		get { return _beh.IsMoved; }
	}
	public bool UnderMask { get; set; }
	public float BusyTime {
		get { return _beh.BusyTime; }
	}
	public M3HiddenView HiddenView { get; set; }

	// cmd
	public void OnCollectCmd(float delay, float waiting, int cell) {
		// At health 1 this collect clears the last stage, so the hidden view is revealed once and
		// then released.
		if (Health == 1 && HiddenView != null) {
			HiddenView.MakeVisible();
			HiddenView = null;
		}

		if (Health > 0 && Scores > 0) {
			// The helper is bound to this view before each command.
			_beh.Setup(this);
			_beh.OnCollectCmd(cell, delay, waiting);
		}
	}

	public override void OnCollectComplete(int cell) {
		
	}

	public void DoMoveCmd(Vector3[] path, float duration) {
		_beh.Setup(this);
		_beh.DoMoveCmd(path, duration);
	}

	public void DoTeleportCmd(Vector3 path, float duration) {
		_beh.Setup(this);
		_beh.DoTeleportCmd(path, duration);
	}

	public void HideStage() {
		CurStage.Visible = false;
	}
}
