/*
 * On awake, instantiates a serialized prefab under itself, activates it, and snaps it to the
 * parent's origin: by anchored position for UI, otherwise by local position and rotation.
 */
using UnityEngine;

internal class PrefabPlace : ExtMonoBeh {
 [SerializeField]
 private GameObject _prefab;
 public GameObject View { get; private set; }

 protected override void OnAwake()
 {
  base.OnAwake();
  View = Helper.Clone(_prefab, Self);
  View.SetActive(true);
  var rect = View.GetComponent<RectTransform>();
  if (rect != null) {
   rect.anchoredPosition = Vector2.zero;
  } else {
   View.transform.localPosition = Vector3.zero;
   View.transform.localRotation = Quaternion.identity;
  }
 }
}
