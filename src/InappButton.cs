/*
 * Shows a purchase item's price on a child Text and starts that purchase when the Button is
 * clicked.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

class InappButton : ExtMonoBeh {

	[SerializeField] private Inapps _sku;

	private Text _price;

	protected override void OnAwake() {
		base.OnAwake();
		// A child named txt_price is preferred; otherwise the first Text among the children is
		// used.
		_price = this.GetChild<Text>("txt_price");
		if (_price == null) {
			_price = GetComponentInChildren<Text>();
		}
		GetComponent<Button>().onClick.AddListener(() => OnBuyClick());
	}


	private void OnEnable() {
		if (_price != null) {
			_price.text = InappManager.GetPrice(Sku);
		}
	}

	private void OnBuyClick() {
		InappManager.DoPurchase(Sku);
	}

	public string Sku {
		get { return _sku.ToString(); }
		set {
			try {
				// The parse ignores case, and an unknown name falls back to Inapps.last; either
				// way the price label is refreshed.
				_sku = (Inapps)Enum.Parse(typeof(Inapps), value, true);	
			} catch (ArgumentException) {
				_sku = Inapps.last;
			}
			OnEnable();
		}
	}

}
