// Stand-in for Unity's Application, Time, Screen, Debug, PlayerPrefs, Resources, QualitySettings,
// Cursor and LayerMask (Unity is not here): simulated time, a headless screen, a prefs file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WebGLPlayer, WindowsWebPlayer, OSXWebPlayer, WindowsEditor }

	public static class Application
	{
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static int levelCount { get { return Runtime.SceneCount; } }
		/// <summary>
		/// Always false in this stub, while Unity gives true when running inside the Editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string absoluteURL = "";
		public static string srcValue = "";
		/// <summary>
		/// Both paths are the current working directory here, unlike Unity, which uses separate
		/// data and persistent folders for each platform.
		/// </summary>
		public static string dataPath { get { return Directory.GetCurrentDirectory(); } }
		public static string persistentDataPath { get { return Directory.GetCurrentDirectory(); } }
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		/// <summary>Addresses opened and scripts evaluated (no browser here): kept so a run can show them.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static readonly List<string> EvaluatedScripts = new List<string>();

		public static void LoadLevel(string name) { Runtime.RequestLoad(name); }
		public static void LoadLevel(int index) { Runtime.RequestLoad(index); }
		public static AsyncOperation LoadLevelAsync(string name) { Runtime.RequestLoad(name); return new AsyncOperation(); }
		public static AsyncOperation LoadLevelAsync(int index) { Runtime.RequestLoad(index); return new AsyncOperation(); }
		public static float GetStreamProgressForLevel(string name) { return Runtime.HasScene(name) ? 1f : 0f; }
		public static float GetStreamProgressForLevel(int index) { return Runtime.HasScene(index) ? 1f : 0f; }
		public static bool CanStreamedLevelBeLoaded(string name) { return Runtime.HasScene(name); }
		public static bool CanStreamedLevelBeLoaded(int index) { return Runtime.HasScene(index); }
		/// <summary>
		/// Only sets QuitRequested and logs here, where a Unity player closes the application.
		/// </summary>
		public static void Quit() { Runtime.QuitRequested = true; Debug.Log("Application.Quit"); }
		/// <summary>
		/// Records and logs the address instead of opening it in a browser as Unity does.
		/// </summary>
		public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
		/// <summary>
		/// Records the script text; Unity evaluated it in the hosting web page.
		/// </summary>
		public static void ExternalEval(string script) { EvaluatedScripts.Add(script); }
		public static void ExternalCall(string functionName, params object[] args) { EvaluatedScripts.Add(functionName + "(" + string.Join(",", args) + ")"); }
	}

	public static class Time
	{
		const float frameStep = 1f / 60f;
		static float scale = 1f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float fixedTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;
		/// <summary>
		/// Returns deltaTime unsmoothed, unlike Unity, which averages recent frame times.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		/// <summary>
		/// Fixed at one sixtieth of a second; Unity measures the real time between frames.
		/// </summary>
		public static float unscaledDeltaTime { get { return frameStep; } }
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		static float levelLoadTime;
		static float frameDelta;
		internal static bool inFixedStep;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float timeScale
		{
			get { return scale; }
			set { if (value < 0 || value > 100) throw new ArgumentException("Time.timeScale is out of range."); scale = value; }
		}

		internal static void reset() { time = unscaledTime = fixedTime = 0; frameCount = 0; scale = 1f; levelLoadTime = 0; frameDelta = 0; inFixedStep = false; }
		internal static void levelLoaded() { levelLoadTime = time; }
		internal static void beginFrame()
		{
			frameCount++;
			frameDelta = frameStep * scale;
			time += frameDelta;
			unscaledTime += frameStep;
		}
		internal static bool fixedStepDue()
		{
			if (fixedDeltaTime <= 0 || fixedTime + fixedDeltaTime > time + 1e-6f) return false;
			fixedTime += fixedDeltaTime;
			return true;
		}
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		static readonly Resolution[] modes =
		{
			new Resolution { width = 800, height = 600, refreshRate = 60 },
			new Resolution { width = 1024, height = 768, refreshRate = 60 },
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
		};
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen;
		public static bool lockCursor;
		public static bool showCursor = true;
		/// <summary>
		/// Fixed at 96, unlike Unity, which reports the screen's own density.
		/// </summary>
		public static float dpi { get { return 96f; } }
		/// <summary>
		/// Always the last entry of modes (1920 x 1080) here, while Unity reports the desktop's
		/// actual mode.
		/// </summary>
		public static Resolution currentResolution { get { return modes[modes.Length - 1]; } }
		public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		/// <summary>
		/// The refresh rate is ignored in this stub; Unity applies it.
		/// </summary>
		public static void SetResolution(int w, int h, bool full, int refreshRate) { SetResolution(w, h, full); }
	}

	public enum CursorLockMode { None, Locked, Confined }
	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
		public static int pixelLightCount = 2;
		public static int antiAliasing;
		public static float shadowDistance = 50f;
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>Where log lines go (the console unless a run redirects it).</summary>
		public static Action<LogType, string> Sink = (type, text) => Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Sink(LogType.Log, message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Sink(LogType.Warning, message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Sink(LogType.Error, message == null ? "Null" : message.ToString()); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Sink(LogType.Exception, e.ToString()); }
		public static void LogException(Exception e, Object context) { LogException(e); }
		/// <summary>
		/// Debug drawing and Break do nothing here, whereas Unity draws in the Scene view and
		/// pauses the Editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
	}

	/// <summary>Unity's key/value store: in memory, or kept in the file named by <see cref="FilePath"/>.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		/// <summary>The prefs file (null: memory only). Setting it loads the file if it exists.</summary>
		public static string FilePath
		{
			get { return file; }
			set
			{
				file = value;
				values.Clear();
				if (file == null || !File.Exists(file)) return;
				foreach (var line in File.ReadAllLines(file))
				{
					var parts = line.Split(new[] { '\t' }, 3);
					if (parts.Length < 3) continue;
					var text = Uri.UnescapeDataString(parts[2]);
					if (parts[0] == "i") values[Uri.UnescapeDataString(parts[1])] = int.Parse(text);
					else if (parts[0] == "f") values[Uri.UnescapeDataString(parts[1])] = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
					else values[Uri.UnescapeDataString(parts[1])] = text;
				}
			}
		}

		public static void Clear() { values.Clear(); }

		static T get<T>(string key, T fallback) { object v; return values.TryGetValue(key, out v) && v is T t ? t : fallback; }
		/// <summary>
		/// Writes the whole file on every change, where Unity writes on Save or at quit.
		/// </summary>
		static void set(string key, object value) { values[key] = value; Save(); }

		public static int GetInt(string key) { return get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return get(key, defaultValue); }
		public static float GetFloat(string key) { return get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return get(key, defaultValue); }
		public static string GetString(string key) { return get(key, ""); }
		public static string GetString(string key, string defaultValue) { return get(key, defaultValue); }
		public static void SetInt(string key, int value) { set(key, value); }
		public static void SetFloat(string key, float value) { set(key, value); }
		public static void SetString(string key, string value) { set(key, value ?? ""); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
		public static void Save()
		{
			if (file == null) return;
			File.WriteAllLines(file, values.Select(kv =>
				(kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
				Uri.EscapeDataString(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
		}
	}

	/// <summary>Assets by name: what the running scenes registered (prefabs, textures, clips); null otherwise.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static void Register(string path, Object asset) { assets[path] = asset; }
		internal static void reset() { assets.Clear(); }
		/// <summary>
		/// Finds only assets registered by path, unlike Unity, which loads from Resources folders.
		/// </summary>
		public static Object Load(string path) { Object o; return assets.TryGetValue(path, out o) && o ? o : null; }
		public static Object Load(string path, Type type) { var o = Load(path); return o != null && type.IsInstanceOfType(o) ? o : null; }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public struct LayerMask
	{
		static readonly string[] names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Ground", "Player", "Projectile", "TrackWall", "ForceField-on", "ForceField-off", "Enemy", "Car",
		};
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string layerName) { int i = Array.IndexOf(names, layerName); return layerName == "" ? -1 : i; }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}
}
