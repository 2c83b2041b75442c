/*
 * On each enable, shows the cup object when HaveCoffeeCup is true, otherwise the ads object.
 */
using UnityEngine;

class RewardX2Btn : ExtMonoBeh
{
  [SerializeField]
  private GameObject _ads;
  [SerializeField]
  private GameObject _cup;

  void OnEnable()
  {
    var cup = InappManager.HaveCoffeeCup();
    _cup.SetActive(cup);
    _ads.SetActive(!cup);
  }
}
