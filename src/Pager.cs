/*
 * Shows page indicator spots for a ScrollRect. Each frame it derives the page count from the
 * content size divided by the viewport size, grows or hides cloned spot images to match, and
 * enlarges the spot for the page under the current scroll position. The spot template is a child
 * named "spot" that is found in Awake and kept hidden. OnChangeCurrent fires whenever the
 * highlighted page changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class Pager : ExtMonoBeh {
 private GameObject _sample;
 public ScrollRect Scroller;
 private readonly List<Image> _spots = new List<Image>();
 private float _pageSize = -1f;
 private int _highlight = -1;
 public Action OnChangeCurrent;

 private void Awake()
 {
  if (_sample != null) {
   return;
  }
  _sample = GetChild<Image>("spot").gameObject;
  _sample.SetActive(false);
 }

 private void Setup(int count)
 {
  _sample.SetActive(true);
  for (int max = Math.Max(_spots.Count, count), i = 0; i < max; i++) {
   if (i >= _spots.Count) {
    var c = Helper.Clone<Image>(_sample, null);
    _spots.Add(c);
   }
   _spots[i].gameObject.SetActive(i < count);
  }
  _sample.SetActive(false);
 }

 public void Highlight(int idx)
 {
  if (_highlight == idx) {
   return;
  }
  if (idx > _spots.Count - 1) {
   idx = _spots.Count - 1;
  }
  if (idx < 0) {
   idx = 0;
  }
  _highlight = idx;
  for (var i = 0; i < _spots.Count; i++) {
   _spots[i].transform.localScale = Vector3.one * (i == idx ? 1f : .6f);
  }
  if (OnChangeCurrent != null) {
   OnChangeCurrent();
  }
 }

 public int Current {
  get { return _highlight; }
 }

 private void Update()
 {
  if (Scroller != null) {
   if (Scroller.horizontal) {
    if (_pageSize < 0f) {
     var rect = Scroller.GetComponent<RectTransform>().rect;
     _pageSize = rect.width;
    }
    // Adding 0.9 before truncating rounds up unless the remainder is under a tenth of a page; for
    // example, content 2150 over a page of 1000 gives 3 spots, while 2050 gives 2.
    var count = (int) (.9f + Scroller.content.sizeDelta.x / _pageSize);
    if (count != _spots.Count) {
     Setup(count);
    }
    var perc = _pageSize / Scroller.content.sizeDelta.x;
    Highlight((int) (Scroller.normalizedPosition.x / perc));
   } else {
    if (_pageSize < 0f) {
     var rect = Scroller.GetComponent<RectTransform>().rect;
     _pageSize = rect.height;
    }
    var count = (int) (.9f + Scroller.content.sizeDelta.y / _pageSize);
    if (count != _spots.Count) {
     Setup(count);
    }
    var perc = _pageSize / Scroller.content.sizeDelta.y;
    // The vertical position is inverted because normalized y is 1 at the top.
    Highlight((int) ((1f - Scroller.normalizedPosition.y) / perc));
   }
  }
 }
}
