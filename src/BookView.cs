/*
 * Drives the map book: a pool of thirty mission markers and a pool of boss figures loaded on
 * demand are placed on the current page, and arrows turn pages. _chapter is loaded for a page and
 * supplies each slot's boss name and challenge entry. The book's animation events show or hide
 * missions. ShowMissions places markers, starts boss loading, sets up the jail and then drives the
 * menu camera to the current mission once the book is static. Mission ids are one-based: page
 * times thirty plus slot plus one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


class BookView : ExtMonoBeh
{
  /// <summary>
  /// Missions per page, the stride between pages' mission ids and the size of the marker pool.
  /// </summary>
  private const int MissionsCount = 30;

  [SerializeField]
  private MissionPointItem _pointGui;
  [SerializeField]
  private float _openTime;

  private Book _book;
  [SerializeField]
  private BookArrow _btnPrev;
  [SerializeField]
  private BookArrow _btnNext;
  M3Chapter _chapter;

  readonly List<MissionPointItem> _pool = new List<MissionPointItem>();
  readonly List<PersInBookView> _persPool = new List<PersInBookView>();
  int _playerProgress;
  JailView _jail;

  /// <summary>
  /// Negative means settled. Update sets 0.5 while the book moves and then counts down, so IsStatic
  /// stays false for about half a second after a page turn.
  /// </summary>
  float _waitStatic = -1f;
  bool _bossLoading;

  protected override void OnAwake()
  {
    base.OnAwake();
    _book = GetComponent<Book>();
    var animEvents = GetComponentInChildren<BookAnimationEvents>();
    animEvents.OnFinishOpen += OnFinishOpen;
    animEvents = GetComponentInChildren<BookAnimationEvents>();
    animEvents.OnShowMission += OnShowMission;
    animEvents = GetComponentInChildren<BookAnimationEvents>();
    animEvents.OnFinishPageChange += OnFinishPageChange;
    _btnPrev.Visible = false;
    _btnNext.Visible = false;
    if (DataStorage.IsLoaded)
    {
      // Keeps the saved page in range, e.g. with 5 pages a saved 7 becomes 4.
      DataStorage.Player.LastBookPage = Mathf.Clamp(DataStorage.Player.LastBookPage, 0, DataLoader.Instance.PagesCount - 1);
      _chapter = M3Chapter.Load(DataStorage.Player.LastBookPage);
      for (int i = 0; i < MissionsCount; i++)
      {
        var point = Instantiate(_pointGui);
        point.name = "level_point" + i;
        _pool.Add(point);
        var pers = GetBoss(i);
        if (pers != null)
        {
          pers.Self.SetParent(_pool[i].Self, false);
          pers.Setup();
          pers.Visible = false;
        }
      }
      UpdatePlayerProgress();

    }
    // Markers stay detached and hidden until the book reports its page points through
    // ShowMissions.
    HideMissions();
  }

  /// <summary>
  /// For each slot with a boss name, reuses a free pooled figure of that name or waits for the
  /// loader to create one through OnLoadPrefab and looks again; _bossLoading keeps ShowMissions
  /// from starting a second pass meanwhile.
  /// </summary>
  IEnumerator LoadBosses()
  {
    _bossLoading = true;
    for (int i = 0; i < MissionsCount; i++)
    {
      string boss = _chapter.Bosses[i];
      if (string.IsNullOrEmpty(boss)) continue;
      var pers = GetBoss(i);
      if (pers == null)
      {
        yield return DataLoader.Instance.GetBoss(boss, OnLoadPrefab, false);
        pers = GetBoss(i);
      }
      if (pers != null)
      {
        pers.Self.SetParent(_pool[i].Self, false);
        pers.Setup();
      }
    }
    _bossLoading = false;
  }

  void OnLoadPrefab(GameObject prefab)
  {
    var point = Helper.Clone<PersInBookView>(prefab, null);
    _persPool.Add(point);
    //Materials fix
    Helper.HackBundleMaterials(point.gameObject);
    // Looks up the shader again by name so the material uses the shader of that name available at
    // runtime.
    point.BookMaterial.shader = Shader.Find(point.BookMaterial.shader.name);

    point.name = prefab.name;
    // Set while unparented; LoadBosses parents with worldPositionStays false, so these become the
    // offset and scale under the mission marker.
    point.Self.localPosition = new Vector3(0f, 0.1f, -1.4f);
    point.Self.localScale = new Vector3(4f, 4f, 4f);
    // Hidden figures count as free for GetBoss.
    point.Visible = false;
  }

  public void UpdatePlayerProgress()
  {
    _playerProgress = 0;
    for (int i = 0; i < DataLoader.Instance.PagesCount; i++)
    {
      // Id 30 + 30 * i is the last mission of page i (slot 29), so this counts pages whose last
      // mission has a score; Update shows the next arrow only when this count exceeds the current
      // page.
      if (DataStorage.Player.GetResult(MissionsCount + MissionsCount * i).BestScores > 0) _playerProgress++;
    }
  }

  void OnFinishOpen()
  {
    _book.ShowMissions(true);
    StartCoroutine(ScreenManager.CurManager.GetScreen<MapWnd>().HideReturnNode());
  }

  void OnShowMission()
  {
    _book.ShowMissions(true);
  }

  void OnFinishPageChange()
  {
    _book.ShowMissions(false);
  }

  void Start()
  {
    if (DataStorage.IsLoaded)
    {
      _book.PreloadPage(DataStorage.Player.LastBookPage);
    }
  }

  public void Open(int page, bool fast)
  {
    StartCoroutine(_book.DoOpen(page, fast));
  }

  public bool IsOpen { get { return _book.IsOpen; } }
  public bool IsStatic { get { return _book.IsStatic && _waitStatic < 0f; } }

  public int GetChallengeIdx()
  {
    for (int i = 0; i < _chapter.Challenges.Count; i++)
    {
      // Uses page times thirty plus slot without the +1 of mission ids; returns the first such
      // challenge entry with a score, or -1.
      if (_chapter.Challenges[i] >= 0 && DataStorage.Player.GetResult(_book.CurrentPageIdx * MissionsCount + i).BestScores > 0) return _chapter.Challenges[i];
    }
    return -1;
  }

  public int GetChallengeMissionIdx()
  {
    for (int i = 0; i < _chapter.Challenges.Count; i++)
    {
      // One-based id of the first challenge slot, e.g. page 2, slot 9 gives 70.
      if (_chapter.Challenges[i] >= 0) return i + 1 + _book.CurrentPageIdx * MissionsCount;
    }
    return -1;
  }

  public void OnClickArrow(BookArrow arrow)
  {
    // Clicks are ignored while the book turns or settles.
    if (!IsStatic) return;
    if (arrow == _btnPrev)
    {
      StartCoroutine(_book.DoNextPage(false));
      DataStorage.Player.LastBookPage--;
      _chapter = M3Chapter.Load(DataStorage.Player.LastBookPage);
    }
    else if (arrow == _btnNext)
    {
      OpenNextPage();
      DataStorage.Player.LastBookPage++;
      _chapter = M3Chapter.Load(DataStorage.Player.LastBookPage);
    }
  }

  void Update()
  {
    // Arrows update only while a base screen is shown.
    if (!ScreenManager.CurManager.CurScreen.IsBase) return;
    if (!_book.IsStatic)
    {
      _waitStatic = 0.5f;
    }
    else if (_waitStatic > -0.5f) _waitStatic -= Time.deltaTime;
    int page = DataStorage.Player.LastBookPage;
    _btnPrev.Visible = IsOpen && page > 0;
    // E.g. on page 1 the next arrow needs _playerProgress of at least 2.
    _btnNext.Visible = IsOpen && page < DataLoader.Instance.PagesCount - 1 && _playerProgress > page;
  }

  public void OpenNextPage()
  {
    StartCoroutine(_book.DoNextPage(true));
  }

  #region GUI

  /// <summary>
  /// Marks the returned figure visible so the same pooled figure is not handed to two slots; null
  /// when the slot has no boss or no free figure matches.
  /// </summary>
  PersInBookView GetBoss(int levelIdx)
  {
    string boss = _chapter.Bosses[levelIdx];
    if (string.IsNullOrEmpty(boss)) return null;
    for (int i = 0; i < _persPool.Count; i++)
    {
      if (!_persPool[i].Visible && _persPool[i].name == boss)
      {
        _persPool[i].Visible = true;
        return _persPool[i];
      }
    }
    return null;
  }

  public void ShowMissions(Transform[] points, JailView[] jails)
  {
    Transform cur = null;
    _chapter = M3Chapter.Load(_book.CurrentPageIdx);
    for (int i = 0; i < points.Length; i++)
    {
      // Points beyond the thirty pooled markers are not handled; e.g. page 1, slot 0 gets id 31.
      _pool[i].Setup(points[i], i + 1 + _book.CurrentPageIdx * MissionsCount, _chapter.Challenges[i] >= 0);
      _pool[i].Visible = true;
      // If several markers report current, the last one is used.
      if (_pool[i].IsCurrent) cur = points[i];
    }
    if (!_bossLoading)
    {
      // All figures are freed first so LoadBosses can reassign them to this page's slots.
      for (int i = 0; i < _persPool.Count; i++)
      {
        _persPool[i].Visible = false;
      }
      StartCoroutine(LoadBosses());
    }

    _jail = null;
    if (jails.Length > 0)
    {
      _jail = jails[0];
      int challengeIdx = GetChallengeIdx();
      int chalMissionIdx = 0;
      for (int i = 0; i < _chapter.Challenges.Count; i++)
      {
        if (_chapter.Challenges[i] >= 0)
        {
          // chalMissionIdx stays 0 when no slot has a challenge.
          chalMissionIdx = _chapter.Challenges[i];
          break;
        }
      }
      _jail.Setup(challengeIdx >= 0, chalMissionIdx, GetChallengeMissionIdx());
    }

    StartCoroutine(ShowCurrentMission(cur));
  }

  IEnumerator ShowCurrentMission(Transform target)
  {
    // Polls every 0.1 seconds; a null target skips the wait and is passed on as is.
    while (!IsStatic && target != null)
    {
      yield return new WaitForSeconds(0.1f);
    }
    MenuCamera.Controller.DriveToPoint(target);
  }

  public JailView GetJail()
  {
    return _jail;
  }

  public void UpdateMissionFriends()
  {
    for (int i = 0; i < _pool.Count; i++)
    {
      if (_pool[i].Visible)
      {
        _pool[i].UpdateFriends();
      }
    }
  }

  public void HideMissions()
  {
    for (int i = 0; i < _pool.Count; i++)
    {
      // Detaching keeps markers alive when the page holding them is replaced.
      _pool[i].transform.SetParent(null);
      _pool[i].Visible = false;
    }
  }

  public Page GetPage()
  {
    return _book.CurrentPage;
  }

  #endregion GUI
}
