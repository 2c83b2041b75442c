/// <summary>
/// Empty editor screen that adds nothing to GuiScreen.
/// </summary>
class M3EditorBotNode : GuiScreen
{
}
