/// <summary>
/// Forwards a click on this collider to the current book view, passing this arrow.
/// </summary>
class BookArrow : ClickableCollider
{
    protected override void OnClick()
    {
        base.OnClick();
        MenuContext.Book.OnClickArrow(this);
    }
}
