/*
 * Tutorial step that takes no JSON settings and overrides nothing.
 */
using utils;

class TutorTips : TutorAction
{
    public TutorTips()
    {
    }
}
