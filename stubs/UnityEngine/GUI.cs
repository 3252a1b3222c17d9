// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent,
// GUISkin, Event). IMGUI is drawing, which the stand-in does not do, and the player loop calls no
// OnGUI: a control gives back the plain answer of one that nobody touched (a button is not
// clicked, a toggle or scroll position stays as given, a selection stays), and Event.current is a
// Layout event.
namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12 }

	public class Event
	{
		public static Event current { get; set; } = new Event();

		public EventType type { get; set; } = EventType.Layout;
		public Vector2 mousePosition { get; set; }
		public int clickCount { get; set; }

		public void Use() { type = EventType.Used; }
	}

	public class GUIContent
	{
		public static GUIContent none => new GUIContent("");

		public string text { get; set; }

		public GUIContent() : this("") { }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public RectOffset border { get; set; } = new RectOffset();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			normal = other.normal;
			active = other.active;
			fontSize = other.fontSize;
			fixedWidth = other.fixedWidth;
			stretchWidth = other.stretchWidth;
			contentOffset = other.contentOffset;
		}

		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
		public float fixedWidth { get; set; }
		public bool stretchWidth { get; set; } = true;
		public Vector2 contentOffset { get; set; }

		/// <summary>A style of the current skin by name, as Unity converts a string (the skin has no named styles: a blank one).</summary>
		public static implicit operator GUIStyle(string name) { return new GUIStyle(); }

		public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }
		public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }

		/// <summary>Nothing is laid out: no height, and the fixed width when one is set.</summary>
		public float CalcHeight(GUIContent content, float width) { return 0f; }
		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth) { minWidth = maxWidth = fixedWidth; }
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUIUtility
	{
		/// <summary>The device clipboard: what was copied is kept here.</summary>
		public static string systemCopyBuffer { get; set; } = "";
	}

	public static class GUI
	{
		static GUISkin s_Skin;
		public static GUISkin skin { get => s_Skin ??= ScriptableObject.CreateInstance<GUISkin>(); set => s_Skin = value; }
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;

		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static bool Button(Rect position, string text) { return false; }
		public static string TextArea(Rect position, string text) { return text; }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class GUILayoutUtility
	{
		/// <summary>No layout is made: an empty rect.</summary>
		public static Rect GetRect(GUIContent content, GUIStyle style) { return new Rect(0f, 0f, 0f, 0f); }
	}
}
