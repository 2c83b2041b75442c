/*
 * A skin variant that uses the base color selection unchanged.
 */
using UnityEngine;

class ChipSkin_Simple : ChipSkin_Main
{
}
