/*
 * Setup stops the particles, sets the main-module duration (not allowed while playing) and plays
 * them again.
 */
using UnityEngine;

internal class M3FieldFxFireball : M3FieldFxBase
{
    [SerializeField]
    private ParticleSystem _fireball;

    public void Setup(float duration)
    {
        _fireball.Stop();
        var m = _fireball.main;
        m.duration = duration;
        _fireball.Play();
    }
}
