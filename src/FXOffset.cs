/*
 * Each frame, places this object on the line from the camera towards a root transform, at a
 * fraction of the canvas plane distance, and copies the root's rotation.
 */
using UnityEngine;

public class FXOffset : MonoBehaviour {
 public Transform root;
 private Vector3 _dir;
 [Range(0, 1)]
 public float distFactor = 0.5f;
 private float _dist = 2f;

 private Transform _camera, _self;

 // Use this for initialization
 private void Start()
 {
  try {
   _dist = ScreenManager.CurManager.GetComponent<Canvas>().planeDistance;
  }
  catch {
   // If the canvas distance can't be read, the component disables itself, so Update never runs.
   enabled = false;
  }
  _self = transform;
  _camera = Camera.main.transform;
 }
 
 // Update is called once per frame
 private void Update()
 {
  _dir = _camera.position - root.position;
  _self.position = _camera.position - _dir.normalized*_dist*distFactor;
  _self.rotation = root.rotation;
 }
}
