/*
 * Shows stage progress: crystal slots where the first N nodes are active, and a set of chests
 * where only the chosen one is active.
 */
using UnityEngine;

internal class MultiStageView : ExtMonoBeh
{
    [SerializeField]
    private NodeStorage _crystals;

    [SerializeField]
    private Animation[] _chests;
    
    public void HideSlots()
    {
        _crystals.Visible = false;
    }

    public void ShowCrystals(int stages)
    {
        _crystals.Visible = true;
        // Example: stages 2 with four nodes activates nodes 0 and 1.
        for (int i = 0; i < _crystals.Nodes.Length; i++)
        {
            _crystals.Nodes[i].SetActive(i < stages);
        }
    }

    public void ShowChest(int idx, bool opened)
    {
        for (int i = 0; i < _chests.Length; i++)
        {
            if(_chests[i] != null)
                _chests[i].gameObject.SetActive(i == idx);
        }

        // Only the chest at index 2 gets an animation, either the opened or the closed idle.
        if (idx == 2)
        {
            _chests[idx].Play(opened ? "chest_opened_idle" : "chest_idle");
        }
    }
}
