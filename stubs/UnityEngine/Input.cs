// Stand-in for the Unity engine's Input: keys, axes, mouse, touches and sensors read state that the host or a test sets (Input.SetKey, SetAxis, ...); Unity is not available here.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the state of keys, axes, the mouse, touches and the gyroscope in static fields; the
	/// setters write that state and the Unity-named getters read it back.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333
	}

	/// <summary>
	/// This Touch has only three of Unity's members; Unity's Touch also has deltaPosition, tapCount
	/// and more.
	/// </summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 gravity { get; set; }
		internal Gyroscope() { gravity = new Vector3(0f, -1f, 0f); }
	}

	public static class Input
	{
		// A key held, and the frame in which it went down or up (edges show during the next frame run after the change).
		static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static Dictionary<KeyCode, int> s_DownFrame = new Dictionary<KeyCode, int>(), s_UpFrame = new Dictionary<KeyCode, int>();
		static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Touch[] s_Touches = new Touch[0];
		static Vector3 s_Mouse;
		static Gyroscope s_Gyro = new Gyroscope();

		internal static void ResetState()
		{
			s_Held.Clear(); s_DownFrame.Clear(); s_UpFrame.Clear(); s_Axes.Clear();
			s_Touches = new Touch[0]; s_Mouse = Vector3.zero; s_Gyro = new Gyroscope();
		}

		public static void SetKey(KeyCode key, bool down)
		{
			int frame = Time.frameCount + 1;
			if (down && s_Held.Add(key)) s_DownFrame[key] = frame;
			else if (!down && s_Held.Remove(key)) s_UpFrame[key] = frame;
		}
		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = Mathf.Clamp(value, -1f, 1f); }
		public static void SetMousePosition(Vector3 position) { s_Mouse = position; }
		public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

		public static bool GetKeyDown(KeyCode key) { int f; return s_DownFrame.TryGetValue(key, out f) && f == Time.frameCount; }
		public static bool GetKeyUp(KeyCode key) { int f; return s_UpFrame.TryGetValue(key, out f) && f == Time.frameCount; }

		/// <summary>
		/// An axis that was never set gives 0 here. Unity instead throws an ArgumentException for
		/// an axis name that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static Vector3 mousePosition { get { return s_Mouse; } }

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static Gyroscope gyro { get { return s_Gyro; } }
	}
}
