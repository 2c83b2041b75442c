/*
 * Setup shows the horizontal bomb object and hides the vertical one.
 */
using UnityEngine;

class Slot1ContinueItem : ExtMonoBeh
{
  [SerializeField]
  private GameObject _horBomb;
  [SerializeField]
  private GameObject _vertBomb;

  public void Setup()
  {
    _horBomb.SetActive(true);
    _vertBomb.SetActive(false);
  }
}
