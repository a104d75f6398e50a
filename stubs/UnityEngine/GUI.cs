// Stand-in for Unity's IMGUI (Unity is not here: records instead of drawing): GUI, GUILayout,
// GUIStyle, GUISkin, GUIContent, Event and friends. Each frame's OnGUI calls form one pass that
// GUIRecorder writes down (labels, buttons, text fields, boxes, textures); buttons and text fields
// answer from the player's input script (click CAPTION[#N], type N TEXT).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
		Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, DragExited = 15, Ignore = 11, Used = 12,
		ValidateCommand = 13, ExecuteCommand = 14, ContextClick = 16,
	}

	[Flags]
	public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }
	public enum TextClipping { Overflow, Clip }

	/// <summary>A font asset: a name and a size, nothing to render.</summary>
	public class Font : Object
	{
		public int fontSize;
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	/// <summary>The event OnGUI is answering: one a pass (KeyDown when a key went down this frame, else Repaint).</summary>
	public sealed class Event
	{
		static Event currentEvent = new Event { type = EventType.Layout };
		/// <summary>
		/// Never null here: setting null gives a new Layout event, where Unity's Event.current is
		/// null outside OnGUI.
		/// </summary>
		public static Event current { get { return currentEvent; } set { currentEvent = value ?? new Event { type = EventType.Layout }; } }

		public EventType type;
		public KeyCode keyCode;
		public char character;
		public Vector2 mousePosition;
		public Vector2 delta;
		public int button;
		public int clickCount;
		public EventModifiers modifiers;
		public string commandName = "";

		public Event() { }
		public Event(Event other)
		{
			type = other.type; keyCode = other.keyCode; character = other.character; mousePosition = other.mousePosition;
			delta = other.delta; button = other.button; clickCount = other.clickCount; modifiers = other.modifiers; commandName = other.commandName;
		}

		/// <summary>
		/// The same as type here, so it reads Used after Use; Unity's rawType keeps the type the
		/// event had before Use.
		/// </summary>
		public EventType rawType { get { return type; } }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }
		public bool shift { get { return (modifiers & EventModifiers.Shift) != 0; } }
		public bool control { get { return (modifiers & EventModifiers.Control) != 0; } }
		public bool alt { get { return (modifiers & EventModifiers.Alt) != 0; } }
		public bool command { get { return (modifiers & EventModifiers.Command) != 0; } }
		public void Use() { type = EventType.Used; }
		/// <summary>
		/// The key string is ignored here, so the event has no keyCode, character or modifiers,
		/// where Unity parses them from the string.
		/// </summary>
		public static Event KeyboardEvent(string key) { return new Event { type = EventType.KeyDown }; }
		public override string ToString() { return "Event:" + type + (isKey ? " " + keyCode : ""); }
	}

	public class GUIContent
	{
		public static GUIContent none = new GUIContent("");

		string textValue = "";
		string tooltipValue = "";
		public string text { get { return textValue; } set { textValue = value ?? ""; } }
		public string tooltip { get { return tooltipValue; } set { tooltipValue = value ?? ""; } }
		public Texture image;

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { if (src != null) { text = src.text; image = src.image; tooltip = src.tooltip; } }
	}

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
		public Rect Add(Rect rect) { return new Rect(rect.x - left, rect.y - top, rect.width + horizontal, rect.height + vertical); }
		public Rect Remove(Rect rect) { return new Rect(rect.x + left, rect.y + top, rect.width - horizontal, rect.height - vertical); }
		internal RectOffset Copy() { return new RectOffset(left, right, top, bottom); }
		public override string ToString() { return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")"; }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
		public Texture2D[] scaledBackgrounds = new Texture2D[0];
		internal GUIStyleState Copy() { return new GUIStyleState { background = background, textColor = textColor, scaledBackgrounds = (Texture2D[])scaledBackgrounds.Clone() }; }
	}

	public sealed class GUILayoutOption
	{
		public enum Kind { Width, Height, MinWidth, MaxWidth, MinHeight, MaxHeight, ExpandWidth, ExpandHeight }
		public readonly Kind kind;
		public readonly float value;
		internal GUILayoutOption(Kind kind, float value) { this.kind = kind; this.value = value; }
	}

	[Serializable]
	public class GUIStyle
	{
		static GUIStyle noneStyle;
		public static GUIStyle none { get { return noneStyle ?? (noneStyle = new GUIStyle { name = "none" }); } }

		GUIStyleState normalState = new GUIStyleState(), hoverState = new GUIStyleState(), activeState = new GUIStyleState(), focusedState = new GUIStyleState();
		GUIStyleState onNormalState = new GUIStyleState(), onHoverState = new GUIStyleState(), onActiveState = new GUIStyleState(), onFocusedState = new GUIStyleState();
		RectOffset borderValue = new RectOffset(), marginValue = new RectOffset(), paddingValue = new RectOffset(), overflowValue = new RectOffset();
		string nameValue = "";

		public string name { get { return nameValue; } set { nameValue = value ?? ""; } }
		public GUIStyleState normal { get { return normalState; } set { normalState = value ?? new GUIStyleState(); } }
		public GUIStyleState hover { get { return hoverState; } set { hoverState = value ?? new GUIStyleState(); } }
		public GUIStyleState active { get { return activeState; } set { activeState = value ?? new GUIStyleState(); } }
		public GUIStyleState focused { get { return focusedState; } set { focusedState = value ?? new GUIStyleState(); } }
		public GUIStyleState onNormal { get { return onNormalState; } set { onNormalState = value ?? new GUIStyleState(); } }
		public GUIStyleState onHover { get { return onHoverState; } set { onHoverState = value ?? new GUIStyleState(); } }
		public GUIStyleState onActive { get { return onActiveState; } set { onActiveState = value ?? new GUIStyleState(); } }
		public GUIStyleState onFocused { get { return onFocusedState; } set { onFocusedState = value ?? new GUIStyleState(); } }
		public RectOffset border { get { return borderValue; } set { borderValue = value ?? new RectOffset(); } }
		public RectOffset margin { get { return marginValue; } set { marginValue = value ?? new RectOffset(); } }
		public RectOffset padding { get { return paddingValue; } set { paddingValue = value ?? new RectOffset(); } }
		public RectOffset overflow { get { return overflowValue; } set { overflowValue = value ?? new RectOffset(); } }

		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText = true;
		public TextClipping clipping;
		public ImagePosition imagePosition;
		public Vector2 contentOffset;
		public float fixedWidth;
		public float fixedHeight;
		public bool stretchWidth = true;
		public bool stretchHeight;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name;
			normalState = other.normalState.Copy(); hoverState = other.hoverState.Copy(); activeState = other.activeState.Copy(); focusedState = other.focusedState.Copy();
			onNormalState = other.onNormalState.Copy(); onHoverState = other.onHoverState.Copy(); onActiveState = other.onActiveState.Copy(); onFocusedState = other.onFocusedState.Copy();
			borderValue = other.borderValue.Copy(); marginValue = other.marginValue.Copy(); paddingValue = other.paddingValue.Copy(); overflowValue = other.overflowValue.Copy();
			font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap;
			richText = other.richText; clipping = other.clipping; imagePosition = other.imagePosition; contentOffset = other.contentOffset;
			fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
		}

		/// <summary>Height of one line: the font size (13 when unset), as a plain estimate.</summary>
		public float lineHeight { get { return fontSize > 0 ? fontSize : 13; } }

		/// <summary>A rough size: 0.6 em a character on the widest line, one line height a line, plus padding.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content == null ? "" : content.text;
			string[] lines = text.Split('\n');
			int widest = 0;
			foreach (var l in lines) widest = Math.Max(widest, l.Length);
			float w = fixedWidth > 0 ? fixedWidth : widest * lineHeight * 0.6f + padding.horizontal;
			float h = fixedHeight > 0 ? fixedHeight : lines.Length * lineHeight + padding.vertical;
			return new Vector2(w, h);
		}
		/// <summary>
		/// width is ignored, so word wrapping is not allowed for; Unity's CalcHeight wraps the text
		/// to that width when the style has wordWrap.
		/// </summary>
		public float CalcHeight(GUIContent content, float width) { return CalcSize(content).y; }

		public static implicit operator GUIStyle(string styleName) { return GUI.skin.GetStyle(styleName); }
		public override string ToString() { return "GUIStyle '" + name + "'"; }
	}

	public sealed class GUISettings
	{
		public bool doubleClickSelectsWord = true;
		public bool tripleClickSelectsLine = true;
		public Color cursorColor = Color.white;
		public float cursorFlashSpeed = -1f;
		public Color selectionColor = new Color(0.5f, 0.5f, 1f, 1f);
	}

	/// <summary>A skin asset. A new skin has every built-in style non-null and one custom style.</summary>
	public class GUISkin : ScriptableObject
	{
		public Font font;
		GUIStyle[] customStylesValue = { new GUIStyle { name = "custom" } };
		GUISettings settingsValue = new GUISettings();
		readonly Dictionary<string, GUIStyle> builtIn = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		static readonly string[] BuiltInNames =
		{
			"box", "button", "toggle", "label", "textfield", "textarea", "window",
			"horizontalslider", "horizontalsliderthumb", "verticalslider", "verticalsliderthumb",
			"horizontalscrollbar", "horizontalscrollbarthumb", "horizontalscrollbarleftbutton", "horizontalscrollbarrightbutton",
			"verticalscrollbar", "verticalscrollbarthumb", "verticalscrollbarupbutton", "verticalscrollbardownbutton", "scrollview",
		};

		public GUISkin()
		{
			foreach (var n in BuiltInNames) builtIn[n] = new GUIStyle { name = n };
			builtIn["textfield"].wordWrap = false;
			builtIn["textarea"].wordWrap = true;
			builtIn["label"].wordWrap = true;
		}

		GUIStyle get(string n) { return builtIn[n]; }
		void set(string n, GUIStyle s) { builtIn[n] = s ?? new GUIStyle { name = n }; }

		public GUIStyle box { get { return get("box"); } set { set("box", value); } }
		public GUIStyle button { get { return get("button"); } set { set("button", value); } }
		public GUIStyle toggle { get { return get("toggle"); } set { set("toggle", value); } }
		public GUIStyle label { get { return get("label"); } set { set("label", value); } }
		public GUIStyle textField { get { return get("textfield"); } set { set("textfield", value); } }
		public GUIStyle textArea { get { return get("textarea"); } set { set("textarea", value); } }
		public GUIStyle window { get { return get("window"); } set { set("window", value); } }
		public GUIStyle horizontalSlider { get { return get("horizontalslider"); } set { set("horizontalslider", value); } }
		public GUIStyle horizontalSliderThumb { get { return get("horizontalsliderthumb"); } set { set("horizontalsliderthumb", value); } }
		public GUIStyle verticalSlider { get { return get("verticalslider"); } set { set("verticalslider", value); } }
		public GUIStyle verticalSliderThumb { get { return get("verticalsliderthumb"); } set { set("verticalsliderthumb", value); } }
		public GUIStyle horizontalScrollbar { get { return get("horizontalscrollbar"); } set { set("horizontalscrollbar", value); } }
		public GUIStyle horizontalScrollbarThumb { get { return get("horizontalscrollbarthumb"); } set { set("horizontalscrollbarthumb", value); } }
		public GUIStyle horizontalScrollbarLeftButton { get { return get("horizontalscrollbarleftbutton"); } set { set("horizontalscrollbarleftbutton", value); } }
		public GUIStyle horizontalScrollbarRightButton { get { return get("horizontalscrollbarrightbutton"); } set { set("horizontalscrollbarrightbutton", value); } }
		public GUIStyle verticalScrollbar { get { return get("verticalscrollbar"); } set { set("verticalscrollbar", value); } }
		public GUIStyle verticalScrollbarThumb { get { return get("verticalscrollbarthumb"); } set { set("verticalscrollbarthumb", value); } }
		public GUIStyle verticalScrollbarUpButton { get { return get("verticalscrollbarupbutton"); } set { set("verticalscrollbarupbutton", value); } }
		public GUIStyle verticalScrollbarDownButton { get { return get("verticalscrollbardownbutton"); } set { set("verticalscrollbardownbutton", value); } }
		public GUIStyle scrollView { get { return get("scrollview"); } set { set("scrollview", value); } }

		public GUIStyle[] customStyles { get { return customStylesValue; } set { customStylesValue = value ?? new GUIStyle[0]; } }
		public GUISettings settings { get { return settingsValue; } }

		/// <summary>The built-in or custom style of that name (case ignored). Unity would warn and hand back
		/// GUIStyle.none for an unknown name; here a blank style of that name is added to customStyles, so a
		/// placeholder skin answers every name a script asks for.</summary>
		public GUIStyle GetStyle(string styleName)
		{
			var s = FindStyle(styleName);
			if (s != null) return s;
			s = new GUIStyle { name = styleName ?? "" };
			var list = new List<GUIStyle>(customStylesValue) { s };
			customStylesValue = list.ToArray();
			return s;
		}

		/// <summary>The built-in or custom style of that name (case ignored), or null.</summary>
		public GUIStyle FindStyle(string styleName)
		{
			if (styleName == null) return null;
			GUIStyle s;
			if (builtIn.TryGetValue(styleName, out s)) return s;
			foreach (var c in customStylesValue)
				if (c != null && string.Equals(c.name, styleName, StringComparison.OrdinalIgnoreCase)) return c;
			return null;
		}
	}

	/// <summary>Records each frame's IMGUI pass and answers buttons and text fields from the input script.</summary>
	public static class GUIRecorder
	{
		sealed class PendingClick { public string caption; public int nth; public int seen; }
		sealed class PendingType { public int n; public string text; }

		static readonly List<PendingClick> queuedClicks = new List<PendingClick>();
		static readonly List<PendingType> queuedTypes = new List<PendingType>();
		static List<PendingClick> passClicks = new List<PendingClick>();
		static List<PendingType> passTypes = new List<PendingType>();
		static List<string> entries = new List<string>();
		static List<string> lastPass = new List<string>();
		static int buttonCount, fieldCount;
		static bool inPass;
		internal static string focusedControl = "";
		internal static string nextControlName;

		/// <summary>Entries of the last completed pass, in drawing order.</summary>
		public static List<string> LastPass { get { return lastPass; } }
		/// <summary>Entries of the pass in progress (or, between passes, of the last one).</summary>
		public static List<string> CurrentPass { get { return inPass ? entries : lastPass; } }
		public static bool InPass { get { return inPass; } }

		/// <summary>Starts the frame's pass: resets GUI state (not the keyboard focus) and makes the event.</summary>
		public static void BeginPass(KeyCode keyDown, char character)
		{
			GUI.ResetState();
			// One event a pass: KeyDown when a key or character came this frame, else Repaint.
			// Unity runs OnGUI several times a frame, starting with Layout and adding mouse
			// events, so code that acts only on Layout or mouse events never runs here.
			Event.current = keyDown != KeyCode.None || character != '\0'
				? new Event { type = EventType.KeyDown, keyCode = keyDown, character = character }
				: new Event { type = EventType.Repaint };
			entries = new List<string>();
			buttonCount = 0;
			fieldCount = 0;
			nextControlName = null;
			passClicks = new List<PendingClick>(queuedClicks);
			passTypes = new List<PendingType>(queuedTypes);
			queuedClicks.Clear();
			queuedTypes.Clear();
			inPass = true;
		}

		/// <summary>Optional, before each script's OnGUI: Unity starts every OnGUI with the default skin,
		/// GUI.changed false and GUI.enabled true.</summary>
		public static void BeginScript()
		{
			GUI.skin = null;
			GUI.changed = false;
			GUI.enabled = true;
			GUI.color = Color.white;
			GUI.backgroundColor = Color.white;
			GUI.contentColor = Color.white;
			GUI.depth = 0;
			nextControlName = null;
		}

		/// <summary>Ends the pass: keeps its entries as LastPass and drops the clicks and typing nobody took.</summary>
		public static void EndPass()
		{
			foreach (var c in passClicks) Console.WriteLine("click " + ClickName(c.caption, c.nth) + ": no such button");
			foreach (var t in passTypes) Console.WriteLine("type " + t.n + ": no such text field");
			passClicks.Clear();
			passTypes.Clear();
			lastPass = entries;
			inPass = false;
			Event.current = new Event { type = EventType.Layout };
		}

		/// <summary>Queues a click for the next pass on the nth (1-based) button whose caption equals caption.</summary>
		public static void Click(string caption, int nth)
		{
			queuedClicks.Add(new PendingClick { caption = caption ?? "", nth = nth < 1 ? 1 : nth });
		}

		public static void Click(string caption) { Click(caption, 1); }

		/// <summary>Queues text for the nth (1-based) text field (TextField, PasswordField, TextArea) of the next pass.</summary>
		public static void Type(int n, string text)
		{
			queuedTypes.Add(new PendingType { n = n, text = text ?? "" });
		}

		/// <summary>The last completed pass under a "-- GUI --" header.</summary>
		public static string Dump()
		{
			var sb = new StringBuilder("-- GUI --");
			foreach (var e in lastPass) sb.Append('\n').Append(e);
			return sb.ToString();
		}

		/// <summary>Forgets queued input, focus and recorded passes (a fresh run in the same process).</summary>
		public static void Reset()
		{
			queuedClicks.Clear(); queuedTypes.Clear(); passClicks.Clear(); passTypes.Clear();
			entries = new List<string>(); lastPass = new List<string>();
			buttonCount = 0; fieldCount = 0; inPass = false;
			focusedControl = ""; nextControlName = null;
			GUI.ResetState();
			Event.current = null;
		}

		static string ClickName(string caption, int nth) { return nth > 1 ? caption + "#" + nth : caption; }

		internal static string Escape(string s)
		{
			if (s == null) return "";
			return s.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
		}

		/// <summary>What a button answers to: its text, else its tooltip, else its image's name.</summary>
		internal static string Caption(GUIContent c)
		{
			if (c == null) return "";
			if (c.text.Length > 0) return c.text;
			if (c.tooltip.Length > 0) return c.tooltip;
			if (!ReferenceEquals(c.image, null)) return c.image.name ?? "";
			return "";
		}

		static string TakeName()
		{
			string n = nextControlName;
			nextControlName = null;
			return n;
		}

		internal static void Label(GUIContent c)
		{
			if (c == null) return;
			if (c.text.Length > 0) entries.Add(Escape(c.text));
			else if (!ReferenceEquals(c.image, null)) entries.Add("texture");
		}

		internal static void Box(GUIContent c)
		{
			if (c == null) { entries.Add("[box]"); return; }
			if (c.text.Length > 0) entries.Add("[box] " + Escape(c.text));
			else if (!ReferenceEquals(c.image, null)) entries.Add("[box] texture");
			else entries.Add("[box]");
		}

		internal static void Texture(Texture t)
		{
			if (!ReferenceEquals(t, null)) entries.Add("texture");
		}

		internal static bool Button(GUIContent c)
		{
			TakeName();
			int number = ++buttonCount;
			string caption = Caption(c);
			bool enabled = GUI.enabled;
			entries.Add("[b" + number + "] " + (caption.Length > 0 ? Escape(caption) : "(blank)") + (enabled ? "" : " (disabled)"));
			// Every queued click of this caption counts the button; the first to reach its nth takes it.
			PendingClick taken = null;
			foreach (var pc in passClicks)
				if (pc.caption == caption && ++pc.seen == pc.nth && taken == null) taken = pc;
			// A button answers true only to a queued click matched in this pass, never to the
			// mouse as in Unity; with click OK#2 queued, the first OK button returns false and the
			// second returns true if GUI.enabled.
			if (taken == null) return false;
			passClicks.Remove(taken);
			if (!enabled)
			{
				Console.WriteLine("click " + ClickName(taken.caption, taken.nth) + ": disabled");
				return false;
			}
			GUI.changed = true;
			return true;
		}

		internal static string Field(string text, int maxLength, char mask)
		{
			string name = TakeName();
			int number = ++fieldCount;
			string value = text ?? "";
			bool enabled = GUI.enabled;
			for (int i = 0; i < passTypes.Count; i++)
			{
				if (passTypes[i].n != number) continue;
				var pt = passTypes[i];
				passTypes.RemoveAt(i);
				if (!enabled) { Console.WriteLine("type " + number + ": disabled"); break; }
				// The queued text replaces the field's whole value in one step, not key by key as
				// in Unity, and is then cut to maxLength: typing abcdef into a field of maxLength
				// 4 gives abcd.
				value = pt.text;
				if (maxLength >= 0 && value.Length > maxLength) value = value.Substring(0, maxLength);
				focusedControl = name ?? "";
				GUI.changed = true;
				break;
			}
			string shown = mask != '\0' ? new string(mask, value.Length) : value;
			var sb = new StringBuilder("[f").Append(number);
			if (!string.IsNullOrEmpty(name)) sb.Append(' ').Append(name);
			sb.Append("] \"").Append(Escape(shown)).Append('"');
			if (!enabled) sb.Append(" (disabled)");
			else if (!string.IsNullOrEmpty(name) && name == focusedControl) sb.Append(" (focused)");
			entries.Add(sb.ToString());
			return value;
		}
	}

	/// <summary>Immediate-mode GUI with explicit rects; the rects are ignored, the calls are recorded.</summary>
	public static class GUI
	{
		static GUISkin defaultSkin;
		static GUISkin currentSkin;

		internal static GUISkin DefaultSkin { get { return defaultSkin ?? (defaultSkin = new GUISkin { name = "Default Skin" }); } }

		public static GUISkin skin
		{
			get { return currentSkin ?? DefaultSkin; }
			set { currentSkin = ReferenceEquals(value, null) ? null : value; }
		}
		public static bool enabled = true;
		public static bool changed;
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static int depth;
		static string tooltipValue = "";
		/// <summary>
		/// Only what a script sets: nothing here fills in the tooltip of the control under the
		/// mouse, as Unity does.
		/// </summary>
		public static string tooltip { get { return tooltipValue; } set { tooltipValue = value ?? ""; } }

		internal static void ResetState()
		{
			currentSkin = null;
			enabled = true;
			changed = false;
			color = Color.white;
			backgroundColor = Color.white;
			contentColor = Color.white;
			depth = 0;
			tooltipValue = "";
		}

		static GUIContent C(string text) { return new GUIContent(text); }
		static GUIContent C(Texture image) { return new GUIContent(image); }

		public static void Label(Rect position, string text) { GUIRecorder.Label(C(text)); }
		public static void Label(Rect position, Texture image) { GUIRecorder.Label(C(image)); }
		public static void Label(Rect position, GUIContent content) { GUIRecorder.Label(content); }
		public static void Label(Rect position, string text, GUIStyle style) { GUIRecorder.Label(C(text)); }
		public static void Label(Rect position, Texture image, GUIStyle style) { GUIRecorder.Label(C(image)); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { GUIRecorder.Label(content); }

		public static void Box(Rect position, string text) { GUIRecorder.Box(C(text)); }
		public static void Box(Rect position, Texture image) { GUIRecorder.Box(C(image)); }
		public static void Box(Rect position, GUIContent content) { GUIRecorder.Box(content); }
		public static void Box(Rect position, string text, GUIStyle style) { GUIRecorder.Box(C(text)); }
		public static void Box(Rect position, Texture image, GUIStyle style) { GUIRecorder.Box(C(image)); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { GUIRecorder.Box(content); }

		public static bool Button(Rect position, string text) { return GUIRecorder.Button(C(text)); }
		public static bool Button(Rect position, Texture image) { return GUIRecorder.Button(C(image)); }
		public static bool Button(Rect position, GUIContent content) { return GUIRecorder.Button(content); }
		public static bool Button(Rect position, string text, GUIStyle style) { return GUIRecorder.Button(C(text)); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return GUIRecorder.Button(C(image)); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return GUIRecorder.Button(content); }

		public static string TextField(Rect position, string text) { return GUIRecorder.Field(text, -1, '\0'); }
		public static string TextField(Rect position, string text, int maxLength) { return GUIRecorder.Field(text, maxLength, '\0'); }
		public static string TextField(Rect position, string text, GUIStyle style) { return GUIRecorder.Field(text, -1, '\0'); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return GUIRecorder.Field(text, maxLength, '\0'); }

		public static string PasswordField(Rect position, string password, char maskChar) { return GUIRecorder.Field(password, -1, maskChar); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return GUIRecorder.Field(password, maxLength, maskChar); }
		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return GUIRecorder.Field(password, -1, maskChar); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) { return GUIRecorder.Field(password, maxLength, maskChar); }

		public static string TextArea(Rect position, string text) { return GUIRecorder.Field(text, -1, '\0'); }
		public static string TextArea(Rect position, string text, int maxLength) { return GUIRecorder.Field(text, maxLength, '\0'); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return GUIRecorder.Field(text, -1, '\0'); }
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return GUIRecorder.Field(text, maxLength, '\0'); }

		public static void DrawTexture(Rect position, Texture image) { GUIRecorder.Texture(image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { GUIRecorder.Texture(image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { GUIRecorder.Texture(image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { GUIRecorder.Texture(image); }

		/// <summary>Names the next button or text field (for FocusControl and GetNameOfFocusedControl).</summary>
		public static void SetNextControlName(string name) { GUIRecorder.nextControlName = name; }
		/// <summary>Gives the keyboard focus to the control of that name ("" takes it away).</summary>
		public static void FocusControl(string name) { GUIRecorder.focusedControl = name ?? ""; }
		public static string GetNameOfFocusedControl() { return GUIRecorder.focusedControl; }
		/// <summary>No windows here; the control focus is left alone.</summary>
		public static void UnfocusWindow() { }
	}

	/// <summary>Automatic-layout GUI: nothing is laid out, the calls are recorded like GUI's.</summary>
	public static class GUILayout
	{
		static GUIContent C(string text) { return new GUIContent(text); }
		static GUIContent C(Texture image) { return new GUIContent(image); }

		public static void Label(string text, params GUILayoutOption[] options) { GUIRecorder.Label(C(text)); }
		public static void Label(Texture image, params GUILayoutOption[] options) { GUIRecorder.Label(C(image)); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { GUIRecorder.Label(content); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUIRecorder.Label(C(text)); }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { GUIRecorder.Label(C(image)); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUIRecorder.Label(content); }

		public static void Box(string text, params GUILayoutOption[] options) { GUIRecorder.Box(C(text)); }
		public static void Box(Texture image, params GUILayoutOption[] options) { GUIRecorder.Box(C(image)); }
		public static void Box(GUIContent content, params GUILayoutOption[] options) { GUIRecorder.Box(content); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUIRecorder.Box(C(text)); }
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { GUIRecorder.Box(C(image)); }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUIRecorder.Box(content); }

		public static bool Button(string text, params GUILayoutOption[] options) { return GUIRecorder.Button(C(text)); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return GUIRecorder.Button(C(image)); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUIRecorder.Button(content); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUIRecorder.Button(C(text)); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return GUIRecorder.Button(C(image)); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUIRecorder.Button(content); }

		public static string TextField(string text, params GUILayoutOption[] options) { return GUIRecorder.Field(text, -1, '\0'); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUIRecorder.Field(text, maxLength, '\0'); }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUIRecorder.Field(text, -1, '\0'); }
		public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUIRecorder.Field(text, maxLength, '\0'); }

		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return GUIRecorder.Field(password, -1, maskChar); }
		public static string PasswordField(string password, char maskChar, int maxLength, params GUILayoutOption[] options) { return GUIRecorder.Field(password, maxLength, maskChar); }
		public static string PasswordField(string password, char maskChar, GUIStyle style, params GUILayoutOption[] options) { return GUIRecorder.Field(password, -1, maskChar); }
		public static string PasswordField(string password, char maskChar, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUIRecorder.Field(password, maxLength, maskChar); }

		public static string TextArea(string text, params GUILayoutOption[] options) { return GUIRecorder.Field(text, -1, '\0'); }
		public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) { return GUIRecorder.Field(text, maxLength, '\0'); }
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return GUIRecorder.Field(text, -1, '\0'); }
		public static string TextArea(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUIRecorder.Field(text, maxLength, '\0'); }

		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginHorizontal(Texture image, GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }

		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginVertical(Texture image, GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }

		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, string text) { }
		public static void BeginArea(Rect screenRect, Texture image) { }
		public static void BeginArea(Rect screenRect, GUIContent content) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
		public static void BeginArea(Rect screenRect, Texture image, GUIStyle style) { }
		public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style) { }
		public static void EndArea() { }

		/// <summary>
		/// The position comes back unchanged because nothing scrolls here, where Unity returns the
		/// position moved by the user's scrolling.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Kind.MinWidth, minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(GUILayoutOption.Kind.MaxWidth, maxWidth); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(GUILayoutOption.Kind.MinHeight, minHeight); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(GUILayoutOption.Kind.MaxHeight, maxHeight); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandWidth, expand ? 1 : 0); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandHeight, expand ? 1 : 0); }
	}
}
