// Stand-in for the Unity engine: Input (touches, mouse, keys). There is no device: input is state
// that the host or a test sets, and it holds for the frames that follow:
//   Input.SetTouches(params Touch[])          the touches of the next frames (none: no touch)
// A held touch (not yet Ended or Canceled) reads as mouse button 0 held, as Unity's default
// simulateMouseWithTouches gives, and pressed down in the frames it is Began, released in those it is
// Ended or Canceled; no other mouse button or key is set: they read as not pressed.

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

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches => (Touch[])s_Touches.Clone();
		public static int touchCount => s_Touches.Length;

		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

		public static bool GetMouseButton(int button) { return button == 0 && s_Touches.Length > 0 && s_Touches[0].phase != TouchPhase.Ended && s_Touches[0].phase != TouchPhase.Canceled; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Touches.Length > 0 && s_Touches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Touches.Length > 0 && (s_Touches[0].phase == TouchPhase.Ended || s_Touches[0].phase == TouchPhase.Canceled); }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
	}
}
