/*
 * Builds a DOTween sequence on target: rise while rotating, then squash, with a relative X move
 * over the whole sequence, yoyo-looped four times.
 */
#pragma warning disable 1591

using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using UnityEngine;

public class Sequences : MonoBehaviour
{

    public Transform target;

    void Start()
    {
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(target.DOMoveY(2, 1));
        mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        mySequence.Append(target.DOScaleY(0.2f, 1));//added to the end
        // Duration() is 2 here: the joined 1s move and rotate, then the 1s scale.
        mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());
        mySequence.SetLoops(4, LoopType.Yoyo);
    }
}
