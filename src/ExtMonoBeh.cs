/*
 * Base component that caches its own Transform and RectTransform in Awake, then passes Awake and
 * Start on to overridable OnAwake and OnStart hooks. Visibility is a flag mirrored onto the
 * GameObject's active state. Cloning briefly forces the object visible so the copy starts active,
 * then restores the original's previous state.
 */
using System.Linq;
using UnityEngine;

public class ExtMonoBeh : MonoBehaviour {
 public Transform Self { get; private set; }
 public RectTransform SelfRect { get; private set; }
 private bool _used = true;

 private void Awake()
 {
  Self = transform;
  SelfRect = GetComponent<RectTransform>();
  OnAwake();
 }

 protected virtual void OnAwake()
 {
 }

 private void Start()
 {
  OnStart();
 }

 protected virtual void OnStart()
 {
 }

 public virtual bool Visible {
  get { return _used; }
  set {
   _used = value; gameObject.SetActive(_used);
  }
 }

 public GameObject Clone(Transform parent = null)
 {
  var vis = Visible;
  if (!Visible) {
   Visible = true;
  }
  var res = Helper.Clone(gameObject, parent);
  Visible = vis;
  return res;
 }

 public T Clone<T>(Transform parent = null) where T : Component
 {
  if (GetComponent<T>() != null) {
   var go = Clone(parent);
   return go.GetComponent<T>();
  }
  return null;
 }

 public T GetChild<T>(string name) where T : Component
 {
  T[] cs = gameObject.GetComponentsInChildren<T>();
  return cs.FirstOrDefault(item => item.name == name);
 }
}
