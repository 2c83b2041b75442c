/// <summary>
/// Shows the "interim" node when data is already loaded, otherwise the "start" node.
/// </summary>
class LoadingWnd : GuiScreen
{
  protected override void OnShow()
  {
    base.OnShow();
    HideNodes();
    if (DataStorage.IsLoaded)
      ShowNode("interim");
    else
      ShowNode("start");
  }
}
