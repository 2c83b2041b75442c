/*
 * Exposes a task icon's type along with its RectTransform size, anchored position and world
 * position; Size is virtual for subclasses.
 */
using UnityEngine;

internal class M3TaskView : ExtMonoBeh
{
	[SerializeField]
	private M3TaskType _type;

	public virtual Vector2 Size
	{
		get
		{
			return SelfRect.sizeDelta;
		}
		set
		{
			SelfRect.sizeDelta = value;
		}
	}

	public Vector2 Pos
	{
		get
		{
			return SelfRect.anchoredPosition;
		}
		set
		{
			SelfRect.anchoredPosition = value;
		}
	}

	public Vector3 Position => SelfRect.position;

	public M3TaskType Type => _type;
}
