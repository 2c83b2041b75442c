/*
 * Keeps a horizontal ScrollRect and a separate Scrollbar in sync, and shows the bar only while the
 * content is wider than the viewport. The value-change events only set a flag for the side that
 * moved. Update then copies that side's value to the other, and each flag blocks the other's
 * handler, so the copy back does not trigger a second sync. For about the first tenth of a second,
 * it also pins the scroller to its start or end unless the startup position is Current.
 */
using UnityEngine;
using UnityEngine.UI;

internal class SoftScrollerBar : ExtMonoBeh {
 [SerializeField]
 private Scrollbar _bar;
 [SerializeField]
 private StartupPos _startupPos = StartupPos.Begin;
 private ScrollRect _scroller;
 private bool _isBar;
 private bool _isScroll;
 private float _timer;

 protected override void OnAwake()
 {
  base.OnAwake();
  _scroller = GetComponent<ScrollRect>();
  if (_scroller != null) {
   _scroller.onValueChanged.AddListener(OnScrollerScroll);
   _timer = .1f;
  }
  if (_bar != null) {
   _bar.onValueChanged.AddListener(OnBarScroll);
  }
 }

 private void OnBarScroll(float val)
 {
  if (_isScroll) {
   return;
  }
  _isBar = true;
 }

 private void OnScrollerScroll(Vector2 arg0)
 {
  if (_isBar) {
   return;
  }
  _isScroll = true;
 }

 private void Update()
 {
  if (_timer > -.5f && _scroller != null) {
   _timer -= Time.deltaTime;
   if (_timer < 0f || _startupPos == StartupPos.Current) {
    // A timer of -1 marks the startup phase as finished, so this block is skipped from then on.
    _timer = -1f;
   }

   if (_startupPos != StartupPos.Current && _scroller.horizontal) {
    _scroller.horizontalNormalizedPosition = _startupPos == StartupPos.Begin ? 0f : 1f;
   }
  }
  if (_scroller != null && _bar != null) {
   if (_bar.gameObject.activeSelf) {
    if (_scroller.horizontal) {
     if (_scroller.viewport.sizeDelta.x >= _scroller.content.sizeDelta.x) {
      _bar.gameObject.SetActive(false);
     }
    }
   }
   else {
    if (_scroller.horizontal) {
     if (_scroller.viewport.sizeDelta.x < _scroller.content.sizeDelta.x) {
      _bar.gameObject.SetActive(true);
     }
    }
   }
   if (_isScroll) {
    _bar.value = _scroller.horizontalNormalizedPosition;
    _isScroll = false;
   }
   if (_isBar) {
    _scroller.horizontalNormalizedPosition = _bar.value;
    _isBar = false;
   }
  }
 }
}
