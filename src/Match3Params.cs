/*
 * Inspector-editable timing and speed values for the match-3 board. UpdateConst copies them into
 * the static M3Const fields, so M3Const holds these values only after UpdateConst runs. Later
 * Inspector edits apply only on the next call, and every M3Const reader shares the last copied
 * values.
 */
using UnityEngine;

internal class Match3Params : ExtMonoBeh
{
	[SerializeField]
	private float _dropDownTime = 0.2f;

	[SerializeField]
	private float _maxDropSpeed = 1.5f;

	[SerializeField]
	private float _swapTime = 0.2f;

	[SerializeField]
	private float _destroyTime = 0.35f;

	[SerializeField]
	private float _dropAnimTime = 0.2f;

	[SerializeField]
	private float _areaBombDelay = 1f;

	[SerializeField]
	private float _bulletFlyTime = 0.5f;

	[SerializeField]
	private float _lineBombSpeed = 7f;

	[SerializeField]
	private float _chainMoveTime = 0.3f;

	[SerializeField]
	private float _collectChipDelay = 0.15f;

	[SerializeField]
	private float _flyToBombTime = 0.4f;

	[SerializeField]
	private float _jumpTime = 0.65f;

	[SerializeField]
	private float _fireballFlyTime = 0.5f;

	[SerializeField]
	private float _starfallFlyTime = 1f;

	/// <summary>
	/// Each field maps one-to-one to the M3Const member of the same name; a field added here has no
	/// effect until it is copied below.
	/// </summary>
	public void UpdateConst()
	{
		M3Const.DropDownTime = _dropDownTime;
		M3Const.MaxDropSpeed = _maxDropSpeed;
		M3Const.SwapTime = _swapTime;
		M3Const.DestroyTime = _destroyTime;
		M3Const.DropAnimTime = _dropAnimTime;
		M3Const.AreaBombDelay = _areaBombDelay;
		M3Const.BulletFlyTime = _bulletFlyTime;
		M3Const.LineBombSpeed = _lineBombSpeed;
		M3Const.ChainMoveTime = _chainMoveTime;
		M3Const.CollectChipDelay = _collectChipDelay;
		M3Const.FlyToBombTime = _flyToBombTime;
		M3Const.JumpTime = _jumpTime;
		M3Const.FireballFlyTime = _fireballFlyTime;
		M3Const.StarfallFlyTime = _starfallFlyTime;
	}
}
