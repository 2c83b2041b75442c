using System;
using UnityEngine;

/// <summary>
/// Removes its particle object once the system stops looping and its last particles have lived out
/// the duration, and reports it through OnParticleSystemDestroy.
/// </summary>
class ParticleSystemDestroy : MonoBehaviour
{
    public ParticleSystem                   pSystem;
    public Action<ParticleSystemDestroy>    OnParticleSystemDestroy;

    float                                   passTime;

    void Update()
    {
        if (pSystem.main.loop)
        {
            passTime        = 0f;
            return;
        }

        passTime            += Time.deltaTime;
        if (passTime < pSystem.main.duration)
            return;

        if (OnParticleSystemDestroy != null)
            OnParticleSystemDestroy(this);

        Destroy(gameObject);
    }
}
