using UnityEngine;

internal class NodeStorage : ExtMonoBeh {
 public GameObject[] Nodes;

 public void HideAll()
 {
  for (var i = 0; i < Nodes.Length; i++) {
   if (Nodes[i] != null) {
    Nodes[i].SetActive(false);
   }
  }
 }

 /// <summary>
 /// Hides every node, then shows the first one with that name. Returns null and leaves all hidden
 /// if none matches.
 /// </summary>
 public GameObject ShowNode(string nodeName)
 {
  HideAll();
  for (var i = 0; i < Nodes.Length; i++) {
   if (Nodes[i] != null && Nodes[i].name == nodeName) {
    Nodes[i].SetActive(true);
    return Nodes[i];
   }
  }
  return null;
 }

 /// <summary>
 /// Hides every node, then shows the one at idx. Returns null and leaves all hidden if there is
 /// none.
 /// </summary>
 public GameObject ShowNode(int idx)
 {
  HideAll();
  if (idx < 0 || idx >= Nodes.Length || Nodes[idx] == null) {
   return null;
  }
  Nodes[idx].SetActive(true);
  return Nodes[idx];
 }
}
