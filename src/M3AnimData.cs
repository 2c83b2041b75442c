/*
 * Serializable pairing of an animation type with its clip.
 */
using UnityEngine;

[System.Serializable]
internal class M3AnimData
{
    public M3AnimType Type;
    public AnimationClip Clip;
}
