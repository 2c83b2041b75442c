/// <summary>
/// Window with no behaviour beyond the base GuiScreen.
/// </summary>
class FacebookDescWnd : GuiScreen {}
