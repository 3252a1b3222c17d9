// Stand-in for the Unity engine: Input (touches, mouse, keys). There is no device: input is state
// that the host or a test sets, and it holds for the frames that follow:
//   Input.SetTouches(params Touch[])          the touches of the next frames (none: no touch)
// No mouse button or key is set: they read as not pressed.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27, A = 97, B = 98, F = 102, M = 109, Z = 122, UpArrow = 273, DownArrow = 274, F2 = 283 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Touch[] s_Touches = new Touch[0];
		/// <summary>Per button or key: held, and the frame of the last press / release.</summary>
		static readonly Dictionary<object, (bool held, int down, int up)> s_Buttons = new Dictionary<object, (bool, int, int)>();

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches => (Touch[])s_Touches.Clone();
		public static int touchCount => s_Touches.Length;

		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

		static (bool held, bool down, bool up) Get(object button)
		{
			if (!s_Buttons.TryGetValue(button, out var s)) return default;
			return (s.held, s.down == Time.frameCount, s.up == Time.frameCount);
		}

		public static bool GetMouseButton(int button) { return Get(button).held; }
		public static bool GetMouseButtonDown(int button) { return Get(button).down; }
		public static bool GetMouseButtonUp(int button) { return Get(button).up; }
		public static bool GetKey(KeyCode key) { return Get(key).held; }
		public static bool GetKeyDown(KeyCode key) { return Get(key).down; }
		public static bool GetKeyUp(KeyCode key) { return Get(key).up; }
	}
}
