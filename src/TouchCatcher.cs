/*
 * Button that records the most recently enabled instance as Current and exposes its pressed state.
 */
using UnityEngine.UI;

internal class TouchCatcher : Button {
 public static TouchCatcher Current { get; private set; }

 private void OnEnable()
 {
  base.OnEnable();
  Current = this;
 }

 public bool IsDown()
 {
  return IsPressed();
 }
}
