/*
 * On Start, sets the playback speed of each listed clip on this object's legacy Animation
 * component, matched by clip name.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationSpeed : MonoBehaviour
{
  [System.Serializable]
  public class Pair
  {
    public AnimationClip clip;
    public float speed = 1f;
  }

  public List<Pair> list;

  void Start()
  {
    var anim = GetComponent<Animation>();
    for (int i = 0; i < list.Count; i++)
    {
      anim[list[i].clip.name].speed = list[i].speed;
    }
  }
}
