/*
 * Chip view that fills toward a capacity. The current level is shown as a frame of the "aqua"
 * sprite, and reaching capacity makes the chip collect itself.
 */
using UnityEngine;
using UnityEngine.UI;

class M3BottleChipView : M3ChipView
{
	[Space(5f)]
	[SerializeField] M3ChipType _color;
	[SerializeField] int _capacity;

	AnimSprite _pb;
	Animation _pbAnims;
	int _curParam;

	public M3BottleChipView()
	{
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		_pb = this.GetChild<AnimSprite>("aqua");
		_pbAnims = _pb.GetComponent<Animation>();
		// -1 marks the level as not yet set, so OnStart can tell whether Setup already copied it
		// from the model chip.
		_curParam = -1;	
	}

	protected override void OnStart()
	{
		base.OnStart();

		// The bottle starts at _capacity - 1, the last frame, only when Setup has not supplied a
		// level.
		if(_curParam < 0)
		{
			_curParam = _capacity - 1;
			UpdateLabel();
		}
	}

	public override int Param1
	{
		get { return (int)_color; }
	}

	public override int CurParam1
	{
		get { return _curParam; }
	}

	public override int Capacity
	{
		get { return _capacity; }
	}

	public override void IncCurParam(int cell)
	{
		base.IncCurParam(cell);

		float anim = CurStage.Play(M3AnimType.RegenerateUp);
		// The level rises at 75% of the RegenerateUp animation. Reaching _capacity collects the
		// chip: with capacity 3, level 2 becomes 3 and triggers OnCollectCmd.
		new TweenWait(anim * .75f, () =>
		{
			_curParam++;
			if(_curParam >= _capacity)
			{
				OnCollectCmd(0f, 0f, cell);
			}

			UpdateLabel();
		}).DoAlive();
	}

	void UpdateLabel()
	{
		// The stored level itself is clamped, not just the shown frame, so after display _curParam
		// is never above _capacity - 1.
		if(_curParam >= _capacity)
		{
			_curParam = _capacity - 1;
		}

		_pb.ShowCadr(_curParam);

		if(_pbAnims != null)
		{
			_pbAnims.Play();
		}
	}

	public override void Setup(M3PlaceView place, M3Chip chip)
	{
		base.Setup(place, chip);

		_curParam = chip.CurParam1;
		UpdateLabel();
	}
}
