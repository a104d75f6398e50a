// Stand-in for Unity's rendering, audio, animation, particle, camera, light, mesh and terrain types
// (Unity is not here): state holders only (animations also keep their play time), nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
		/// <summary>
		/// An x or y outside the texture throws here or reads a pixel of another row (x = width, y
		/// = 0 gives the pixel at (0, 1)), where Unity's GetPixel clamps or repeats such
		/// coordinates by wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void Apply() { }
		/// <summary>
		/// Nothing is decoded here: any non-empty data gives true and leaves the size and pixels as
		/// they were, where Unity decodes PNG or JPG data and resizes the texture to the image.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}

	public class Sprite : Object { public Texture2D texture; }

	public class Shader : Object
	{
		/// <summary>
		/// Every name gives a new shader here, where Unity gives null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; foreach (var kv in source.properties) properties[kv.Key] = kv.Value; name = source.name; }
		public Material() { }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		public int renderQueue = 2000;
		public Color GetColor(string name) { object v; return properties.TryGetValue(name, out v) ? (Color)v : Color.white; }
		public void SetColor(string name, Color c) { properties[name] = c; }
		public float GetFloat(string name) { object v; return properties.TryGetValue(name, out v) ? (float)v : 0f; }
		public void SetFloat(string name, float f) { properties[name] = f; }
		public Texture GetTexture(string name) { object v; return properties.TryGetValue(name, out v) ? (Texture)v : null; }
		public void SetTexture(string name, Texture t) { properties[name] = t; }
		/// <summary>
		/// Always true here, where Unity answers whether the material's shader has a property of
		/// that name.
		/// </summary>
		public bool HasProperty(string name) { return true; }
		/// <summary>
		/// The property name is ignored here and mainTextureOffset is set, where Unity sets the
		/// offset of the named texture property.
		/// </summary>
		public void SetTextureOffset(string name, Vector2 offset) { mainTextureOffset = offset; }
	}

	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

	public class Renderer : Component
	{
		Material[] mats = { new Material() };
		// As in Unity, material/materials hand this renderer its own copies on first use (a clone
		// shares its original's until then); the shared ones stay as they are.
		[NonSerialized] bool ownCopies;
		Material[] own()
		{
			if (!ownCopies) { mats = mats.Select(m => m == null ? null : new Material(m)).ToArray(); ownCopies = true; }
			return mats;
		}
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		/// <summary>
		/// Visible here just means enabled and active in the hierarchy; in Unity it means some
		/// camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material material { get { return own().Length > 0 ? mats[0] : null; } set { sharedMaterial = value; } }
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new[] { value }; else mats[0] = value; } }
		public Material[] materials { get { return own(); } set { mats = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return mats; } set { mats = value ?? new Material[0]; } }
		/// <summary>
		/// A box at the transform's position with the lossy scale as its size, not the world bounds
		/// of the drawn mesh that Unity gives.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public bool updateWhenOffscreen; public Mesh sharedMesh; public Transform rootBone; public Transform[] bones = new Transform[0]; }
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 p) { positions[index] = p; }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
		public bool useWorldSpace = true;
	}
	public class TrailRenderer : Renderer { public float time = 5f; public float startWidth = 1f; public float endWidth = 1f; }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Vector4[] tangents = new Vector4[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public int vertexCount { get { return vertices.Length; } }
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; tangents = new Vector4[0]; colors = new Color[0]; triangles = new int[0]; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (var v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals()
		{
			var n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				var face = Vector3.Cross(vertices[triangles[i + 1]] - vertices[triangles[i]], vertices[triangles[i + 2]] - vertices[triangles[i]]);
				n[triangles[i]] += face; n[triangles[i + 1]] += face; n[triangles[i + 2]] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
		public void Optimize() { }
	}
	public class MeshFilter : Component
	{
		Mesh meshValue;
		/// <summary>
		/// mesh and sharedMesh give the same object here, where Unity's mesh getter first gives the
		/// filter its own copy of a shared mesh.
		/// </summary>
		public Mesh mesh { get { return meshValue ?? (meshValue = new Mesh()); } set { meshValue = value; } }
		public Mesh sharedMesh { get { return mesh; } set { meshValue = value; } }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public class AudioClip : Object { public float length = 1f; public int samples; public int frequency = 44100; }
	public class AudioListener : Behaviour { public static float volume = 1f; public static bool pause; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float time;
		public float spatialBlend;
		public float dopplerLevel = 1f;
		public AudioRolloffMode rolloffMode;
		public bool isPlaying { get; private set; }
		/// <summary>The clips started, newest last (nothing is heard: kept so a run can show them).</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();
		public void Play() { isPlaying = clip != null; if (clip != null) played.Add(clip); }
		public void Play(ulong delay) { Play(); }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { if (c != null) played.Add(c); }
		public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
		/// <summary>
		/// Does nothing here; Unity makes a temporary object with an AudioSource to play the clip
		/// at that point.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend, Additive }

	public class AnimationClip : Object { public float length = 1f; public WrapMode wrapMode; public bool legacy = true; public float frameRate = 30f; }
	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float speed = 1f;
		public float time;
		public float weight;
		public bool enabled;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
	}
	/// <summary>Clips play on in scaled time: one that does not loop (Loop, PingPong, ClampForever) stops at its
	/// end and the next queued one starts; Play stops the clips of its layer (or all with StopAll).</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		readonly List<AnimationState> queue = new List<AnimationState>();
		float at;
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public bool animatePhysics;
		public AnimationState this[string name] { get { tick(); return find(name); } }
		AnimationState find(string name) { return states.FirstOrDefault(s => s.name == name); }
		void tick()
		{
			float dt = Time.time - at;
			at = Time.time;
			while (true)
			{
				float over = 0f;
				foreach (var s in states)
				{
					if (!s.enabled) continue;
					s.time += dt * s.speed;
					var w = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
					if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || Math.Abs(s.time) < s.length) continue;
					s.enabled = false;
					if (s.speed != 0) over = Math.Max(over, (Math.Abs(s.time) - s.length) / Math.Abs(s.speed));
				}
				if (queue.Count == 0 || states.Any(s => s.enabled)) return;
				start(queue[0], PlayMode.StopSameLayer);
				queue.RemoveAt(0);
				dt = over;
			}
		}
		bool start(AnimationState s, PlayMode mode)
		{
			if (s == null) return false;
			foreach (var o in states) if (mode == PlayMode.StopAll || o.layer == s.layer) o.enabled = false;
			s.enabled = true; s.weight = 1f; s.time = 0;
			return true;
		}
		public bool isPlaying { get { tick(); return states.Any(s => s.enabled); } }
		public int GetClipCount() { return states.Count; }
		public void AddClip(AnimationClip c, string name) { var s = find(name); if (s == null) states.Add(new AnimationState { clip = c, name = name, wrapMode = c != null ? c.wrapMode : WrapMode.Default }); else s.clip = c; }
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
		public AnimationClip GetClip(string name) { var s = find(name); return s == null ? null : s.clip; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode) { tick(); return start(find(name), mode); }
		/// <summary>
		/// No fade here: the clip starts at once as with Play and fadeLength is ignored.
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
		/// <summary>
		/// targetWeight and fadeLength are ignored here and the state is only enabled with its
		/// weight unchanged, where Unity fades the weight toward targetWeight.
		/// </summary>
		public void Blend(string name) { var s = this[name]; if (s != null) s.enabled = true; }
		public void Blend(string name, float targetWeight) { Blend(name); }
		public void Blend(string name, float targetWeight, float fadeLength) { Blend(name); }
		public AnimationState PlayQueued(string name) { return PlayQueued(name, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string name, QueueMode mode)
		{
			var s = this[name];
			if (s == null) return null;
			if (mode == QueueMode.PlayNow || !states.Any(o => o.enabled)) start(s, PlayMode.StopSameLayer); else queue.Add(s);
			return s;
		}
		public AnimationState CrossFadeQueued(string name) { return PlayQueued(name); }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }
		public void Stop() { tick(); queue.Clear(); foreach (var s in states) s.enabled = false; }
		public void Stop(string name) { var s = this[name]; if (s != null) s.enabled = false; }
		public void Rewind() { foreach (var s in states) s.time = 0; }
		public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }
		public void Sample() { }
		public void SyncLayer(int layer) { }
		public IEnumerator GetEnumerator() { tick(); return states.ToArray().GetEnumerator(); }
	}

	public enum LightType { Spot, Directional, Point, Area }
	public enum LightShadows { None, Hard, Soft }
	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public LightShadows shadows;
		public float shadowStrength = 1f;
		public int cullingMask = -1;
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Color backgroundColor = Color.black;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>
		/// The full screen size here, ignoring rect; Unity's pixelWidth and pixelHeight are the
		/// size of the camera's rect in pixels.
		/// </summary>
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }
		public static Camera main
		{
			get
			{
				foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					var c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		/// <summary>
		/// Always main here, where Unity's current is the camera rendering at that moment.
		/// </summary>
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }

		// A pinhole projection with this camera's transform and field of view.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var local = transform.InverseTransformPoint(p);
			// Always a perspective projection over the whole screen, even for an orthographic
			// camera, which Unity projects orthographically.
			float f = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			return new Vector3(Screen.width / 2f + local.x * f / z, Screen.height / 2f + local.y * f / z, local.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float f = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return transform.TransformPoint(new Vector3((s.x - Screen.width / 2f) * s.z / f, (s.y - Screen.height / 2f) * s.z / f, s.z));
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			var far = ScreenToWorldPoint(new Vector3(s.x, s.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
		public Ray ViewportPointToRay(Vector3 v) { return ScreenPointToRay(new Vector3(v.x * Screen.width, v.y * Screen.height, 0)); }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool loop = true;
		public bool playOnAwake = true;
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		public Color startColor = Color.white;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public int particleCount { get; private set; }
		public float duration = 5f;
		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { Play(); }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { Stop(); }
		public void Pause() { isPlaying = false; }
		public void Clear() { particleCount = 0; }
		/// <summary>
		/// Particles are only counted: nothing ages them out, so the count never falls over their
		/// lifetime as it does in Unity.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
		public void Simulate(float t) { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public bool enabled = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
		public bool useWorldSpace = true;
		public int particleCount { get; private set; }
		public void Emit() { particleCount++; }
		public void Emit(int count) { particleCount += count; }
		public void ClearParticles() { particleCount = 0; }
	}

	public class GUIElement : Behaviour { }
	public class GUIText : GUIElement
	{
		public string text = "";
		public Color color = Color.white;
		public Material material = new Material();
		public int fontSize;
		public Font font;
		public Vector2 pixelOffset;
		public TextAnchor anchor;
		public TextAlignment alignment;
	}
	public class GUITexture : GUIElement { public Texture texture; public Color color = Color.white; public Rect pixelInset; }
	public enum TextAlignment { Left, Center, Right }
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
		public Font font;
		public TextAnchor anchor;
		public TextAlignment alignment;
	}

	public class TerrainData : Object
	{
		float[,] heights = new float[33, 33];
		public Vector3 size = new Vector3(100, 50, 100);
		public int heightmapResolution { get { return heights.GetLength(0); } set { heights = new float[value, value]; } }
		public int heightmapWidth { get { return heights.GetLength(1); } }
		public int heightmapHeight { get { return heights.GetLength(0); } }
		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			var r = new float[height, width];
			for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) r[y, x] = heights[yBase + y, xBase + x];
			return r;
		}
		public void SetHeights(int xBase, int yBase, float[,] values)
		{
			for (int y = 0; y < values.GetLength(0); y++) for (int x = 0; x < values.GetLength(1); x++) heights[yBase + y, xBase + x] = values[y, x];
		}
		public float GetHeight(int x, int y) { return heights[y, x] * size.y; }
	}
	public class Terrain : Behaviour
	{
		public TerrainData terrainData = new TerrainData();
		public static Terrain activeTerrain { get { return FindObjectOfType<Terrain>(); } }
		public float SampleHeight(Vector3 worldPosition)
		{
			var local = worldPosition - transform.position;
			int res = terrainData.heightmapResolution;
			// The nearest heightmap sample is taken (0.4 of a cell rounds to the sample at 0),
			// where Unity interpolates between samples.
			int x = Mathf.Clamp(Mathf.RoundToInt(local.x / terrainData.size.x * (res - 1)), 0, res - 1);
			int z = Mathf.Clamp(Mathf.RoundToInt(local.z / terrainData.size.z * (res - 1)), 0, res - 1);
			return terrainData.GetHeight(x, z);
		}
		public void Flush() { }
	}

	/// <summary>A walking character's capsule (no movement of its own here).</summary>
	public class CharacterController : Collider
	{
		public float height = 2f;
		public float radius = 0.5f;
		public Vector3 center;
		public bool isGrounded;
		public Vector3 velocity;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), new Vector3(radius * 2, height, radius * 2)); } }
	}

	public class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity;
		public static Color ambientLight;
		public static Material skybox;
	}
}
