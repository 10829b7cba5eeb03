// Stand-in for the Unity engine (UnityEngine.IMGUIModule): GUI and GUILayout. Once a frame the loop calls every
// OnGUI; each control drawn is recorded (the player's screen lists them) and a button or toggle whose label the
// player clicked reports the click to its caller. Layout and drawing do nothing else.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each control appends its kind, its text and the drawing behaviour's name to the current
    /// list, which replaces the last-drawn list at pass end. A click, accepted only for a label the
    /// last pass showed, waits for the next pass's first matching control and is dropped if none
    /// claims it.
    /// </summary>
    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum TextClipping
    {
        Overflow = 0,
        Clip = 1,
        Ellipsis = 2
    }

    public enum ImagePosition
    {
        ImageLeft = 0,
        ImageAbove = 1,
        ImageOnly = 2,
        TextOnly = 3
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }

    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
        Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, DragExited = 15, Ignore = 11, Used = 12,
        ValidateCommand = 13, ExecuteCommand = 14, ContextClick = 16, MouseEnterWindow = 20, MouseLeaveWindow = 21
    }

    public partial class Event
    {
        static Event s_Current = new Event();

        public static Event current { get { return s_Current; } set { s_Current = value ?? new Event(); } }
        public EventType type { get; set; } = EventType.Repaint;
        public EventType rawType => type;
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public bool shift { get; set; }
        public bool control { get; set; }
        public bool alt { get; set; }
        public bool command { get; set; }
        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
        public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag;
        public string commandName { get; set; }
        public void Use() { type = EventType.Used; }
    }

    [Serializable]
    public partial class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
        public Texture2D[] scaledBackgrounds { get; set; }
    }

    [Serializable]
    public partial class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Copies only the listed fields and the normal text color, where Unity copies the whole
        /// style, including padding, margin and every state.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            clipping = other.clipping;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
            font = other.font;
            normal.textColor = other.normal.textColor;
        }

        public static GUIStyle none => new GUIStyle();
        /// <summary>
        /// Makes a new style with just the name, where Unity looks the name up in the current skin.
        /// </summary>
        public static implicit operator GUIStyle(string str) => new GUIStyle { name = str };

        public string name { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public TextClipping clipping { get; set; }
        public ImagePosition imagePosition { get; set; }
        public Vector2 contentOffset { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool stretchWidth { get; set; } = true;
        public bool stretchHeight { get; set; }
        public float lineHeight => fontSize > 0 ? fontSize * 1.2f : 16f;
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset overflow { get; set; } = new RectOffset();
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public GUIStyleState onActive { get; set; } = new GUIStyleState();
        public GUIStyleState onFocused { get; set; } = new GUIStyleState();

        /// <summary>A plain measure: 0.6 of the font size a character, one line a line.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string t = content?.text ?? "";
            float size = fontSize > 0 ? fontSize : 13f;
            string[] lines = t.Split('\n');
            return new Vector2(lines.Max(l => l.Length) * size * 0.6f + padding.horizontal, lines.Length * size * 1.2f + padding.vertical);
        }
        public float CalcHeight(GUIContent content, float width)
        {
            Vector2 s = CalcSize(content);
            if (!wordWrap || width <= 0f) return s.y;
            // The wrapped height comes from a character measure, not from glyphs: with font size 0
            // (13 used), 11 characters and width 40, 85.8 / 40 rounds up to 3 lines, and 3 × 15.6
            // gives 46.8. Padding is left out.
            return Mathf.Ceil(s.x / width) * (fontSize > 0 ? fontSize : 13f) * 1.2f;
        }
        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
        {
            minWidth = maxWidth = CalcSize(content).x;
        }
    }

    [Serializable]
    public partial class GUIContent
    {
        public static GUIContent none => new GUIContent("");

        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }

        public string text { get; set; } = "";
        public Texture image { get; set; }
        public string tooltip { get; set; } = "";
    }

    public sealed partial class GUISkin : ScriptableObject
    {
        public Font font { get; set; }
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
        public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
        public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
        public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
        public GUIStyle horizontalSlider { get; set; } = new GUIStyle();
        public GUIStyle horizontalSliderThumb { get; set; } = new GUIStyle();
        public GUIStyle verticalSlider { get; set; } = new GUIStyle();
        public GUIStyle verticalSliderThumb { get; set; } = new GUIStyle();
        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle scrollView { get; set; } = new GUIStyle();
        public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];
        public GUIStyle GetStyle(string styleName) => FindStyle(styleName) ?? new GUIStyle { name = styleName };
        /// <summary>
        /// Searches only customStyles by exact name, so "button" and the other built-in names are
        /// not found. Unity also searches built-in styles, ignoring case, and its GetStyle reports
        /// a missing style instead of making one.
        /// </summary>
        public GUIStyle FindStyle(string styleName) => customStyles.FirstOrDefault(s => s.name == styleName);
    }

    public sealed partial class GUILayoutOption
    {
        internal readonly string m_Kind;
        internal readonly object m_Value;

        internal GUILayoutOption(string kind, object value) { m_Kind = kind; m_Value = value; }
    }

    public partial class GUI
    {
        /// <summary>One control drawn in the last OnGUI pass.</summary>
        public sealed class DrawnControl
        {
            public string Kind;
            public string Text;
            public string Owner;
            public bool On;
        }

        static List<DrawnControl> s_Current = new List<DrawnControl>();
        static List<DrawnControl> s_Last = new List<DrawnControl>();
        static string s_PendingClick;
        static string s_Owner = "";
        static GUISkin s_Skin;

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static string tooltip { get; set; } = "";
        public static GUISkin skin
        {
            get { return s_Skin ?? (s_Skin = ScriptableObject.CreateInstance<GUISkin>()); }
            set { s_Skin = value; }
        }

        /// <summary>The controls drawn in the last pass (the player's screen lists them).</summary>
        public static IReadOnlyList<DrawnControl> LastDrawn => s_Last;

        /// <summary>The player's click on an IMGUI button or toggle by its label: the next pass reports it. False if the last pass drew no such control.</summary>
        public static bool Click(string label)
        {
            if (!s_Last.Any(c => (c.Kind == "button" || c.Kind == "toggle") && c.Text == label)) return false;
            s_PendingClick = label;
            return true;
        }

        internal static void RunPass(MonoBehaviour[] behaviours)
        {
            s_Current = new List<DrawnControl>();
            Event.current = new Event { type = EventType.Repaint };
            foreach (MonoBehaviour b in behaviours)
            {
                // Each behaviour's OnGUI runs once a pass under a single Repaint event, where
                // Unity calls it for every event, including Layout.
                if (!b.m_Started || b.m_Destroyed || !b.m_Enabled || !b.m_OnEnableCalled || !b.m_GameObject.activeInHierarchy) continue;
                if (Messages.Find(b.GetType(), "OnGUI", 0) == null) continue;
                s_Owner = b.name;
                GUILayout.ResetAreas();
                Messages.Call(b, "OnGUI");
            }
            s_Last = s_Current;
            s_PendingClick = null;
        }

        internal static void Clear()
        {
            s_Current = new List<DrawnControl>();
            s_Last = new List<DrawnControl>();
            s_PendingClick = null;
        }

        internal static void Record(string kind, string text, bool on = false)
        {
            s_Current.Add(new DrawnControl { Kind = kind, Text = text ?? "", Owner = s_Owner, On = on });
        }

        internal static bool Clicked(string text)
        {
            // The first enabled control with the label takes the click, so of two same-named
            // buttons only the first reports it. While GUI.enabled is false the click stays
            // pending for a later control in the pass.
            if (s_PendingClick == null || s_PendingClick != text || !enabled) return false;
            s_PendingClick = null;
            changed = true;
            return true;
        }

        static string TextOf(GUIContent c) => c?.text ?? "";

        public static void Label(Rect position, string text) => Record("label", text);
        public static void Label(Rect position, string text, GUIStyle style) => Record("label", text);
        public static void Label(Rect position, GUIContent content) => Record("label", TextOf(content));
        public static void Label(Rect position, GUIContent content, GUIStyle style) => Record("label", TextOf(content));
        public static void Label(Rect position, Texture image) { }
        public static void Box(Rect position, string text) => Record("label", text);
        public static void Box(Rect position, string text, GUIStyle style) => Record("label", text);
        public static void Box(Rect position, GUIContent content) => Record("label", TextOf(content));
        public static void Box(Rect position, GUIContent content, GUIStyle style) => Record("label", TextOf(content));
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
        public static bool Button(Rect position, string text) { Record("button", text); return Clicked(text); }
        public static bool Button(Rect position, string text, GUIStyle style) { Record("button", text); return Clicked(text); }
        public static bool Button(Rect position, GUIContent content) { Record("button", TextOf(content)); return Clicked(TextOf(content)); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { Record("button", TextOf(content)); return Clicked(TextOf(content)); }
        public static bool RepeatButton(Rect position, string text) => Button(position, text);
        public static bool Toggle(Rect position, bool value, string text) { Record("toggle", text, value); return Clicked(text) ? !value : value; }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) => Toggle(position, value, text);
        public static bool Toggle(Rect position, bool value, GUIContent content) => Toggle(position, value, TextOf(content));
        /// <summary>
        /// Returns the text unchanged, so typing never reaches the caller, and the sliders likewise
        /// keep their value.
        /// </summary>
        public static string TextField(Rect position, string text) { Record("input", text); return text; }
        public static string TextField(Rect position, string text, int maxLength) { Record("input", text); return text; }
        public static string TextField(Rect position, string text, GUIStyle style) { Record("input", text); return text; }
        public static string TextArea(Rect position, string text) { Record("input", text); return text; }
        public static string PasswordField(Rect position, string password, char maskChar) { Record("input", new string(maskChar, password?.Length ?? 0)); return password; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) => value;
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Record("label", text);
            // Calls the window function at once and returns the rect unchanged, where Unity calls
            // it separately for the window and returns the possibly dragged rect.
            func?.Invoke(id);
            return clientRect;
        }
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
        public static string GetNameOfFocusedControl() => "";

        public delegate void WindowFunction(int id);
    }

    public partial class GUILayout
    {
        static int s_AreaDepth;

        internal static void ResetAreas() { s_AreaDepth = 0; }

        public static GUILayoutOption Width(float width) => new GUILayoutOption("width", width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption("height", height);
        public static GUILayoutOption MinWidth(float minWidth) => new GUILayoutOption("minWidth", minWidth);
        public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption("maxWidth", maxWidth);
        public static GUILayoutOption MinHeight(float minHeight) => new GUILayoutOption("minHeight", minHeight);
        public static GUILayoutOption MaxHeight(float maxHeight) => new GUILayoutOption("maxHeight", maxHeight);
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption("expandWidth", expand);
        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption("expandHeight", expand);

        public static void BeginArea(Rect screenRect) { s_AreaDepth++; }
        public static void BeginArea(Rect screenRect, string text) { s_AreaDepth++; GUI.Record("label", text); }
        public static void BeginArea(Rect screenRect, GUIStyle style) { s_AreaDepth++; }
        public static void EndArea()
        {
            if (s_AreaDepth == 0) throw new ArgumentException("You are pushing more GUIClips than you are popping. Make sure they are balanced.");
            s_AreaDepth--;
        }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }

        public static void Label(string text, params GUILayoutOption[] options) => GUI.Record("label", text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Record("label", text);
        public static void Label(GUIContent content, params GUILayoutOption[] options) => GUI.Record("label", content?.text);
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Record("label", content?.text);
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) => GUI.Record("label", text);
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Record("label", text);
        public static bool Button(string text, params GUILayoutOption[] options) { GUI.Record("button", text); return GUI.Clicked(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("button", text); return GUI.Clicked(text); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => Button(content?.text ?? "", options);
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => Button(content?.text ?? "", options);
        public static bool RepeatButton(string text, params GUILayoutOption[] options) => Button(text, options);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            GUI.Record("toggle", text, value);
            return GUI.Clicked(text) ? !value : value;
        }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) => Toggle(value, text, options);
        public static string TextField(string text, params GUILayoutOption[] options) { GUI.Record("input", text); return text; }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { GUI.Record("input", text); return text; }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("input", text); return text; }
        public static string TextArea(string text, params GUILayoutOption[] options) { GUI.Record("input", text); return text; }
        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { GUI.Record("input", new string(maskChar, password?.Length ?? 0)); return password; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
        public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options) => value;
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                GUI.Record("button", texts[i]);
                // Every entry is recorded as a button clicked by its text, and with repeated texts
                // the first entry takes the click. SelectionGrid ignores its column count.
                if (GUI.Clicked(texts[i])) selected = i;
            }
            return selected;
        }
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) => Toolbar(selected, texts, options);
    }

    public partial class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        public static string systemCopyBuffer { get; set; } = "";
        /// <summary>
        /// Returns the point unchanged, where Unity applies the GUI matrix and the enclosing clip
        /// offsets.
        /// </summary>
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint) => guiPoint;
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) => screenPoint;
        /// <summary>
        /// Does nothing, so code after it keeps running, where Unity throws an exception that ends
        /// the GUI pass.
        /// </summary>
        public static void ExitGUI() { }
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }
}
