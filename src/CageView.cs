/*
 * Clickable cage holding a challenge's reward character. On wake it checks the challenge's sixth
 * result; if scored, it loads the challenge level with index 4, shows an arrow while the drop
 * table's reward character is not owned and hides the cage mesh once it is. It also loads the
 * character's model into the cage when not owned. Clicking either opens the cage window or shows a
 * message depending on that state. Instance is the most recently enabled cage and is cleared on
 * destroy.
 */
using UnityEngine;

class CageView : ClickableCollider
{
  public static CageView Instance { get; private set; }

  [SerializeField]
  private Transform[] _pivots;
  [Space(5)]
  [SerializeField]
  private Transform _persPlace;
  [Space(5)]
  [SerializeField]
  private GameObject _cageMesh;
  [Space(5)]
  [SerializeField]
  private GameObject _fx;

  GameObject _arrow;
  M3Level _level;

  void OnEnable()
  {
    Instance = this;
  }

  void OnDestroy()
  {
    Instance = null;
  }

  protected override void OnAwake()
  {
    base.OnAwake();
    _arrow = GetChild<MeshRenderer>("arrow").gameObject;
    if (DataStorage.IsLoaded)
    {
      var results = DataStorage.Player.GetChallegeResult(ChallengeContext.ChallengeIdx).Results;
      // With fewer than six results an empty MissionResult stands in, treated as unscored.
      MissionResult last = results.Count > 5 ? results[5] : new MissionResult();
      if (last.BestScores > 0)
      {
        _level = M3Level.LoadChallenge(ChallengeContext.ChallengeIdx, 4);
        var dropData = DataStorage.DropTables[_level.RewardChest];
        // Arrow only when the drop table has a character and the player lacks it.
        _arrow.SetActive(dropData.Pers > 0 && !DataStorage.Player.HavePers(dropData.Pers));
        if (DataStorage.Player.HavePers(dropData.Pers))
        {
          _cageMesh.SetActive(false);
        }
      }
      else
      {
        _level = null;
        _arrow.SetActive(false);
      }

      //Preload pers
      var level = M3Level.LoadChallenge(ChallengeContext.ChallengeIdx, 4);
      var pers = DataStorage.Personages[DataStorage.DropTables[level.RewardChest].Pers];
      if (!DataStorage.Player.HavePers(pers.Id))
      {
        DataLoader.Instance.StartCoroutine(DataLoader.Instance.GetPers(pers.Name, SetPers, false));
      }
    }
    _fx.SetActive(false);
  }

  protected override void OnClick()
  {
    base.OnClick();
    if (_arrow.activeSelf)
    {
      _arrow.SetActive(false);
      ScreenManager.CurManager.GetScreen<MapWnd>().ShowOpenCage();
    }
    else
    {
      // _level is null only when the sixth result had no score.
      if (_level == null)
        ScreenManager.CurManager.CurScreen.SwitchScreen("message message_cage " + 4);
      else
        ScreenManager.CurManager.CurScreen.SwitchScreen("message message_cage_open " + 4);
    }
  }

  protected override void Update()
  {
    base.Update();
    // Hides the arrow once the character is acquired while the map is shown.
    if (_arrow.activeSelf)
    {
      var dropData = DataStorage.DropTables[_level.RewardChest];
      if (dropData.Pers > 0 && DataStorage.Player.HavePers(dropData.Pers))
      {
        _arrow.SetActive(false);
      }
    }
  }

  public Transform GetPivot(int idx)
  {
    // Indices past the end fall back to the first pivot.
    return idx < _pivots.Length ? _pivots[idx] : _pivots[0];
  }

  public void ShowOpenFx()
  {
    _fx.SetActive(true);
  }

  public void Open()
  {
    Self.parent.GetComponent<Animator>().SetBool("openCage", true);
  }

  public void SetPers(GameObject prefab)
  {
    var point = Helper.Clone<PersInBookView>(prefab, null);
    if (point != null)
    {
      point.Visible = true;
      Helper.HackBundleMaterials(point.gameObject);

      point.Self.localPosition = Vector3.zero;
      // SetParent without keeping world position places the figure at the pivot origin.
      point.Self.SetParent(_persPlace, false);
      point.Setup();
    }
  }
}
