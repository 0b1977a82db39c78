/*
 * Changes only a UI Text's alpha and keeps its RGB values.
 */
using UnityEngine.UI;

public static class TextExtensions
{
	// Alpha

	public static void SetColorAlpha (this UnityEngine.UI.Text text, float val)
	{
		var color = text.color;
		color.a = val;
		text.color = color;
	}
}
