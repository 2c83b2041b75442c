/*
 * Singleton MonoBehaviour that holds the serialized view prefabs for cells, chips, bonuses and
 * hidden objects and pools their clones. Each Get method finds a prefab by matching its fields,
 * reuses a clone from that prefab's pool whose Visible is false or clones a new one, then
 * reparents it, shows it and hides its effects. Visible is the only in-use marker, so setting a
 * view's Visible to false returns it to the pool. Clear destroys every pooled clone, and the
 * static lookups require Instance to be set by Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prefab lists below are set in the inspector; each pool dictionary maps a prefab to the clones
/// made from it.
/// </summary>
internal class Match3Storage : ExtMonoBeh
{
  [SerializeField]
  private List<M3CellView> _cells = new List<M3CellView>();
  [SerializeField]
  private List<M3ChipView> _chips = new List<M3ChipView>();
  [SerializeField]
  private List<M3BonusView> _bonuses = new List<M3BonusView>();
  [SerializeField]
  private List<M3HiddenView> _hiddens = new List<M3HiddenView>();
  private readonly Dictionary<M3CellView, List<M3CellView>> _cellsPool = new Dictionary<M3CellView, List<M3CellView>>();
  private readonly Dictionary<M3ChipView, List<M3ChipView>> _chipsPool = new Dictionary<M3ChipView, List<M3ChipView>>();
  private readonly Dictionary<M3BonusView, List<M3BonusView>> _bonusesPool = new Dictionary<M3BonusView, List<M3BonusView>>();
  private readonly Dictionary<M3HiddenView, List<M3HiddenView>> _hiddensPool = new Dictionary<M3HiddenView, List<M3HiddenView>>();
  private static Match3Storage _instance;

  private void Awake()
  {
    // A second storage in the scene destroys its own object at once, so the first instance stays
    // the only one.
    if((UnityEngine.Object) Match3Storage._instance != (UnityEngine.Object) null)
    {
      UnityEngine.Object.DestroyImmediate((UnityEngine.Object) this.gameObject);
    }
    else
    {
      Match3Storage._instance = this;
    }
  }

  public static Match3Storage Instance
  {
    get
    {
      return Match3Storage._instance;
    }
  }

  /// <summary>
  /// Clones are hidden before Destroy because Unity defers destruction to the end of the frame;
  /// they vanish right away. The dictionary is emptied afterwards, so the next Get starts fresh
  /// pools.
  /// </summary>
  private static void CleanPool<T>(Dictionary<T, List<T>> dict) where T : ExtMonoBeh
  {
    using(Dictionary<T, List<T>>.Enumerator enumerator = dict.GetEnumerator())
    {
      while(enumerator.MoveNext())
      {
        KeyValuePair<T, List<T>> current = enumerator.Current;
        List<T> list = current.Value;
        for(int index = 0; index < list.Count; ++index)
        {
          if((UnityEngine.Object) list[index] != (UnityEngine.Object) null)
          {
            T obj = list[index];
            obj.Visible = false;
          }
          UnityEngine.Object.Destroy((UnityEngine.Object) list[index]);
        }
      }
    }
    dict.Clear();
  }

  /// <summary>
  /// Does nothing when no instance exists.
  /// </summary>
  public static void Clear()
  {
    if((UnityEngine.Object) Match3Storage._instance == (UnityEngine.Object) null)
      return;
    Match3Storage.CleanPool<M3CellView>(Match3Storage._instance._cellsPool);
    Match3Storage.CleanPool<M3ChipView>(Match3Storage._instance._chipsPool);
    Match3Storage.CleanPool<M3BonusView>(Match3Storage._instance._bonusesPool);
    Match3Storage.CleanPool<M3HiddenView>(Match3Storage._instance._hiddensPool);
  }

  /// <summary>
  /// The prefab is chosen by cell type only; returns null when no prefab matches, and nothing is
  /// pooled then.
  /// </summary>
  public M3CellView GetCell(Transform root, M3Cell cell)
  {
    M3CellView key = this._cells.Find((Predicate<M3CellView>) (x => x.Type == cell.Type));
    if((UnityEngine.Object) key == (UnityEngine.Object) null)
      return (M3CellView) null;
    if(!this._cellsPool.ContainsKey(key))
      this._cellsPool.Add(key, new List<M3CellView>());
    List<M3CellView> m3CellViewList = this._cellsPool[key];
    M3CellView clone = m3CellViewList.Find((Predicate<M3CellView>) (x => !x.Visible));
    if((UnityEngine.Object) clone == (UnityEngine.Object) null)
    {
      clone = key.Clone<M3CellView>(root);
      m3CellViewList.Add(clone);
    }
    clone.transform.SetParent(root, false);
    clone.Visible = true;
    clone.HideFxes();
    return clone;
  }

  /// <summary>
  /// Looks first for a prefab that matches type, bonus and Param1 exactly; bonusView stays null
  /// then. Otherwise it returns the type's prefab with no bonus, matched without Param1, plus a
  /// separate bonus prefab. Either result may be null.
  /// </summary>
  public static void GetChipParams(
    M3Chip chip,
    out M3ChipView chipView,
    out M3BonusView bonusView)
  {
    chipView = Match3Storage._instance._chips.Find((Predicate<M3ChipView>) (x => x.Type == chip.Type && x.Bonus == chip.Bonus && x.Param1 == chip.Param1));
    bonusView = (M3BonusView) null;
    if((UnityEngine.Object) chipView != (UnityEngine.Object) null)
      return;
    chipView = Match3Storage._instance._chips.Find((Predicate<M3ChipView>) (x => x.Type == chip.Type && x.Bonus == M3ChipBonus.None));
    bonusView = Match3Storage._instance._bonuses.Find((Predicate<M3BonusView>) (x => x.Bonus == chip.Bonus));
  }

  /// <summary>
  /// Same lookup as above, but the exact match ignores Param1.
  /// </summary>
  public static void GetChipParams(
    M3ChipType type,
    M3ChipBonus bonus,
    out M3ChipView chipView,
    out M3BonusView bonusView)
  {
    chipView = Match3Storage._instance._chips.Find((Predicate<M3ChipView>) (x => x.Type == type && x.Bonus == bonus));
    bonusView = (M3BonusView) null;
    if((UnityEngine.Object) chipView != (UnityEngine.Object) null)
      return;
    chipView = Match3Storage._instance._chips.Find((Predicate<M3ChipView>) (x => x.Type == type && x.Bonus == M3ChipBonus.None));
    bonusView = Match3Storage._instance._bonuses.Find((Predicate<M3BonusView>) (x => x.Bonus == bonus));
  }

  public static void GetCellParams(M3Cell cell, out M3CellView cellView)
  {
    cellView = Match3Storage._instance._cells.Find((Predicate<M3CellView>) (x => x.Type == cell.Type));
  }

  /// <summary>
  /// Counts bonus-less prefabs of the type, which GetChipParam1Value indexes in the same order.
  /// </summary>
  public int GetChipCount(M3ChipType type)
  {
    return this._chips.FindAll((Predicate<M3ChipView>) (x => x.Type == type && x.Bonus == M3ChipBonus.None)).Count;
  }

  /// <summary>
  /// idx must be below GetChipCount for the same type, or the list indexer throws.
  /// </summary>
  public int GetChipParam1Value(M3ChipType type, int idx)
  {
    return this._chips.FindAll((Predicate<M3ChipView>) (x => x.Type == type && x.Bonus == M3ChipBonus.None))[idx].Param1;
  }

  public M3ChipView GetChip(Transform root, M3Chip chip)
  {
    // Unlike the static GetChipParams fallback, the fallback here also requires Param1 to match;
    // if that fails too, null is returned.
    M3ChipView key = this._chips.Find((Predicate<M3ChipView>) (x => x.Type == chip.Type && x.Bonus == chip.Bonus && x.Param1 == chip.Param1));
    M3BonusView m3BonusView = (M3BonusView) null;
    if((UnityEngine.Object) key == (UnityEngine.Object) null)
    {
      key = this._chips.Find((Predicate<M3ChipView>) (x => x.Type == chip.Type && x.Bonus == M3ChipBonus.None && x.Param1 == chip.Param1));
      m3BonusView = this._bonuses.Find((Predicate<M3BonusView>) (x => x.Bonus == chip.Bonus));
      if((UnityEngine.Object) key == (UnityEngine.Object) null)
        return (M3ChipView) null;
    }
    if(!this._chipsPool.ContainsKey(key))
      this._chipsPool.Add(key, new List<M3ChipView>());
    List<M3ChipView> m3ChipViewList = this._chipsPool[key];
    M3ChipView clone = m3ChipViewList.Find((Predicate<M3ChipView>) (x => !x.Visible));
    if((UnityEngine.Object) clone == (UnityEngine.Object) null)
    {
      clone = key.Clone<M3ChipView>(root);
      m3ChipViewList.Add(clone);
    }
    // A reused chip may still carry an old bonus view, so it is detached before a pooled bonus
    // clone is attached.
    if((UnityEngine.Object) m3BonusView != (UnityEngine.Object) null)
    {
      clone.SetBonusView((M3BonusView) null);
      if(!this._bonusesPool.ContainsKey(m3BonusView))
        this._bonusesPool.Add(m3BonusView, new List<M3BonusView>());
      List<M3BonusView> m3BonusViewList = this._bonusesPool[m3BonusView];
      M3BonusView bonusClone = m3BonusViewList.Find((Predicate<M3BonusView>) (x => !x.Visible));
      if((UnityEngine.Object) bonusClone == (UnityEngine.Object) null)
      {
        bonusClone = m3BonusView.Clone<M3BonusView>(root);
        m3BonusViewList.Add(bonusClone);
      }
      m3BonusView = bonusClone;
    }
    // When an exact prefab was found, m3BonusView is null and this clears any bonus left on a
    // reused clone.
    clone.SetBonusView(m3BonusView);
    clone.transform.SetParent(root, false);
    clone.Visible = true;
    clone.HideFxes();
    clone.OnSpawn();
    return clone;
  }

  public M3BonusView GetBonus(Transform root, M3ChipBonus bonus)
  {
    M3BonusView key = this._bonuses.Find((Predicate<M3BonusView>) (x => x.Bonus == bonus));
    if((UnityEngine.Object) key == (UnityEngine.Object) null)
      return (M3BonusView) null;
    if(!this._bonusesPool.ContainsKey(key))
      this._bonusesPool.Add(key, new List<M3BonusView>());
    List<M3BonusView> m3BonusViewList = this._bonusesPool[key];
    M3BonusView clone = m3BonusViewList.Find((Predicate<M3BonusView>) (x => !x.Visible));
    if((UnityEngine.Object) clone == (UnityEngine.Object) null)
    {
      clone = key.Clone<M3BonusView>(root);
      m3BonusViewList.Add(clone);
    }
    clone.transform.SetParent(root, false);
    clone.Visible = true;
    clone.HideFxes();
    return clone;
  }

  public M3HiddenView GetHidden(Transform root, M3Hidden hidden)
  {
    M3HiddenView key = this._hiddens.Find((Predicate<M3HiddenView>) (x => x.Width == hidden.Width && x.Height == hidden.Height));
    if((UnityEngine.Object) key == (UnityEngine.Object) null)
      return (M3HiddenView) null;
    if(!this._hiddensPool.ContainsKey(key))
      this._hiddensPool.Add(key, new List<M3HiddenView>());
    List<M3HiddenView> m3HiddenViewList = this._hiddensPool[key];
    M3HiddenView clone = m3HiddenViewList.Find((Predicate<M3HiddenView>) (x => !x.Visible));
    if((UnityEngine.Object) clone == (UnityEngine.Object) null)
    {
      clone = key.Clone<M3HiddenView>(root);
      m3HiddenViewList.Add(clone);
    }
    clone.transform.SetParent(root, false);
    clone.Visible = true;
    clone.HideFxes();
    return clone;
  }

  /// <summary>
  /// Tops up each chip pool created so far until it holds at least 5 hidden clones; pools never
  /// requested are not touched. For example, a pool with 2 hidden clones gets 3 new ones, and
  /// counting stops once 5 are found.
  /// </summary>
  public void PreCacheChips(Transform root)
  {
    foreach(KeyValuePair<M3ChipView, List<M3ChipView>> keyValuePair in this._chipsPool)
    {
      int missing = 5;
      for(int index = 0; index < keyValuePair.Value.Count && missing > 0; ++index)
      {
        if(!keyValuePair.Value[index].Visible)
          --missing;
      }
      for(int index = 0; index < missing; ++index)
      {
        M3ChipView m3ChipView = keyValuePair.Key.Clone<M3ChipView>(root);
        keyValuePair.Value.Add(m3ChipView);
        m3ChipView.Visible = false;
      }
    }
  }
}
