/*
 * Shows a gained score in the child text txt_val with a plus sign, for example 30 as +30.
 */
using UnityEngine.UI;

internal class M3FieldFxScore : M3FieldFxBase {
	private Text _val;

	protected override void OnAwake() {
		base.OnAwake ();

		_val = this.GetChild<Text> ("txt_val");
	}
    
	public void Setup(int score)
    {
        _val.text = "+" + score;
    }
}
