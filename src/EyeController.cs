/*
 * Drives an eye shader by writing a three-part vector each frame. Its x and y are a holder
 * transform's scale plus a random saccade offset, and its z is 1 while open and 0 mid-blink. Two
 * independent countdown timers toggle blinking and pick new saccade offsets. While a blink is on,
 * LateUpdate also rotates the lid bones after animation has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class EyeController : MonoBehaviour {
 private const float OneBlinkTime = 0.2f;
 private Vector3 _eyesParams;
 private float _timer;
 private bool _doBlink;
 private Material eyeMaterial;

 public Renderer eyeRenderer;
 public Transform paramsHolder;

 public List<Transform> eyeLidBones;
 public float blinkAngle;

 [Header("Blink Ranges")]
 public float blinkDelay = 5;
 public float blinkDuration = 0.5f;

 [Header("Saccades Ranges")]
 public float saccadeDelay = 2;
 public float saccadeAmount = 0.1f;

 private float _saccadeTimer;
 private Vector2 _saccadeOffset;

 private void Awake()
 {
  eyeMaterial = eyeRenderer.material;
 }

 private void Update()
 {
  _timer -= Time.deltaTime;
  if (_timer < 0) {
   _doBlink = !_doBlink;
   // Each toggle picks a random span of 50 to 100 percent of the matching setting; for example,
   // blinkDelay 5 gives 2.5 to 5 seconds open, and blinkDuration 0.5 gives 0.25 to 0.5 seconds
   // closed.
   _timer = UnityEngine.Random.Range(0.5f, 1.0f)*(_doBlink ? blinkDuration : blinkDelay);
  }
  _eyesParams.z = _doBlink ? 0 : 1;

  _saccadeTimer -= Time.deltaTime;
  if (_saccadeTimer < 0) {
   _saccadeOffset = new Vector2(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f))*saccadeAmount;
   _saccadeTimer = UnityEngine.Random.Range(0.5f, 1.0f)*saccadeDelay;
  }

  eyeMaterial.SetVector("_EyesParams", _eyesParams);
 }

 private void LateUpdate()
 {
  if (paramsHolder != null) {
   _eyesParams.x = paramsHolder.localScale.x + _saccadeOffset.x;
   _eyesParams.y = paramsHolder.localScale.y + _saccadeOffset.y;
  }

  if (_doBlink && eyeLidBones.Count > 0) {
   for (var i = 0; i < eyeLidBones.Count; i++) {
    eyeLidBones[i].Rotate(Vector3.forward, blinkAngle);
   }
  }
 }

 private void OnDisable()
 {
  _eyesParams = new Vector3(0f, 0f, 1f);
  eyeMaterial.SetVector("_EyesParams", _eyesParams);
 }
}
