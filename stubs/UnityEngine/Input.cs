// Stand-in for Unity's Input (Unity is not here): keys, mouse buttons and axes come from the
// player's input script, a frame at a time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keys queued by Press, Release, Tap and Mouse reach the held, down and up sets at the next
	/// beginFrame, which also records one typed character. Every query reads those sets, and mouse
	/// buttons count as keys from Mouse0 upward.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly List<KeyValuePair<KeyCode, bool>> queued = new List<KeyValuePair<KeyCode, bool>>();
		static readonly List<KeyCode> tapped = new List<KeyCode>();
		static readonly List<KeyCode> releaseNext = new List<KeyCode>();
		static readonly List<KeyValuePair<string, string>> mouseMessages = new List<KeyValuePair<string, string>>();
		internal static KeyCode keyDownThisFrame;
		internal static char charThisFrame;

		public static Vector3 mousePosition = new Vector3(512, 384, 0);
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		/// <summary>
		/// Holds at most one character a frame and gives letters in lower case even with Shift
		/// held, unlike Unity, which returns every character typed that frame with its case.
		/// </summary>
		public static string inputString { get { return charThisFrame == '\0' ? "" : charThisFrame.ToString(); } }

		/// <summary>The input script: a key goes down (and stays held) at the next frame.</summary>
		public static void Press(KeyCode key) { queued.Add(new KeyValuePair<KeyCode, bool>(key, true)); }
		/// <summary>The input script: a key comes up at the next frame.</summary>
		public static void Release(KeyCode key) { queued.Add(new KeyValuePair<KeyCode, bool>(key, false)); }
		/// <summary>The input script: down at the next frame, up the frame after.</summary>
		public static void Tap(KeyCode key) { Press(key); tapped.Add(key); }
		public static void Mouse(int button, bool isDown) { if (isDown) Press(KeyCode.Mouse0 + button); else Release(KeyCode.Mouse0 + button); }
		/// <summary>The input script: OnMouseUp/OnMouseEnter/OnMouseExit for the named object at the next frame.</summary>
		public static void MouseMessage(string objectName, string message) { mouseMessages.Add(new KeyValuePair<string, string>(objectName, message)); }

		internal static void reset() { held.Clear(); down.Clear(); up.Clear(); queued.Clear(); tapped.Clear(); releaseNext.Clear(); mouseMessages.Clear(); keyDownThisFrame = KeyCode.None; charThisFrame = '\0'; }

		internal static void beginFrame()
		{
			down.Clear(); up.Clear();
			keyDownThisFrame = KeyCode.None; charThisFrame = '\0';
			foreach (var k in releaseNext) if (held.Remove(k)) up.Add(k);
			releaseNext.Clear();
			foreach (var kv in queued)
			{
				if (kv.Value) { if (held.Add(kv.Key)) down.Add(kv.Key); if (kv.Key < KeyCode.Mouse0) { keyDownThisFrame = kv.Key; charThisFrame = character(kv.Key); } }
				else if (held.Remove(kv.Key)) up.Add(kv.Key);
			}
			queued.Clear();
			releaseNext.AddRange(tapped);
			tapped.Clear();
		}

		static char character(KeyCode k)
		{
			if (k == KeyCode.Return || k == KeyCode.KeypadEnter) return '\n';
			if (k == KeyCode.Tab) return '\t';
			if (k == KeyCode.Space) return ' ';
			if (k >= KeyCode.A && k <= KeyCode.Z) return (char)('a' + (k - KeyCode.A));
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return (char)('0' + (k - KeyCode.Alpha0));
			return '\0';
		}

		internal static void deliverMouseMessages()
		{
			var list = mouseMessages.ToArray();
			mouseMessages.Clear();
			foreach (var kv in list)
			{
				var go = GameObject.Find(kv.Key);
				if (go == null) { Debug.LogWarning(kv.Value + ": no active object named " + kv.Key); continue; }
				go.SendMessage(kv.Value, SendMessageOptions.DontRequireReceiver);
			}
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(named(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(named(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(named(name)); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

		static KeyCode named(string name)
		{
			switch (name.ToLowerInvariant())
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "space": return KeyCode.Space;
				case "return": case "enter": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
				case "tab": return KeyCode.Tab;
			}
			KeyCode k;
			// A name that matches nothing gives KeyCode.None, so the string forms of GetKey answer
			// false, unlike Unity, which throws an ArgumentException for an unknown key name.
			return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
		}

		static bool any(params KeyCode[] keys) { foreach (var k in keys) if (held.Contains(k)) return true; return false; }
		static bool anyDown(params KeyCode[] keys) { foreach (var k in keys) if (down.Contains(k)) return true; return false; }

		/// <summary>
		/// Returns the raw -1, 0 or 1 with no smoothing, unlike Unity, whose GetAxis eases keyboard
		/// axes toward their target over several frames.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal": return (any(KeyCode.D, KeyCode.RightArrow) ? 1f : 0f) - (any(KeyCode.A, KeyCode.LeftArrow) ? 1f : 0f);
				case "Vertical": return (any(KeyCode.W, KeyCode.UpArrow) ? 1f : 0f) - (any(KeyCode.S, KeyCode.DownArrow) ? 1f : 0f);
				case "Fire1": return any(KeyCode.Mouse0, KeyCode.LeftControl) ? 1f : 0f;
				case "Fire2": return any(KeyCode.Mouse1, KeyCode.LeftAlt) ? 1f : 0f;
				case "Jump": return any(KeyCode.Space) ? 1f : 0f;
				// An axis name outside these five gives 0 here, while Unity throws an
				// ArgumentException for an axis that is not set up.
				default: return 0f;
			}
		}
		public static bool GetButton(string buttonName) { return GetAxisRaw(buttonName) != 0f; }
		public static bool GetButtonDown(string buttonName)
		{
			switch (buttonName)
			{
				case "Fire1": return anyDown(KeyCode.Mouse0, KeyCode.LeftControl);
				case "Fire2": return anyDown(KeyCode.Mouse1, KeyCode.LeftAlt);
				case "Jump": return anyDown(KeyCode.Space);
				default: return false;
			}
		}
	}
}
