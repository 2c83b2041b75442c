/*
 * Crystal counter. Setup resets it to zero and plays the show animation. Hide makes it invisible
 * in the callback of a TweenWait built from the hide animation.
 */
using UnityEngine;

class StarfallCrystalItem : ExtMonoBeh
{
  private ScoresText _count;
  private Animatroller _anims;

  protected override void OnAwake()
  {
    base.OnAwake();

    _anims = GetComponent<Animatroller>();
    _count = GetChild<ScoresText>("txt_count");
  }

  public void Setup()
  {
    _count.Setup(0);
    Visible = true;
    _anims.OnShow();
  }

  void Update()
  {
  }

  public void Hide()
  {
    new TweenWait(_anims.OnHide(), () => { Visible = false; }).DoAlive();
  }
}
