/*
 * Level list entry that shows a level number and reports clicks as a zero-based index and as the
 * item itself.
 */
using UnityEngine.Events;
using UnityEngine.UI;

internal class M3EditorLevelItem : ExtMonoBeh {
    public UnityAction<int> OnLoad = delegate { };
    public UnityAction<M3EditorLevelItem> OnLoadItem = delegate { };

    private Text _name;
    private Image _select;

    private void Awake() {
        _name = GetChild<Text>("Text");
        _select = GetChild<Image>("sel");
        GetComponentInChildren<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick() {
        // The shown name is read as a 1-based number, so "5" reports index 4.
        OnLoad(Helper.Parse(_name.text)-1);
        OnLoadItem(this);
    }

    public void SetName(string n) {
        _name.text = n;
    }

    public bool Select { set { _select.enabled = value; } }
}
