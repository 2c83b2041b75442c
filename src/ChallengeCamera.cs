/*
 * Pans this transform along x by mouse or single-finger drag and clamps x to Left..Right every
 * frame. A drag starts only after the pointer leaves its press point by more than the event
 * system's drag threshold. Each later frame then shifts x against the pointer's motion.
 */
using UnityEngine;
using UnityEngine.EventSystems;

internal class ChallengeCamera : ExtMonoBeh
{
	private bool _doDrag;

	private Vector3 _lastMousePos;

	[SerializeField]
	private float _moveFactor = 0.01f;

	[Header("Borders")]
	[SerializeField]
	private float _left = -2f;

	[SerializeField]
	private float _right = 5f;

	/// <summary>
	/// In landscape the range is fixed to -1..1, and the serialized borders are ignored.
	/// </summary>
	public float Left => (Screen.width > Screen.height) ? (-1f) : _left;

	public float Right => (Screen.width > Screen.height) ? 1f : _right;

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			_lastMousePos = Input.mousePosition;
		}
		if (Application.isMobilePlatform)
		{
			if (!_doDrag && Input.touches.Length == 1 && (_lastMousePos - Input.mousePosition).sqrMagnitude > (float)(EventSystem.current.pixelDragThreshold * EventSystem.current.pixelDragThreshold))
			{
				_doDrag = true;
				_lastMousePos = Input.mousePosition;
			}
			if (_doDrag && Input.touches.Length != 1)
			{
				_doDrag = false;
			}
		}
		else
		{
			if (!_doDrag && TouchCatcher.Current.IsDown() && Input.GetMouseButton(0) && (_lastMousePos - Input.mousePosition).sqrMagnitude > (float)(EventSystem.current.pixelDragThreshold * EventSystem.current.pixelDragThreshold))
			{
				_doDrag = true;
				_lastMousePos = Input.mousePosition;
			}
			if (_doDrag && !Input.GetMouseButton(0))
			{
				_doDrag = false;
			}
		}
		if (_doDrag)
		{
			Vector3 vector = Input.mousePosition - _lastMousePos;
			// Dragging right by 100 pixels with factor 0.01 moves x left by 1.
			Vector3 position = Self.position - new Vector3(vector.x, 0f, 0f) * _moveFactor;
			position.x = Mathf.Clamp(position.x, Left, Right);
			Self.position = position;
			_lastMousePos = Input.mousePosition;
		}
		else
		{
			// Clamping while idle also pulls the camera back when the borders change, such as on
			// rotation.
			Vector3 position2 = Self.position;
			position2.x = Mathf.Clamp(position2.x, Left, Right);
			Self.position = position2;
		}
	}

	public void MoveTo(float x)
	{
		Transform component = GetComponent<Transform>();
		Vector3 position = component.position;
		position.x = x;
		position.x = Mathf.Clamp(position.x, Left, Right);
		component.position = position;
	}
}
