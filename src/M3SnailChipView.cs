/*
 * Snail chip view. A drop sets SkipNextTurn. A swap plays the attack animation, moves the view
 * above its siblings, marks it busy for five swipe times, and slows swapping to a fifth of the
 * base speed until the attack animation ends. Any damage that passes the guard plays the destroy
 * sound.
 */
using UnityEngine.Events;

internal class M3SnailChipView : M3ChipView
{
    private float _swapSpeed;

    protected override void OnAwake()
    {
        base.OnAwake();
        // Cached because SwapSpeed is overridden to return this field.
        _swapSpeed = base.SwapSpeed;
    }

    public override void OnDrop()
    {
        base.OnDrop();
        SkipNextTurn = true;
    }

    public override void OnSwap()
    {
        base.OnSwap();
        float len = CurStage.Play(M3AnimType.Attack);
        _swapSpeed = 0.2f*base.SwapSpeed;
        new TweenWait(len, () =>
        {
            _swapSpeed = base.SwapSpeed;
        }).DoAlive();

        // In Unity UI the last sibling is drawn on top.
        Self.SetAsLastSibling();
        ForceBusy(ConstChip_Move.swipeTime*5f);
    }

    public override float SwapSpeed => _swapSpeed;
        
    public override void DoDamage(M3Place place, float delay, float waitingForComplete = 0)
    {
        if (ChipData.Health <= 0 || IsImmortal)
            return;

        base.DoDamage(place, delay, waitingForComplete);
        AudioManager.Instance.PlayExternalSound("m3_snail_destroy", false, delay, 2);
    }
}
