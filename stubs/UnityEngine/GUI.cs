// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin, Event): nothing is drawn, no button is ever pressed; Unity is not available here.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12 }

	public class Event
	{
		static Event s_Current = new Event();
		public static Event current { get { return s_Current; } set { s_Current = value ?? new Event(); } }
		public Event() { type = EventType.Layout; }
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public Vector2 mousePosition { get; set; }
		public Vector2 delta { get; set; }
		public int button { get; set; }
		public int clickCount { get; set; }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }
		public void Use() { type = EventType.Used; }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { normal = new GUIStyleState(); active = new GUIStyleState(); name = ""; }
		public GUIStyle(GUIStyle other) : this()
		{
			if (other == null) return;
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; richText = other.richText; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
			fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
		}
		public static GUIStyle none { get { return new GUIStyle(); } }
		public string name { get; set; }
		public GUIStyleState normal { get; set; }
		public GUIStyleState active { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; }
		public bool stretchWidth { get; set; }
		public bool stretchHeight { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public Vector2 CalcSize(GUIContent content)
		{
			int size = fontSize > 0 ? fontSize : 12;
			string t = content != null && content.text != null ? content.text : "";
			return new Vector2(t.Length * size * 0.6f, size * 1.2f);
		}
	}

	public class GUIContent
	{
		public GUIContent() { text = ""; tooltip = ""; }
		public GUIContent(string text) : this() { this.text = text; }
		public GUIContent(Texture image) : this() { this.image = image; }
		public GUIContent(string text, Texture image) : this() { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) : this() { this.text = text; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) : this() { text = src.text; image = src.image; tooltip = src.tooltip; }
		public static GUIContent none { get { return new GUIContent(); } }
		public string text { get; set; }
		public Texture image { get; set; }
		public string tooltip { get; set; }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption(string kind, float value) { }
	}

	public static class GUI
	{
		public static Color color { get; set; }
		public static Color backgroundColor { get; set; }
		public static Color contentColor { get; set; }
		public static bool enabled { get; set; }
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; }
		public static bool changed { get; set; }
		static GUI() { color = Color.white; backgroundColor = Color.white; contentColor = Color.white; enabled = true; matrix = Matrix4x4.identity; }

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, Texture image) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, GUIContent content) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Button(Rect position, GUIContent content) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return false; }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return false; }
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static string TextField(Rect position, string text, GUIStyle style) { return text; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return false; }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
