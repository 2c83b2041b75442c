/*
 * Object pool keyed by integer ids. Each registered prefab gets a list of clones, and Get reuses
 * the first hidden clone or clones a new one, so Visible doubles as the in-use flag and setting it
 * false releases an object. For ids registered with the material flag, Helper.HackBundleMaterials
 * runs on each clone that Get creates. PreCache fills pools ahead of time, with either five clones
 * per id or at least a given count for one id, and leaves them hidden.
 */
using System.Collections.Generic;
using UnityEngine;

internal class UniStorage {
 private readonly Dictionary<int, ExtMonoBeh> _prefabs = new Dictionary<int, ExtMonoBeh>();
 private readonly List<int> _hackMaterials = new List<int>();
 private readonly Dictionary<int, List<ExtMonoBeh>> _pools = new Dictionary<int, List<ExtMonoBeh>>();

 public void AddPrefab(int name, ExtMonoBeh prefab, bool hackMat = false)
 {
  // Registering an id a second time is ignored, so the first prefab stays.
  if (_pools.ContainsKey(name)) {
   return;
  }
  _prefabs.Add(name, prefab);
  _pools.Add(name, new List<ExtMonoBeh>());
  if (hackMat) {
   _hackMaterials.Add(name);
  }
 }

 public ExtMonoBeh Get(int name, Transform root)
 {
  if (!_pools.ContainsKey(name)) {
   return null;
  }
  var list = _pools[name];
  for (var i = 0; i < list.Count; i++) {
   if (!list[i].Visible) {
    list[i].Visible = true;
    if (root != null) {
     list[i].transform.SetParent(root, false);
    }
    return list[i];
   }
  }
  var res = _prefabs[name].Clone<ExtMonoBeh>(root);
  if (_hackMaterials.Contains(name)) {
   Helper.HackBundleMaterials(res.gameObject);
  }
  _pools[name].Add(res);
  res.Visible = true;
  return res;
 }

 public void PreCache(Transform root)
 {
  foreach (var k in _pools) {
   for (var i = 0; i < 5; i++) {
    var add = _prefabs[k.Key].Clone<ExtMonoBeh>(root);
    k.Value.Add(add);
    add.Visible = false;
   }
  }
 }

 public void PreCache(Transform root, int name, int count)
 {
  if (!_pools.ContainsKey(name)) {
   return;
  }
  for (var i = 0; i < count; i++) {
   // Get reuses hidden clones before creating new ones, so the pool ends with at least count
   // objects rather than count more.
   Get(name, root);
  }
  var list = _pools[name];
  for (var i = 0; i < list.Count; i++) {
   list[i].Visible = false;
  }
 }
}
