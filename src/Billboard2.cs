/*
 * Each frame aligns this object's forward with the main camera's backward direction, keeping the
 * camera's up.
 */
using UnityEngine;

public class Billboard2 : MonoBehaviour
{
  void Update()
  {
    if (Camera.main != null)
    {
      transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.back, Camera.main.transform.rotation * Vector3.up);
    }
  }
}
