/*
 * Whenever this object is enabled, a coroutine clears its child trail renderers. It hides them for
 * a frame, then shows them with a negative time for another frame, then writes a saved time back.
 */
using System.Collections;
using UnityEngine;

public class TrailReseter : ExtMonoBeh {
 private TrailRenderer[] _trail;

 protected override void OnAwake()
 {
  base.OnAwake();
  _trail = GetComponentsInChildren<TrailRenderer>();
 }

 private void OnEnable()
 {
  StartCoroutine(ResetTrail());
 }

 public IEnumerator ResetTrail()
 {
  if (_trail != null) {
   for (var i = 0; i < _trail.Length; i++) {
    var trail = _trail[i];
    trail.gameObject.SetActive(false);
   }
   yield return new WaitForEndOfFrame();
   float trailTime = 0;
   for (var i = 0; i < _trail.Length; i++) {
    var trail = _trail[i];
    trail.gameObject.SetActive(true);
    trailTime = trail.time;
    // A negative time for one frame drops the points the trail already holds.
    trail.time = -1;
   }
   yield return new WaitForEndOfFrame();
   for (var i = 0; i < _trail.Length; i++) {
    var trail = _trail[i];
    trail.time = trailTime;
   }
  }
 }
}
