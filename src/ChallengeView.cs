/*
 * Loads the current challenge's page prefab, then places mission markers on its points, growing a
 * marker pool as needed, and moves the challenge camera toward the current mission. LoadPage
 * starts the load; OnLoadPrefab receives the prefab and does the placing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class ChallengeView : ExtMonoBeh
{
  const int MissionsCount = 5;

  [SerializeField]
  private MissionPointItem _pointGui;

  Page _page;
  readonly List<MissionPointItem> _pool = new List<MissionPointItem>();


  private void OnLoadPrefab(GameObject prefab)
  {
    _page = Helper.Clone<Page>(prefab, null);
    Helper.HackBundleMaterials(_page.gameObject);
    _page.transform.position = Vector3.zero;
    ShowMissions(_page.points.ToArray());
    _page.StartEmit();
  }

  public IEnumerator LoadPage()
  {
    yield return DataLoader.Instance.GetChallenge(ChallengeContext.ChallengeIdx, OnLoadPrefab, false);
  }

  public void HideMissions()
  {
    for (int i = 0; i < _pool.Count; i++)
    {
      _pool[i].transform.SetParent(null);
      _pool[i].Visible = false;
    }
  }

  #region Gui

  public void ShowMissions(Transform[] points)
  {
    HideMissions();
    while (_pool.Count < points.Length)
    {
      var point = Instantiate(_pointGui);
      point.name = "level_point" + _pool.Count;
      _pool.Add(point);
    }
    // Defaults to the last mission when no marker reports current.
    int curLevel = MissionsCount - 1;
    for (int i = 0; i < points.Length; i++)
    {
      _pool[i].SetupChallenge(points[i], i + 1);
      _pool[i].Visible = true;
      if (_pool[i].IsCurrent) curLevel = i;
    }
    // curLevel * 12 / 4 is curLevel * 3 in integers, so curLevel 2 gives 6 - 6 = 0 and the default
    // 4 gives -6.
    Camera.main.GetComponent<ChallengeCamera>().MoveTo(MissionsCount + 1 - curLevel * 12 / 4);
  }

  #endregion Gui
}
