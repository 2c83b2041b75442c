/*
 * Picker entry: sets its label text and exposes the on state of its child Toggle.
 */
using UnityEngine;
using UnityEngine.UI;

class M3EditorChapterItem : ExtMonoBeh
{
	Text _name;
	Toggle _toggle;

	void Awake()
	{
		_name = GetChild<Text> ("txt_num");
		_toggle = GetComponentInChildren<Toggle>();
	}

	public void SetName (string n)
	{
		_name.text = n;
	}

	public bool IsOn
	{
		get {	return  _toggle.isOn;}
		set 
		{ 
			_toggle.isOn = value;
		}
	}
}
