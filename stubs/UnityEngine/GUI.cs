// Stand-in for UnityEngine (Unity 4.6 API): immediate-mode GUI/GUILayout answering the host's clicks and typing through StandIn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	[Serializable]
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public static GUIContent none = new GUIContent("");

		public GUIContent() { }
		public GUIContent(string text) : this(text, null, "") { }
		public GUIContent(Texture image) : this("", image, "") { }
		public GUIContent(string text, Texture image) : this(text, image, "") { }
		public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
		public GUIContent(Texture image, string tooltip) : this("", image, tooltip) { }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) : this(src.text, src.image, src.tooltip) { }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = new Color(0f, 0f, 0f, 1f);
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText = true;
		public float fixedWidth, fixedHeight;
		public bool stretchWidth = true, stretchHeight;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public RectOffset padding = new RectOffset(), margin = new RectOffset(), border = new RectOffset();

		public static GUIStyle none { get { return new GUIStyle(); } }

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; richText = other.richText; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
			normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active); focused = Copy(other.focused);
			padding = Copy(other.padding); margin = Copy(other.margin); border = Copy(other.border);
		}
		static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { background = s.background, textColor = s.textColor }; }
		static RectOffset Copy(RectOffset r) { return new RectOffset(r.left, r.right, r.top, r.bottom); }

		// A style named by a string is looked up in the current skin.
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

		// Plain estimate: 0.6 x font size per character, 1.2 x font size per line.
		float Size { get { return fontSize > 0 ? fontSize : 14f; } }
		/// <summary>
		/// Unity measures text with the style's font; here, for example, "Hello" with fontSize 0
		/// and no padding gives 5 x 14 x 0.6 = 42 wide and 1 x 14 x 1.2 = 16.8 high.
		/// </summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content != null && content.text != null ? content.text : "").Split('\n');
			int longest = 0;
			foreach (var l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(fixedWidth > 0f ? fixedWidth : longest * Size * 0.6f + padding.horizontal,
				fixedHeight > 0f ? fixedHeight : lines.Length * Size * 1.2f + padding.vertical);
		}
		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0f) return fixedHeight;
			// Wrapping counts characters, not words, unlike Unity: at width 84 with fontSize 0 a
			// line holds 84 / 8.4 = 10 characters, so a 25-character line takes 3 lines, 50.4
			// high.
			float perLine = Math.Max(1f, (width - padding.horizontal) / (Size * 0.6f));
			int lines = 0;
			foreach (var l in (content != null && content.text != null ? content.text : "").Split('\n'))
				lines += wordWrap ? Math.Max(1, (int)Math.Ceiling(l.Length / perLine)) : 1;
			return lines * Size * 1.2f + padding.vertical;
		}
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle { name = "box" }, label = new GUIStyle { name = "label" }, button = new GUIStyle { name = "button" },
			toggle = new GUIStyle { name = "toggle" }, textField = new GUIStyle { name = "textfield" }, textArea = new GUIStyle { name = "textarea" },
			window = new GUIStyle { name = "window" }, horizontalSlider = new GUIStyle { name = "horizontalslider" },
			horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" }, verticalSlider = new GUIStyle { name = "verticalslider" },
			verticalSliderThumb = new GUIStyle { name = "verticalsliderthumb" }, horizontalScrollbar = new GUIStyle { name = "horizontalscrollbar" },
			verticalScrollbar = new GUIStyle { name = "verticalscrollbar" }, scrollView = new GUIStyle { name = "scrollview" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle FindStyle(string styleName)
		{
			foreach (var s in new[] { box, label, button, toggle, textField, textArea, window, horizontalSlider, horizontalSliderThumb,
				verticalSlider, verticalSliderThumb, horizontalScrollbar, verticalScrollbar, scrollView })
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			foreach (var s in customStyles)
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}
		/// <summary>
		/// A name that matches no style gives a new empty style with that name here, while Unity
		/// logs that the style can't be found.
		/// </summary>
		public GUIStyle GetStyle(string styleName) { return FindStyle(styleName) ?? new GUIStyle { name = styleName }; }
	}

	public sealed class GUILayoutOption
	{
		internal readonly string kind;
		internal readonly object value;
		internal GUILayoutOption(string kind, object value) { this.kind = kind; this.value = value; }
	}

	// Every control records its label; a control that is not GUI.enabled takes no click or typing.
	static class GuiInput
	{
		internal static string Record(string label) { label = label ?? ""; StandIn.RecordGuiLabel(label); return label; }
		internal static string Record(GUIContent c) { return Record(c != null ? c.text : ""); }

		/// <summary>
		/// A click here is a label the host queued through StandIn, not a mouse event as in Unity,
		/// so controls are told apart only by their text.
		/// </summary>
		internal static bool Click(string label)
		{
			Record(label);
			if (!GUI.enabled || !StandIn.ConsumeGuiClick(label ?? "")) return false;
			GUI.changed = true;
			return true;
		}

		internal static string Text(string current)
		{
			Record(current);
			if (!GUI.enabled) return current;
			string s = StandIn.ConsumeGuiText(current);
			if (s != current) GUI.changed = true;
			return s;
		}

		internal static bool Toggle(bool value, string label) { return value != Click(label); }

		internal static int Choice(int selected, string[] labels)
		{
			if (labels == null) return selected;
			foreach (var l in labels) Record(l);
			if (!GUI.enabled) return selected;
			for (int i = 0; i < labels.Length; i++)
				if (StandIn.ConsumeGuiClick(labels[i] ?? "")) { GUI.changed = true; return i; }
			return selected;
		}

		internal static string[] Texts(GUIContent[] contents) { return contents != null ? Array.ConvertAll(contents, c => c != null ? c.text : "") : null; }
	}

	public class GUI
	{
		/// <summary>
		/// These colours are stored but tint nothing, as this stub draws nothing.
		/// </summary>
		public static Color color = new Color(1f, 1f, 1f, 1f), backgroundColor = new Color(1f, 1f, 1f, 1f), contentColor = new Color(1f, 1f, 1f, 1f);
		public static bool enabled = true;
		public static bool changed;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static GUISkin _skin;
		public static GUISkin skin { get { return _skin ?? (_skin = new GUISkin()); } set { _skin = value; } }

		/// <summary>
		/// Labels and boxes draw nothing and ignore position and style; only their text is
		/// recorded.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style = null) { GuiInput.Record(text); }
		public static void Label(Rect position, GUIContent content, GUIStyle style = null) { GuiInput.Record(content); }
		public static void Label(Rect position, Texture image) { }
		public static void Box(Rect position, string text, GUIStyle style = null) { GuiInput.Record(text); }
		public static void Box(Rect position, GUIContent content, GUIStyle style = null) { GuiInput.Record(content); }
		public static void Box(Rect position, Texture image) { }
		public static bool Button(Rect position, string text, GUIStyle style = null) { return GuiInput.Click(text); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style = null) { return GuiInput.Click(content != null ? content.text : ""); }
		/// <summary>
		/// Unlike Unity, where it returns true on every frame the button is held, this answers only
		/// to a queued click, like Button.
		/// </summary>
		public static bool RepeatButton(Rect position, string text, GUIStyle style = null) { return GuiInput.Click(text); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style = null) { return GuiInput.Toggle(value, text); }
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style = null) { return GuiInput.Toggle(value, content != null ? content.text : ""); }
		public static string TextField(Rect position, string text, GUIStyle style = null) { return GuiInput.Text(text); }
		/// <summary>
		/// maxLength is ignored here, while Unity keeps typed text to that length.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style = null) { return GuiInput.Text(text); }
		public static string TextArea(Rect position, string text, GUIStyle style = null) { return GuiInput.Text(text); }
		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style = null) { return GuiInput.Text(password); }
		/// <summary>
		/// Sliders return the value they are given, so unlike in Unity no drag ever changes it.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
		public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style = null) { return GuiInput.Choice(selected, texts); }
		public static int Toolbar(Rect position, int selected, GUIContent[] contents, GUIStyle style = null) { return GuiInput.Choice(selected, GuiInput.Texts(contents)); }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style = null) { return GuiInput.Choice(selected, texts); }
		public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style = null) { return GuiInput.Choice(selected, GuiInput.Texts(contents)); }
		/// <summary>
		/// Groups and scroll views neither clip nor offset anything here, and the scroll position
		/// never changes.
		/// </summary>
		public static void BeginGroup(Rect position) { }
		public static void BeginGroup(Rect position, GUIStyle style) { }
		public static void EndGroup() { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public class GUILayout
	{
		/// <summary>
		/// Layout options are created but read by no control here, so the sizes they ask for have
		/// no effect, unlike Unity's layout.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("MinWidth", minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("MaxWidth", maxWidth); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption("MinHeight", minHeight); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption("MaxHeight", maxHeight); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("ExpandHeight", expand); }

		public static void Label(string text, params GUILayoutOption[] options) { GuiInput.Record(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GuiInput.Record(text); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { GuiInput.Record(content); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GuiInput.Record(content); }
		public static void Label(Texture image, params GUILayoutOption[] options) { }

		public static void Box(string text, params GUILayoutOption[] options) { GuiInput.Record(text); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GuiInput.Record(text); }
		public static void Box(GUIContent content, params GUILayoutOption[] options) { GuiInput.Record(content); }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GuiInput.Record(content); }
		public static void Box(Texture image, params GUILayoutOption[] options) { }

		public static bool Button(string text, params GUILayoutOption[] options) { return GuiInput.Click(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GuiInput.Click(text); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GuiInput.Click(content != null ? content.text : ""); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GuiInput.Click(content != null ? content.text : ""); }

		public static bool RepeatButton(string text, params GUILayoutOption[] options) { return GuiInput.Click(text); }
		public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) { return GuiInput.Click(text); }
		public static bool RepeatButton(GUIContent content, params GUILayoutOption[] options) { return GuiInput.Click(content != null ? content.text : ""); }

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GuiInput.Toggle(value, text); }
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GuiInput.Toggle(value, text); }
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return GuiInput.Toggle(value, content != null ? content.text : ""); }
		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GuiInput.Toggle(value, content != null ? content.text : ""); }

		public static string TextField(string text, params GUILayoutOption[] options) { return GuiInput.Text(text); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GuiInput.Text(text); }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GuiInput.Text(text); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GuiInput.Text(text); }
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return GuiInput.Text(text); }
		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return GuiInput.Text(password); }

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options) { return value; }

		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return GuiInput.Choice(selected, texts); }
		public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) { return GuiInput.Choice(selected, texts); }
		public static int Toolbar(int selected, GUIContent[] contents, params GUILayoutOption[] options) { return GuiInput.Choice(selected, GuiInput.Texts(contents)); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return GuiInput.Choice(selected, texts); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { return GuiInput.Choice(selected, texts); }
		public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, params GUILayoutOption[] options) { return GuiInput.Choice(selected, GuiInput.Texts(contents)); }

		/// <summary>
		/// Layout groups, spacing and areas do nothing here; only the text of BeginArea(Rect,
		/// string) is recorded.
		/// </summary>
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, string text) { GuiInput.Record(text); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
