/*
 * Lays out a UI arrow between two anchor points, in edit mode as well. When either point moves,
 * the body is centred between them, turned along the start-to-end direction and stretched by
 * length over defaultBodyWidth, and the head is placed on the end point.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DropArrowController : MonoBehaviour
{
	//-------------------------------------------------------------------------
	public RectTransform pntStart;
	public RectTransform pntEnd;
	public RectTransform arrowBody;
	public RectTransform arrowEnd;
	private Vector2 _pos0;
	private Vector2 _pos1;
	private bool _wasMoved;
	public float defaultBodyWidth = 908.0f;

	//-------------------------------------------------------------------------
	void Start()
	{
		_pos1 = pntEnd.anchoredPosition;
		_pos0 = pntStart.anchoredPosition;
		// Forces one layout on the first Update, even if neither point has moved yet.
		_wasMoved = true;
	}

	//-------------------------------------------------------------------------
	void Update()
	{
		if(!pntStart)return;
		if(!pntEnd)return;
		if(!arrowBody)return;
		if(!arrowEnd)return;

		if(_pos1 != pntEnd.anchoredPosition)
		{
			_wasMoved = true;
		} 
		if(_pos0 != pntStart.anchoredPosition)
		{
			_wasMoved = true;
		} 

		if(!_wasMoved)
		{
			return;
		} 

		_pos1 = pntEnd.anchoredPosition;
		_pos0 = pntStart.anchoredPosition;

		Vector2 dirPos = _pos1 - _pos0;
		Vector2 bodyPos = (_pos1 + _pos0) / 2.0f;

		arrowBody.anchoredPosition = bodyPos;
		arrowBody.right = dirPos.normalized;
		// With start (0,0) and end (454,0), the body sits at (227,0) with an x scale of 0.5 for
		// the default width of 908.
		arrowBody.localScale = new Vector3(dirPos.magnitude / defaultBodyWidth, 1.0f, 1.0f);

		arrowEnd.anchoredPosition = _pos1;
		arrowEnd.right = dirPos.normalized;

		_wasMoved = false;
	}
}
