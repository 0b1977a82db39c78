/*
 * Changes one axis of a RectTransform's anchoredPosition, either setting it or adding an offset,
 * and leaves the other axis unchanged.
 */
using UnityEngine;

public static class RectTransformExtensions
{
	public static void SetAnchoredPositionX(this RectTransform rectTransform, float val)
	{
		// anchoredPosition returns a Vector2 struct by value, so it is copied, edited and assigned
		// back; assigning to the returned x directly would not compile.
		Vector2 vec = rectTransform.anchoredPosition;
		vec.x = val;
		rectTransform.anchoredPosition = vec;
	}

	public static void SetAnchoredPositionY(this RectTransform rectTransform, float val)
	{
		Vector2 vec = rectTransform.anchoredPosition;
		vec.y = val;
		rectTransform.anchoredPosition = vec;
	}

	public static void OffsetAnchoredPositionX(this RectTransform rectTransform, float offset)
	{
		Vector2 vec = rectTransform.anchoredPosition;
		vec.x += offset;
		rectTransform.anchoredPosition = vec;
	}

	public static void OffsetAnchoredPositionY(this RectTransform rectTransform, float offset)
	{
		Vector2 vec = rectTransform.anchoredPosition;
		vec.y += offset;
		rectTransform.anchoredPosition = vec;
	}
}
