/*
 * Clickable row that shows the localized text of one language key and reports itself through
 * OnSelect. Key returns the raw key to the caller.
 */
using UnityEngine.Events;
using UnityEngine.UI;

internal class M3EditorTaskDescItem : ExtMonoBeh {
    private Text _value;
    private string _key;
    public UnityAction<M3EditorTaskDescItem> OnSelect = delegate { };

    protected override void OnAwake() {
        base.OnAwake();
        _value = GetChild<Text>("txt_val");
        GetComponent<Button>().onClick.AddListener(() => {
                                                       OnSelect(this);
                                                   });
    }

    public void Setup(string key) {
        _key = key;
        _value.text = Lang.Get(_key);
    }

    public string Key {
        get { return _key; }
    }
}
