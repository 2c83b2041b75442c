/// <summary>
/// The value between start and end at progress 0..1 on an iTween curve: easeOutQuad, else linear.
/// </summary>
public class iTweenFunction
{
    public static float GetValue(iTween.EaseType easeType, float start, float end, float value)
    {
        switch (easeType)
        {
            case iTween.EaseType.easeOutQuad:
                end -= start;
                return -end * value * (value - 2f) + start;
            default:
                return start + (end - start) * value;
        }
    }
}
