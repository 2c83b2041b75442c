/*
 * Fixed timings and a strength factor for chip bounce, collect and destroy animations.
 */
using UnityEngine;

public class ConstChip_Anim
{
    public static float     animBounceTime                  = 0.26f;
    public static float     animBounceKoeff                 = 12f;
    public static float     animCollectTime                 = 0.25f;

    public static float     destroyTime                     = 0.3f;
}
