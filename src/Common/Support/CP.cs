using UnityEngine;

namespace Common.Support
{
	/// <summary>
	/// Control panel sizes given as fractions of the screen, so pages lay out the same on any
	/// resolution.
	/// </summary>
	public static class CP
	{
		/// <summary>
		/// Layout options w of the screen wide and h of it high; a fraction of 0 leaves that side
		/// free, e.g. LO(1f, 0f) is full width and takes the height it needs.
		/// </summary>
		public static GUILayoutOption[] LO(float w, float h)
		{
			if (w > 0f && h > 0f) {
				return new GUILayoutOption[] { GUILayout.Width (PW (w)), GUILayout.Height (PH (h)) };
			} else if (w > 0f) {
				return new GUILayoutOption[] { GUILayout.Width (PW (w)) };
			} else if (h > 0f) {
				return new GUILayoutOption[] { GUILayout.Height (PH (h)) };
			}
			return new GUILayoutOption[0];
		}

		/// <summary>
		/// Pixels for a fraction of the screen's width.
		/// </summary>
		public static float PW(float w)
		{
			return Screen.width * w;
		}

		/// <summary>
		/// Pixels for a fraction of the screen's height.
		/// </summary>
		public static float PH(float h)
		{
			return Screen.height * h;
		}
	}
}
