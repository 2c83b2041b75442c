/*
 * Each time the object is enabled, applies the serialized sorting order to its own renderer and to
 * every renderer among its children.
 */
using UnityEngine;

internal class SortingLayer : ExtMonoBeh {
 [SerializeField]
 private int _order;
 [SerializeField]
 private string _layer = "Default";

 private void OnEnable()
 {
  var r = GetComponent<Renderer>();
  if (r != null) {
   r.sortingOrder = _order;
  }
  var renderers = GetComponentsInChildren<Renderer>();
  for (var i = 0; i < renderers.Length; i++) {
   renderers[i].sortingOrder = _order;
  }
 }
}
