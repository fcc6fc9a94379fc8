// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent): nothing is drawn, no button is ever pressed; Unity is not available here.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { normal = new GUIStyleState(); }
		public GUIStyleState normal { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
	}

	public class GUIContent
	{
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption(string kind, float value) { }
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		/// <summary>
		/// Returns the given position unchanged because no scrolling ever happens here; Unity
		/// returns the position the user scrolled to.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
