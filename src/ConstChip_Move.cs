using UnityEngine;

public class ConstChip_Move
{
    /// <summary>
    /// Fixed step of one sixtieth of a second.
    /// </summary>
    public static float             iterationUpdateTime = 1f / 60f;

    public static float             speedKoeff = 1f;

    public static float             fallSpeed = 6.8f;                                       // скорость падения фишки

    public static float             fallVelocity_K = 2.2f;                                // множитель ускорения на удалении
    public static float             fallVelocity_CellFrom = 1f;                             // ускорение начинает увеличиваться начиная с такой дистанции 
    public static float             fallVelocity_CellTo = 3f;                               // ускорение заканчивается таким удалением
    public static iTween.EaseType   fallVelocity_Curve = iTween.EaseType.easeOutQuad;       // функция увеличения ссокрения
    public static float             fallDelay_K = 1f;                                       // коэффициент задержки перед срывом фишки

    public static float             swipeTime = 0.1f;                                       // время воменны свапа

    /// <summary>
    /// When set, a chip starting to fall takes the fall distance of the chip ahead, matching its
    /// speed.
    /// </summary>
    public static bool              isTrainAlg = false;                                     // включить тренирующий алгоритм
}
