// Stand-in for Unity's object model (Unity is not here): Object, GameObject, Component, Behaviour,
// MonoBehaviour and ScriptableObject as plain objects kept in the running scene's registry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// These are plain objects: each GameObject registers itself with Runtime when built and starts
	/// with its Transform as its first component. Destruction, activation changes, enabling,
	/// coroutines, messages and invokes are handed to Runtime. Equality treats a destroyed Object
	/// as equal to null, and scene searches walk Runtime.SceneObjects and skip inactive objects.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		string objectName = "";
		internal bool destroyed;
		public HideFlags hideFlags;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float delay) { if (!IsNull(obj)) Runtime.QueueDestroy(obj, delay); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Runtime.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.persistent = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Runtime.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (var c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only calls the parameterless constructor and needs the new() constraint, whereas Unity's
		/// CreateInstance takes any ScriptableObject type and also calls its Awake and OnEnable.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		internal bool persistent;
		internal int sceneGeneration;
		string tagValue = "Untagged";
		Transform transformValue;

		public int layer;
		public bool isStatic;
		/// <summary>
		/// Accepts any string, unlike Unity, which rejects a tag that is not defined in the tag
		/// manager.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value; } }
		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = components.Contains(typeof(RectTransform));
			transformValue = rect ? new RectTransform() : new Transform();
			transformValue.attach(this);
			this.components.Add(transformValue);
			Runtime.Register(this);
			foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		internal void attachClonedComponent(Component c) { c.attach(this); components.Add(c); }

		internal void replaceTransform(Transform t)
		{
			var old = transformValue;
			t.attach(this);
			t.copyHierarchyFrom(old);
			components[components.IndexOf(old)] = t;
			transformValue = t;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			// Every shape other than a sphere gets a BoxCollider, and no mesh is assigned to the
			// MeshFilter. Unity gives capsules and cylinders a CapsuleCollider, planes and quads a
			// MeshCollider, and fills in the mesh.
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>(); else go.AddComponent<BoxCollider>();
			return go;
		}

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset) return false;
				for (var t = transform; t != null; t = t.parentValue) if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool GetActive() { return activeSelfValue; }
		public void SetActiveRecursively(bool state)
		{
			foreach (var t in transform.allInHierarchy()) t.gameObject.SetActive(state);
		}
		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			bool now = activeInHierarchy;
			if (was != now) Runtime.ActivationChanged(this, now);
		}

		public bool CompareTag(string t) { return tagValue == t; }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			if (type == typeof(RectTransform))
			{
				if (!(transform is RectTransform)) replaceTransform(new RectTransform());
				return transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.attach(this);
			components.Add(c);
			Runtime.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Runtime.FindType(className)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && Runtime.TypeNamed(c.GetType(), type)); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			foreach (var t in transform.allInHierarchy())
				if (includeInactive || t.gameObject.activeInHierarchy || (isAsset && t.gameObject.activeSelfValue))
					list.AddRange(t.gameObject.GetComponents(type));
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component GetComponentInParent(Type type)
		{
			for (var t = transform; t != null; t = t.parentValue)
			{
				var c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			if (!Runtime.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}
		public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (var t = transform; t != null; t = t.parentValue) any |= Runtime.Send(t.gameObject, method, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + method + " has no receiver on " + name);
		}
		public void SendMessageUpwards(string method, SendMessageOptions options) { SendMessageUpwards(method, null, options); }
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is ignored, so no error is logged when nothing receives the
			// message, unlike Unity, which logs an error under RequireReceiver.
			foreach (var t in transform.allInHierarchy()) Runtime.Send(t.gameObject, method, value);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.Trim('/').Split('/');
				foreach (var go in Runtime.SceneObjects())
					if (go.transform.parentValue == null && go.name == parts[0] && go.activeInHierarchy)
					{
						var t = go.transform.Find(string.Join("/", parts.Skip(1)));
						if (parts.Length == 1) return go;
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return Runtime.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Runtime.SceneObjects().Where(go => go.tagValue == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		GameObject owner;
		internal virtual void attach(GameObject go) { owner = go; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag(string t) { return owner.CompareTag(t); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return owner.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

		public void SendMessage(string method) { owner.SendMessage(method); }
		public void SendMessage(string method, object value) { owner.SendMessage(method, value); }
		public void SendMessage(string method, SendMessageOptions options) { owner.SendMessage(method, options); }
		public void SendMessage(string method, object value, SendMessageOptions options) { owner.SendMessage(method, value, options); }
		public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessageUpwards(method, value, options); }
		public void SendMessageUpwards(string method, SendMessageOptions options) { owner.SendMessageUpwards(method, null, options); }
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.BroadcastMessage(method, value, options); }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (this is MonoBehaviour mb) Runtime.EnabledChanged(mb, value);
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableCalled;
		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Runtime.FindMethod(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Runtime.StartCoroutine(this, e, methodName);
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Runtime.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { Runtime.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Runtime.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Runtime.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Runtime.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Runtime.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Runtime.IsInvoking(this, methodName); }
		public bool IsInvoking() { return Runtime.IsInvoking(this, null); }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	/// <summary>
	/// Like Header, Range, TextArea and Space below, this discards its arguments, while Unity keeps
	/// them in public fields such as tooltip, header, min and max.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The two-type constructor drops its second type, unlike Unity's RequireComponent, which
		/// keeps it in m_Type1.
		/// </summary>
		public Type m_Type0;
		public RequireComponent(Type type) { m_Type0 = type; }
		public RequireComponent(Type type, Type type2) { m_Type0 = type; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
