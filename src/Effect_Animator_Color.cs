/*
 * Sends one particle instance from the animator's position to each target cell, moving it in a
 * straight line on x and y while its z stays put. When progress reaches 1, every remaining
 * instance stops looping. When the last instance reports its destruction, the animator signals
 * completion.
 */
using UnityEngine;

class Effect_Animator_Color : Effect_Animator
{
    public ParticleSystemDestroy prefab;

    /// <summary>
    /// Index i matches list_Cells[i]; a slot becomes null once its instance is destroyed.
    /// </summary>
    ParticleSystemDestroy[] particleArr;

    private void OnParticleSystemDestroy(ParticleSystemDestroy self)
    {
        // Clears the slot of the reporting instance and checks whether any other instance is still
        // alive, so completion fires only for the last one.
        bool isRemain = false;
        for (int i = 0; i < particleArr.Length; i++)
        {
            if (particleArr[i] == self)
                particleArr[i] = null;
            else if (particleArr[i] != null)
                isRemain = true; 
        }

        if (isRemain) return;

        if (OnAnimator_Complete != null)
            OnAnimator_Complete();
    }

    protected override void SteepComplete_Virtual()
    {
        // Entries already destroyed are null here, and this loop skips them.
        for (int i = particleArr.Length - 1; i >= 0; i--)
        {
            if (particleArr[i] == null) continue;
            var main = particleArr[i].pSystem.main;
            main.loop = false;
        }
    }

    protected override void SteepUpdate_Virtual(float progress)
    {
        for (int i = 0; i < list_Cells.Count; i++)
        {
            ParticleSystemDestroy psd = particleArr[i];
            if (psd == null) continue;
            
            Vector3 nPos = psd.transform.position;

            // Lerp runs from the animator's current position, so at progress 0.5 the particle sits
            // halfway to its cell.
            nPos.x = Mathf.Lerp(_transform.position.x,
                                list_Cells[i]._transform.position.x,
                                progress);
            nPos.y = Mathf.Lerp(_transform.position.y,
                                list_Cells[i]._transform.position.y,
                                progress);

            psd.transform.position = nPos;
        }
    }

    private ParticleSystemDestroy AddPSD()
    {
        ParticleSystemDestroy psd = Instantiate(prefab);

        psd.transform.parent = _transform;
        psd.transform.position = _transform.position;
        psd.OnParticleSystemDestroy = OnParticleSystemDestroy;
        psd.gameObject.SetActive(true);

        return psd;
    }

    protected override void Init_Virtual()
    {
        particleArr = new ParticleSystemDestroy[list_Cells.Count];
        for (int i = 0; i < list_Cells.Count; i++)
        {
            particleArr[i] = AddPSD();
        }
    }
}
