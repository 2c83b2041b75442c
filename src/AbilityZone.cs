/*
 * Draws a frame sized in grid cells at a target position and an arrow stretched from Origin toward
 * it. Validity picks node 0 (valid) or node 1 (invalid) in both. Setup sizes and animates the
 * frame, SetPos moves it, and DoCancel plays a sound for the current character.
 */
using UnityEngine;

class AbilityZone : ExtMonoBeh
{
  [SerializeField]
  private AudioClip[] _cancelClips;

  public Vector3 Origin { get; set; }
  private const int CellSize = 120;
  private Animation _anim;
  private NodeStorage _frame;
  private NodeStorage _arrow;

  protected override void OnAwake()
  {
    base.OnAwake();
    _anim = GetChild<Animation>("frame");
    _frame = GetChild<NodeStorage>("frame");
    _arrow = GetChild<NodeStorage>("arrow");
  }

  public void Setup(int width, int height)
  {
    // Each cell is 120 units, so a 3 by 2 zone is 360 by 240.
    _frame.SelfRect.sizeDelta = new Vector2(CellSize * width, CellSize * height);
    _anim.Play("abilityZone_spawn");
    _anim.PlayQueued("abilityZone_idle");
  }

  public void DoCancel()
  {
    // The clip index is the character Id minus one; ids past the array's end play nothing.
    if (GameData.Pers.Id - 1 < _cancelClips.Length)
      AudioManager.Instance.PlaySound(_cancelClips[GameData.Pers.Id - 1], false, 0, 1);
  }

  public void SetPos(Vector3 pos, bool valid)
  {
    _frame.Self.position = pos;
    _frame.HideAll();
    _frame.ShowNode(valid ? 0 : 1);

    _arrow.HideAll();
    _arrow.ShowNode(valid ? 0 : 1);
    _arrow.Self.position = Origin;
    var delta = pos - Origin;
    // Below this tiny squared distance there is no usable direction, so the arrow is hidden.
    if (delta.sqrMagnitude > 0.001f)
    {
      var arrowLong = Screen.width > Screen.height ? 1050 : 1880;
      _arrow.Visible = true;
      // Acos only yields 0 to 180 degrees, so the sign comes from delta.y. For example, pointing
      // down-right gives 45, which is set as -45.
      var angle = Mathf.Acos(Vector3.Dot(Vector3.right, delta.normalized)) * Mathf.Rad2Deg;
      _arrow.Self.eulerAngles = new Vector3(0, 0, delta.y > 0 ? angle : -angle);
      _arrow.SelfRect.sizeDelta = new Vector2(delta.magnitude * arrowLong, 112);
    }
    else
      _arrow.Visible = false;
  }
}
