// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, Event),
// which the level editor draws its windows with. Nothing is drawn and nobody presses: each control
// hands back what it was given, and a button or toggle what no press gives.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
    }

    public class Event
    {
        private static readonly Event s_current = new Event();

        /// <summary>
        /// One shared event for the whole run, of type Layout until code sets it; Unity's
        /// Event.current is the event being handled in OnGUI and is null outside it.
        /// </summary>
        public static Event current
        {
            get { return s_current; }
        }

        public EventType type { get; set; } = EventType.Layout;
        public Vector2 mousePosition { get; set; }
        public int button { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
    }

    public class GUIContent
    {
        public string text { get; set; }

        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUIStyle
    {
        public Font font { get; set; }
        public int fontSize { get; set; } = 12;
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            if (other == null)
                return;
            font = other.font;
            fontSize = other.fontSize;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
        }

        /// <summary>A monospaced estimate: half the font size per character, one line high.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string text = content != null && content.text != null ? content.text : "";
            return new Vector2(text.Length * fontSize * 0.5f, fontSize * 1.2f);
        }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle window { get; set; } = new GUIStyle();
        public GUIStyle toggle { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; set; } = new GUISkin();
        public static bool changed { get; set; }
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static string TextField(Rect position, string text) { return text; }
        public static string TextField(Rect position, string text, int maxLength) { return text; }
        /// <summary>
        /// The window function is never called and the rect comes back as given; Unity calls func
        /// to draw the window's contents.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
        public static void BringWindowToFront(int windowID) { }
        public static void DragWindow() { }
    }

    public static class GUILayout
    {
        private static readonly GUILayoutOption s_option = new GUILayoutOption();

        /// <summary>
        /// Each of these returns one shared option and drops its argument, whereas Unity's options
        /// carry the size or flag they are given.
        /// </summary>
        public static GUILayoutOption Width(float width) { return s_option; }
        public static GUILayoutOption Height(float height) { return s_option; }
        public static GUILayoutOption MinHeight(float height) { return s_option; }
        public static GUILayoutOption ExpandWidth(bool expand) { return s_option; }

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return text; }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return selected; }
        /// <summary>
        /// As with GUI.Window, func never runs here.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return screenRect; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
    }

    public static class GUILayoutUtility
    {
        public static Rect GetLastRect() { return new Rect(0f, 0f, 1f, 1f); }
    }
}
