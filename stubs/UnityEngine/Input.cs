// Stand-in for the Unity engine: Input (touches, mouse, keys). There is no device: input is state
// that the host or a test sets, and it holds for the frames that follow:
//   Input.SetTouches(params Touch[])          the touches of the next frames (none: no touch)
//   Input.SetMouse(Vector3 position, bool down) mouse position and left button (button 0)
//   Input.SetKey(KeyCode key, bool down)       a key pressed or released
// A press or release set between frames counts as "Down"/"Up" during the next frame run.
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

		public static void SetMouse(Vector3 position, bool down) { mousePosition = position; Set(0, down); }

		public static void SetKey(KeyCode key, bool down) { Set(key, down); }

		static void Set(object button, bool down)
		{
			if (!s_Buttons.TryGetValue(button, out var s)) s = (false, -1, -1);
			if (s.held == down) return;
			if (down) s.down = Time.frameCount + 1; else s.up = Time.frameCount + 1;
			s.held = down;
			s_Buttons[button] = s;
		}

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
