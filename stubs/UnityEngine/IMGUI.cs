// Part of the engine's stand-in (UnityEngine IMGUI): GUI and GUILayout. Buttons answer the host's clicks; drawn texts are kept for the host to print.
namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; }

		public int fontSize { get; set; }

		// A style named in the skin (e.g. "box").
		public static implicit operator GUIStyle(string str) { return new GUIStyle(); }
	}

	public sealed class GUISkin
	{
		readonly GUIStyle m_button = new GUIStyle();
		readonly GUIStyle m_label = new GUIStyle();

		public GUIStyle button { get { return m_button; } }
		public GUIStyle label { get { return m_label; } }
	}

	public class GUIContent
	{
		public GUIContent(string text, string tooltip) { }
	}

	public sealed class GUILayoutOption { }

	public class GUI
	{
		public delegate void WindowFunction(int id);

		static readonly GUISkin s_skin = new GUISkin();

		public static GUISkin skin { get { return s_skin; } }
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;

		internal static void Record(string text) { if (text != null) EngineHost.s_guiTexts.Add(text); }

		// True when the host clicked the button with this text before this OnGUI pass (the first such button takes the click).
		internal static bool Clicked(string text)
		{
			Record(text);
			if (text != null) EngineHost.s_guiButtons.Add(text);
			return text != null && EngineHost.s_clicks.Remove(text);
		}

		public static bool Button(Rect position, string text) { return Clicked(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Record(text); }
		public static string TextField(Rect position, string text) { Record(text); return text; }
		public static void DragWindow(Rect position) { }
	}

	public class GUILayout
	{
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			GUI.Record(text);
			func(id);
			return screenRect;
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record(text); }
	}
}
