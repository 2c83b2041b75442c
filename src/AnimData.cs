/*
 * Serializable animation step settings; Duration defaults to half a second.
 */
using UnityEngine;

[System.Serializable]
class AnimData
{
  public AnimationClip Clip;
  public float Delay;
  public Sprite Sprite;
  public bool Hide;
  public float Duration = 0.5f;
}
