/*
 * Hides the object's mesh renderer on wake, leaving it invisible.
 */
using UnityEngine;

class MissionPointView : ExtMonoBeh
{
  protected override void OnAwake()
  {
    base.OnAwake();
    GetComponent<MeshRenderer>().enabled = false;
  }
}
