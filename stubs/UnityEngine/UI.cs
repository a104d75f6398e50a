// Stand-in for Unity's uGUI (Unity is not here: records instead of drawing): UnityEvent, Text, Image,
// Button, Slider, InputField and Canvas as plain components holding their state, and UISim, which
// carries out the input script's press / set / slide verbs and lists the visible texts for dump.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>Listeners added from code. They are kept outside the event's fields, so an Instantiate copy
	/// of a component starts with none, as in Unity (runtime listeners are not serialized).</summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> calls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();
		List<Delegate> Calls { get { return calls.GetValue(this, _ => new List<Delegate>()); } }

		protected void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
		protected void RemoveCall(Delegate call) { if (call != null) Calls.RemoveAll(d => d.Equals(call)); }
		protected Delegate[] Snapshot() { return Calls.ToArray(); }

		public void RemoveAllListeners() { Calls.Clear(); }
		/// <summary>Listeners added from code (Unity has no such count; handy for checks).</summary>
		public int GetListenerCount() { return Calls.Count; }
		public int GetPersistentEventCount() { return 0; }
		public string GetPersistentMethodName(int index) { throw new ArgumentOutOfRangeException("index"); }
		public override string ToString() { return base.ToString() + " " + GetType().FullName; }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public UnityEvent() { }
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }
		public void Invoke() { foreach (var d in Snapshot()) ((UnityAction)d)(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
		public void Invoke(T0 arg0) { foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (var d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>Base of the uGUI components.</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
		public bool IsDestroyed() { return this == null; }
	}
}

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	/// <summary>The root of a uGUI tree: settings only.</summary>
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public int sortingOrder;
		public float scaleFactor = 1f;
		public float planeDistance = 100f;
		public bool pixelPerfect;
		public bool overrideSorting;
		public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public void SetAllDirty() { }
		public void SetVerticesDirty() { }
		public void SetLayoutDirty() { }
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { color = targetColor; }
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable = true;
	}

	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public class Text : MaskableGraphic
	{
		string textValue = "";
		/// <summary>Never null: null is stored as "".</summary>
		public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public float lineSpacing = 1f;
		public bool supportRichText = true;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize = 10;
		public int resizeTextMaxSize = 40;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		public override string ToString() { return name + " (Text: " + textValue + ")"; }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

		float fillAmountValue = 1f;
		public Sprite sprite;
		public Sprite overrideSprite;
		public Type type;
		public FillMethod fillMethod = FillMethod.Radial360;
		public bool fillClockwise = true;
		public int fillOrigin;
		public bool fillCenter = true;
		public bool preserveAspect;
		/// <summary>Clamped to 0..1.</summary>
		public float fillAmount { get { return fillAmountValue; } set { fillAmountValue = value < 0f ? 0f : value > 1f ? 1f : value; } }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		/// <summary>interactable (no CanvasGroup here to switch it off).</summary>
		public virtual bool IsInteractable() { return interactable; }
		public virtual void Select() { }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent onClickValue = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return onClickValue; } set { onClickValue = value ?? new ButtonClickedEvent(); } }
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		float minValueField;
		float maxValueField = 1f;
		bool wholeNumbersField;
		float valueField;
		SliderEvent onValueChangedValue = new SliderEvent();

		public Direction direction;
		public RectTransform fillRect;
		public RectTransform handleRect;
		public SliderEvent onValueChanged { get { return onValueChangedValue; } set { onValueChangedValue = value ?? new SliderEvent(); } }

		public float minValue { get { return minValueField; } set { if (minValueField == value) return; minValueField = value; Set(valueField, true); } }
		public float maxValue { get { return maxValueField; } set { if (maxValueField == value) return; maxValueField = value; Set(valueField, true); } }
		public bool wholeNumbers { get { return wholeNumbersField; } set { if (wholeNumbersField == value) return; wholeNumbersField = value; Set(valueField, true); } }

		/// <summary>Clamped to minValue..maxValue (rounded with wholeNumbers); a change raises onValueChanged.</summary>
		public virtual float value
		{
			get { return wholeNumbersField ? (float)Math.Round((double)valueField) : valueField; }
			set { Set(value, true); }
		}

		public float normalizedValue
		{
			get { return minValueField == maxValueField ? 0f : (value - minValueField) / (maxValueField - minValueField); }
			set { value = minValueField + (maxValueField - minValueField) * (value < 0f ? 0f : value > 1f ? 1f : value); }
		}

		protected virtual void Set(float input, bool sendCallback)
		{
			float lo = Math.Min(minValueField, maxValueField), hi = Math.Max(minValueField, maxValueField);
			float v = input < lo ? lo : input > hi ? hi : input;
			if (wholeNumbersField) v = (float)Math.Round((double)v);
			if (valueField == v) return;
			valueField = v;
			if (sendCallback) onValueChangedValue.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

		string textValue = "";
		OnChangeEvent onValueChangedValue = new OnChangeEvent();
		SubmitEvent onEndEditValue = new SubmitEvent();

		public int characterLimit;
		public ContentType contentType;
		public LineType lineType;
		public bool readOnly;
		public char asteriskChar = '*';
		public Text textComponent;
		public Graphic placeholder;

		public OnChangeEvent onValueChanged { get { return onValueChangedValue; } set { onValueChangedValue = value ?? new OnChangeEvent(); } }
		/// <summary>Unity 5.0-5.2 name of onValueChanged (the same event).</summary>
		public OnChangeEvent onValueChange { get { return onValueChanged; } set { onValueChanged = value; } }
		public SubmitEvent onEndEdit { get { return onEndEditValue; } set { onEndEditValue = value ?? new SubmitEvent(); } }
		public bool isFocused { get { return false; } }
		public bool multiLine { get { return lineType != LineType.SingleLine; } }

		/// <summary>Cut to characterLimit; a change updates textComponent and raises onValueChanged.</summary>
		public string text
		{
			get { return textValue; }
			set
			{
				string v = Limit(value);
				if (v == textValue) return;
				textValue = v;
				UpdateLabel();
				onValueChangedValue.Invoke(textValue);
			}
		}

		string Limit(string v)
		{
			v = v ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (lineType == LineType.SingleLine) v = v.Replace("\r", "").Replace("\n", "");
			return v;
		}

		void UpdateLabel()
		{
			if (ReferenceEquals(textComponent, null)) return;
			textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin
				? new string(asteriskChar, textValue.Length) : textValue;
		}

		/// <summary>What the player typing text and leaving the field does: the text changes (onValueChanged)
		/// and the edit ends (onEndEdit).</summary>
		internal void TypeAndEndEdit(string typed)
		{
			textValue = Limit(typed);
			UpdateLabel();
			onValueChangedValue.Invoke(textValue);
			onEndEditValue.Invoke(textValue);
		}

		public void ActivateInputField() { }
		public void DeactivateInputField() { }
	}

	/// <summary>The input script's uGUI verbs (press, set, slide) and the text listing of dump.</summary>
	public static class UISim
	{
		static T Find<T>(string verb, string objectName) where T : Selectable
		{
			var go = GameObject.Find(objectName);
			if (go == null) { Console.WriteLine(verb + " " + objectName + ": no such active object"); return null; }
			var c = go.GetComponent<T>();
			if (c == null) { Console.WriteLine(verb + " " + objectName + ": no " + typeof(T).Name + " on it"); return null; }
			if (!c.enabled) { Console.WriteLine(verb + " " + objectName + ": " + typeof(T).Name + " disabled"); return null; }
			if (!c.IsInteractable()) { Console.WriteLine(verb + " " + objectName + ": not interactable"); return null; }
			return c;
		}

		static bool Run(Action action)
		{
			// Like the EventSystem, an exception in a listener is logged and the run goes on.
			try { action(); return true; }
			catch (Exception e) { Runtime.Log(e); return false; }
		}

		/// <summary>Clicks the Button on the active object of that name: invokes onClick when the button
		/// is enabled and interactable, else prints why not. True when it fired.</summary>
		public static bool Press(string objectName)
		{
			var b = Find<Button>("press", objectName);
			if (b == null) return false;
			return Run(() => b.onClick.Invoke());
		}

		/// <summary>Types into the InputField on the active object of that name: the text is set
		/// (onValueChanged) and the edit ends (onEndEdit).</summary>
		public static bool SetText(string objectName, string text)
		{
			var f = Find<InputField>("set", objectName);
			if (f == null) return false;
			if (f.readOnly) { Console.WriteLine("set " + objectName + ": read-only"); return false; }
			return Run(() => f.TypeAndEndEdit(text));
		}

		/// <summary>Moves the Slider on the active object of that name (value clamped; onValueChanged on change).</summary>
		public static bool Slide(string objectName, float value)
		{
			var s = Find<Slider>("slide", objectName);
			if (s == null) return false;
			return Run(() => s.value = value);
		}

		/// <summary>"-- UI --" then "name: text" for every active, enabled, non-empty Text, in scene order.</summary>
		public static string DumpTexts()
		{
			var sb = new StringBuilder("-- UI --");
			foreach (var t in Object.FindObjectsOfType<Text>())
			{
				if (!t.enabled || !t.gameObject.activeInHierarchy || t.text.Length == 0) continue;
				sb.Append('\n').Append(t.name).Append(": ").Append(GUIRecorder.Escape(t.text));
			}
			return sb.ToString();
		}
	}
}
