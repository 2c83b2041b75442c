/*
 * Keeps a Text showing the string for Key in the current language, reapplying it whenever the
 * language differs from the last one applied.
 */
using UnityEngine;
using UnityEngine.UI;

class Localized : MonoBehaviour { 

	public string Key;
	/// <summary>
	/// This stays -1 until Lang.Instance exists, so Update applies the text once it appears.
	/// </summary>
	public int _curLang = -1;

	private void Awake() {
		OnLangChanged();
	}

	private void Update() {
		if (Lang.Instance != null && _curLang != (int)Lang.Instance.CurLang) {
			OnLangChanged();
		}
	}

	private void OnLangChanged() {
		if (Lang.Instance == null) return;
		_curLang = (int)Lang.Instance.CurLang;
		var txt = gameObject.GetComponent<Text>();
		if (txt != null) { 
			txt.text = Lang.Get(Key);
		}
	}

}
