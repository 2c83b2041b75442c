/*
 * Moves two cubes back and forth forever with DOTween: cubeA through the DOMove shortcut, cubeB
 * through a generic getter/setter tween, both relative and yoyo-looped.
 */
#pragma warning disable 1591
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using UnityEngine;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    void Start()
    {
        // Recycling off, safe mode on, errors only.
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        cubeA.DOMove(new Vector3(-2, 2f, 0f), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
        DOTween.To(
            () => cubeB.position, x => cubeB.position = x,
            new Vector3(-2, 2f, 0f), 1
        ).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
