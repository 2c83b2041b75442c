/*
 * Flies a mana amount along a Bezier path and adds it to GameData.Mana on arrival, capped by the
 * limit only when that limit is positive, then calls the optional callback. Example: mana 8,
 * amount 5, limit 10 gives 13, clamped to 10.
 */
using UnityEngine;
using UnityEngine.Events;

internal class M3FieldFxMana : M3FieldFxBase {
	private FlyBezierItem _fly;
	private int _mana = 0;
	private UnityAction _cb;
	private int _manaLimit;

	protected override void OnAwake() {
		base.OnAwake ();

		_fly = GetComponent<FlyBezierItem> ();
		_fly.OnAction += OnEndFly;
	}

	private void OnEndFly(FlyBezierItem x) {
		GameData.Mana += _mana;

        if (_manaLimit > 0 && GameData.Mana > _manaLimit)
            GameData.Mana = _manaLimit;

        if (_cb != null)
			_cb ();
	}

	public void Setup(int mana, Transform from, Transform to, int manaLimit, float speed = 1.0f, UnityAction cb = null) {
		_mana = mana;
        _manaLimit = manaLimit;

		_fly.Setup (from, to, speed);
		_cb = cb;
	}
}
