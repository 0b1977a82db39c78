using UnityEngine;
using System.Collections.Generic;

namespace Common.Support
{
	/// <summary>
	/// GUILayout controls sized by screen fractions (see CP.LO) for the control panel's pages.
	/// </summary>
	public static class ControlPanelHelper
	{
		/// <summary>
		/// The text of each TextField slot of each page (pages number their slots alike), kept
		/// between GUI passes so what was typed stays until it is changed.
		/// </summary>
		static Dictionary<string, string> texts = new Dictionary<string, string> ();

		public static bool Button(string label, float w, float h)
		{
			return GUILayout.Button (label, CP.LO (w, h));
		}

		public static void Box(string text, float w, float h)
		{
			GUILayout.Box (text, CP.LO (w, h));
		}

		/// <summary>
		/// A text field whose text is kept in the given slot; defaultText fills the slot the first
		/// time it is drawn. Returns the slot's current text.
		/// </summary>
		public static string TextField(int slot, float w, float h, string defaultText = "")
		{
			string text;
			string key = ControlPanel.instance.currentDrawer.name + " " + slot;
			if (!texts.TryGetValue (key, out text)) {
				text = defaultText;
			}
			text = GUILayout.TextField (text, CP.LO (w, h));
			texts [key] = text;
			return text;
		}
	}
}
