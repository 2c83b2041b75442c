/*
 * Colored chip view that adds a serialized count of turns to skip.
 */
using UnityEngine;

internal class M3FrogChipView : M3ColoredChipView
{
    [Space(5)]
    [SerializeField]
    private int _skipTurns;

    public int SkipTurns { get { return _skipTurns; } }
}
