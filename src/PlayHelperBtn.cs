/*
 * Button whose "hero_circle" icon shows the sprite of the character passed to Setup.
 */
using UnityEngine.UI;

class PlayHelperBtn : ExtMonoBeh
{
  private Image _icon;

  protected override void OnAwake()
  {
    base.OnAwake();

    _icon = GetChild<Image>("hero_circle");
  }

  public void Setup(DbPers pers)
  {
    _icon.sprite = ResStorage.GetSprite(pers.Icon);
  }
}
