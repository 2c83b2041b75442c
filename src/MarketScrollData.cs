using UnityEngine;

class MarketScrollData : ExtMonoBeh
{
	public Vector2 ScrollerPos
	{
		get
		{
			Transform self = Self == null ? transform : Self;
			var rtSelf = self as RectTransform;
			var content = self.parent as RectTransform;
			var viewport = content == null ? null : content.parent as RectTransform;
			if (viewport != null && rtSelf != null)
			{
				Vector2 vwSize = content.sizeDelta;
				Vector2 vpSize = viewport.sizeDelta;
				// Horizontal fraction that places the item centre at the viewport's right edge:
				// with content width 2000, viewport 800 and centre at 1200, (1200 - 800) / 1200 ≈
				// 0.33. Callers clamp it to 0..1.
				float lpos = ((rtSelf.anchoredPosition.x + rtSelf.sizeDelta.x * 0.5f) - vpSize.x) / (vwSize.x - vpSize.x);
				// Vertical fraction that places the item centre at the viewport's bottom edge,
				// counted down from the top, where 1 is the top of the content.
				float vpos = 1 - ((-rtSelf.anchoredPosition.y + rtSelf.sizeDelta.y * 0.5f) - vpSize.y) / (vwSize.y - vpSize.y);
				return new Vector2(lpos, vpos);
			}
			return new Vector2(0, 0);
		}
	}
}
