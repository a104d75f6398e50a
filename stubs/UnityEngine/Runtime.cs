// Stand-in for Unity's player loop (Unity is not here): the scene registry, the lifecycle messages,
// coroutines, Invoke, Destroy and level loading, driven one frame at a time by the player program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// isDone and progress are fixed at true and 1 in this stub, so a yield on this operation
		/// resumes after the next Update. In Unity they follow the load as it runs, and setting
		/// allowSceneActivation to false holds progress at 0.9 with isDone false. Neither getter
		/// here reads that field.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public bool allowSceneActivation = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object waitFor;
		internal float resumeAt;
	}

	/// <summary>The engine's frame loop and scene registry; the player program drives it.</summary>
	public static class Runtime
	{
		class SceneEntry { public string name; public int index; public Action build; }
		class InvokeEntry { public MonoBehaviour target; public string method; public float at; public float repeat; }
		class DestroyEntry { public Object obj; public float at; }

		static readonly List<SceneEntry> scenes = new List<SceneEntry>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<DestroyEntry> destroys = new List<DestroyEntry>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static bool building;
		static SceneEntry pendingLoad;

		/// <summary>Exceptions thrown by scripts (logged and swallowed, as Unity does).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>Called once a frame before the scripts' updates (the Photon stand-in's steps).</summary>
		public static event Action BeforeUpdate;
		/// <summary>Called after a scene is built and awake.</summary>
		public static event Action<string> SceneLoaded;
		/// <summary>Called after a script's Awake.</summary>
		public static event Action<MonoBehaviour> Awoken;
		public static bool QuitRequested;
		public static int Frame;

		public static void RegisterScene(string name, int buildIndex, Action build)
		{
			scenes.RemoveAll(s => s.name == name || s.index == buildIndex);
			scenes.Add(new SceneEntry { name = name, index = buildIndex, build = build });
		}
		public static bool HasScene(string name) { return scenes.Any(s => s.name == name); }
		public static bool HasScene(int index) { return scenes.Any(s => s.index == index); }
		public static int SceneCount { get { return scenes.Count == 0 ? 0 : scenes.Max(s => s.index) + 1; } }

		/// <summary>Forgets every scene, object and timer (between test runs).</summary>
		public static void Reset()
		{
			foreach (var go in objects.ToArray()) go.destroyed = true;
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); pendingAwake.Clear();
			scenes.Clear(); Exceptions.Clear(); pendingLoad = null; QuitRequested = false; Frame = 0;
			BeforeUpdate = null; SceneLoaded = null; Awoken = null;
			Application.loadedLevel = -1; Application.loadedLevelName = "";
			Time.reset(); Input.reset(); Resources.reset(); Physics.reset(); GUIRecorder.Reset();
		}

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed).ToArray(); }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static GameObject NewInactiveClone(GameObject src)
		{
			var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfValue = src.activeSelfValue;
			return go;
		}

		internal static void Cloned(GameObject root)
		{
			var all = root.transform.allInHierarchy().ToArray();
			foreach (var t in all)
				foreach (var c in t.gameObject.components.ToArray())
					if (c is MonoBehaviour mb)
					{
						if (building) pendingAwake.Add(mb);
						else if (t.gameObject.activeInHierarchy) awake(mb);
					}
		}

		/// <summary>Takes a GameObject hierarchy out of the scene as an asset (a prefab): never updated or found, kept across loads.</summary>
		public static GameObject MakeAsset(GameObject go)
		{
			foreach (var t in go.transform.allInHierarchy())
			{
				t.gameObject.isAsset = true;
				objects.Remove(t.gameObject);
				foreach (var c in t.gameObject.components) if (c is MonoBehaviour mb) pendingAwake.Remove(mb);
			}
			return go;
		}

		public static Type FindType(string name)
		{
			foreach (var asm in System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Runtime).Assembly).Assemblies)
			{
				var t = asm.GetType(name) ?? asm.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}
		internal static bool TypeNamed(Type t, string name)
		{
			for (; t != null; t = t.BaseType) if (t.Name == name) return true;
			return false;
		}

		internal static void Log(Exception e)
		{
			if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// ---- methods by name ----
		internal static MethodInfo FindMethod(Type type, string name, object arg, bool anyArity = true)
		{
			string key = type.FullName + ":" + name + ":" + (arg == null ? "-" : arg.GetType().FullName);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = type; t != null && found == null; t = t.BaseType)
			{
				var candidates = t.GetMethods(flags).Where(m => m.Name == name).ToArray();
				found = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
					?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0)
					?? candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && arg == null);
			}
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls the named method, if the behaviour has it; returns whether it had it.</summary>
		public static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			var m = FindMethod(mb.GetType(), name, arg);
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				var result = m.Invoke(mb, args);
				if (result is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e, name);
			}
			catch (Exception e) { Log(e); }
			return true;
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			bool any = false;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) any |= Call(mb, name, arg);
			return any;
		}

		/// <summary>Sends a message to every active behaviour in the scene (Unity's callbacks by name).</summary>
		public static void Broadcast(string name, object arg = null)
		{
			foreach (var mb in ActiveBehaviours(false)) Call(mb, name, arg);
		}

		internal static MonoBehaviour[] ActiveBehaviours(bool enabledOnly)
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && (!enabledOnly || mb.enabled)) list.Add(mb);
			}
			return list.ToArray();
		}

		// ---- lifecycle ----
		internal static void ComponentAdded(Component c)
		{
			foreach (RequireComponent req in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
				if (c.gameObject.GetComponent(req.m_Type0) == null && !req.m_Type0.IsAbstract) c.gameObject.AddComponent(req.m_Type0);
			if (!(c is MonoBehaviour mb)) return;
			fillSerializedDefaults(mb);
			if (c.gameObject.isAsset) return;
			if (building) { pendingAwake.Add(mb); return; }
			if (c.gameObject.activeInHierarchy) awake(mb);
		}

		// A scene's scripts come from serialized data, where no serialized field is null: strings are
		// empty, arrays and lists empty, serializable classes constructed.
		static void fillSerializedDefaults(MonoBehaviour mb)
		{
			if (mb.GetType().Assembly == typeof(Object).Assembly) return;
			for (var t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(mb) != null) continue;
					var ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(mb, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(mb, Activator.CreateInstance(ft));
					else if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.IsInterface && ft.IsSerializable && !typeof(Delegate).IsAssignableFrom(ft)
						&& ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(mb, Activator.CreateInstance(ft));
				}
		}

		static void awake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			Call(mb, "Awake");
			Awoken?.Invoke(mb);
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && !mb.onEnableCalled)
			{
				mb.onEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (go.isAsset || building) return;
			foreach (var t in go.transform.allInHierarchy())
			{
				if (!t.gameObject.activeSelfValue) continue;
				foreach (var c in t.gameObject.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					if (nowActive)
					{
						if (!mb.awoken) awake(mb);
						else if (mb.enabled && !mb.onEnableCalled) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
					}
					else
					{
						if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
						StopCoroutines(mb, x => true);
					}
				}
			}
		}

		internal static void ParentChanged(Transform t)
		{
			if (t.parentValue != null && t.parentValue.gameObject.isAsset && !t.gameObject.isAsset) MakeAsset(t.gameObject);
		}

		internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
		{
			if (!mb.awoken || !mb.gameObject.activeInHierarchy) return;
			if (enabled && !mb.onEnableCalled) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
			else if (!enabled && mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float delay)
		{
			destroys.Add(new DestroyEntry { obj = obj, at = Time.time + delay });
		}

		/// <summary>
		/// Passing a Transform here destroys its whole GameObject. Unity instead refuses to destroy
		/// a Transform component and logs an error.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var t in go.transform.allInHierarchy().Reverse().ToArray())
					destroyComponents(t.gameObject);
				foreach (var t in go.transform.allInHierarchy().ToArray()) { t.gameObject.destroyed = true; t.destroyed = true; objects.Remove(t.gameObject); }
				if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
			}
			else if (obj is Transform tr) DestroyNow(tr.gameObject);
			else if (obj is Component c)
			{
				destroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void destroyComponents(GameObject go)
		{
			foreach (var c in go.components.ToArray()) if (!(c is Transform)) destroyComponent(c);
		}

		static void destroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && !mb.destroyed)
			{
				if (mb.onEnableCalled && mb.gameObject.activeInHierarchy) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
				if (mb.awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb, x => true);
				CancelInvoke(mb, null);
			}
			c.destroyed = true;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in coroutines.Where(c => c.owner == owner && which(c)).ToArray()) { co.done = true; coroutines.Remove(co); }
		}

		static void advance(Coroutine co)
		{
			co.waitFor = null;
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Log(e); finish(co); return; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { finish(co); return; }
					continue;
				}
				var current = top.Current;
				if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				co.waitFor = current;
				return;
			}
		}

		static void finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

		static void runCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) continue;
				if (ready(co)) advance(co);
			}
		}

		static bool readyAfterUpdate(object w)
		{
			if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return false;
			if (w is WaitForSeconds) return false;
			if (w is Coroutine c) return c.done;
			if (w is WWW www) return www.isDone;
			return true;
		}

		// ---- invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { target = mb, method = method, at = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return invokes.Any(i => i.target == mb && (method == null || i.method == method));
		}

		// ---- scenes ----
		internal static void RequestLoad(string name)
		{
			var s = scenes.FirstOrDefault(x => x.name == name);
			if (s == null) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else pendingLoad = s;
		}
		internal static void RequestLoad(int index)
		{
			var s = scenes.FirstOrDefault(x => x.index == index);
			if (s == null) Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
			else pendingLoad = s;
		}
		internal static string SceneName(int index) { var s = scenes.FirstOrDefault(x => x.index == index); return s == null ? null : s.name; }

		/// <summary>Replaces the scene at once (the player's first load).</summary>
		public static void LoadScene(string name)
		{
			RequestLoad(name);
			if (pendingLoad != null) performLoad();
		}

		static void performLoad()
		{
			var s = pendingLoad;
			pendingLoad = null;
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.transform.parentValue == null && !go.persistent) DestroyNow(go);
			destroys.RemoveAll(d => d.obj.destroyed);
			Application.loadedLevel = s.index;
			Application.loadedLevelName = s.name;
			Time.levelLoaded();
			building = true;
			try { s.build(); }
			finally { building = false; }
			var toWake = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (var mb in toWake) if (!mb.destroyed && mb.gameObject.activeInHierarchy) awake(mb);
			foreach (var mb in ActiveBehaviours(false)) Call(mb, "OnLevelWasLoaded", s.index);
			SceneLoaded?.Invoke(s.name);
		}

		// ---- the frame ----
		/// <summary>Runs one frame: fixed steps and physics, Start, Update, coroutines, Invoke, LateUpdate, OnGUI, then destroys and a requested level load.</summary>
		public static void Step()
		{
			Frame++;
			Time.beginFrame();
			Input.beginFrame();
			BeforeUpdate?.Invoke();
			runStarts();
			while (Time.fixedStepDue())
			{
				Time.inFixedStep = true;
				foreach (var mb in ActiveBehaviours(true)) if (mb.started) Call(mb, "FixedUpdate");
				Physics.step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
				runCoroutines(co => co.waitFor is WaitForFixedUpdate);
			}
			Input.deliverMouseMessages();
			foreach (var mb in ActiveBehaviours(true)) if (mb.started) Call(mb, "Update");
			foreach (var inv in invokes.ToArray())
			{
				if (inv.at > Time.time || !invokes.Contains(inv)) continue;
				if (inv.target.destroyed) { invokes.Remove(inv); continue; }
				if (inv.repeat >= 0) inv.at += Math.Max(inv.repeat, 0.0001f); else invokes.Remove(inv);
				if (inv.target.gameObject.activeInHierarchy) Call(inv.target, inv.method);
			}
			runCoroutines(co => readyAfterUpdate(co.waitFor));
			runCoroutines(co => co.waitFor is WaitForSeconds && Time.time >= co.resumeAt);
			foreach (var mb in ActiveBehaviours(true)) if (mb.started) Call(mb, "LateUpdate");
			GUIRecorder.BeginPass(Input.keyDownThisFrame, Input.charThisFrame);
			// OnGUI runs once per behaviour per frame in this stub. Unity calls it at least twice
			// a frame, for its layout and repaint events, and once more for each input event.
			try { foreach (var mb in ActiveBehaviours(true)) { GUIRecorder.BeginScript(); Call(mb, "OnGUI"); } }
			finally { GUIRecorder.EndPass(); }
			runCoroutines(co => co.waitFor is WaitForEndOfFrame);
			foreach (var d in destroys.ToArray())
				if (d.at <= Time.time) { destroys.Remove(d); DestroyNow(d.obj); }
			if (pendingLoad != null) performLoad();
		}

		static void runStarts()
		{
			foreach (var mb in ActiveBehaviours(true))
				if (!mb.started && !mb.destroyed && mb.enabled) { mb.started = true; Call(mb, "Start"); }
		}
	}
}
