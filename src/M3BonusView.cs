/*
 * Base view for bonus pieces: it holds inspector flags for moving and dropping, plays collection
 * on the current stage and reports completion to the game field.
 */
using UnityEngine;

class M3BonusView : M3BaseView
{
	[SerializeField] M3ChipBonus _bonus;

	[Space(10f)]
	[SerializeField] bool _canMove;
	[SerializeField] bool _canDrop;

	public M3BonusView()
	{
	}

	public M3ChipBonus Bonus
	{
		get { return _bonus; }
	}

	public void OnCollectCmd(int cell)
	{
		// The stage animation runs only when there is a stage, but DownStage runs either way.
		if(CurStage != null)
		{
			CurStage.ShowDestroy(cell);
		}

		DownStage();
	}

	public bool CanMove
	{
		get { return _canMove; }
	}

	public bool CanDrop
	{
		get { return _canDrop; }
	}

	public bool CanBeDestroy
	{
		get { return true; }
	}

	public override void OnCollectComplete(int cell)
	{
		// Reports chip type None and zero for the fourth argument, so the piece is identified by
		// its Bonus value.
		GameWnd.Field.OnChipCollectComplete(cell, M3ChipType.None, Bonus, 0, Scores);
	}

	public virtual void Setup(M3ChipView chip)
	{
		
	}

	public float ShowJump(float dist, int cell)
	{
		// Falls back to M3Const.JumpTime when there is no stage, so the caller still gets a
		// duration to wait.
		float anim = M3Const.JumpTime;
		if(CurStage != null)
		{
			anim = CurStage.ShowJump(dist, cell);
		}
		return anim;
	}
}
