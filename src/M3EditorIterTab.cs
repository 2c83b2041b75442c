/*
 * Iteration tab whose label appears in both its on and off states, so Setup writes the same text
 * to each.
 */
using UnityEngine.UI;

internal class M3EditorIterTab : ExToggle {
    private Text _numOn;
    private Text _numOff;

    protected override void OnAwake() {
        base.OnAwake();
        // Both state objects are activated so that their "num" children can be found.
        Active.SetActive(true);
        _numOn = Helper.GetChild<Text>(Active, "num");
        NotActive.SetActive(true);
        _numOff = Helper.GetChild<Text>(NotActive, "num");
    }

    public void Setup(string num) {
        _numOn.text = num;
        _numOff.text = num;
    }
}
