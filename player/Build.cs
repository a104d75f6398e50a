// Scene-building helpers for the player: objects, components and blank placeholder art.
using System;
using UnityEngine;

namespace HeadlessPlayer
{
	public static class Build
	{
		/// <summary>A new scene object, optionally under a parent, with components added in order.</summary>
		public static GameObject Obj(string name, Transform parent = null, params Type[] components)
		{
			var go = new GameObject(name, components);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		public static GameObject Obj(string name, Vector3 position, Transform parent = null, params Type[] components)
		{
			var go = Obj(name, parent, components);
			go.transform.position = position;
			return go;
		}

		public static T Add<T>(this GameObject go, Action<T> init) where T : Component
		{
			var c = go.AddComponent<T>();
			init(c);
			return c;
		}

		/// <summary>A uGUI object: a RectTransform with the given components.</summary>
		public static GameObject UI(string name, Transform parent, params Type[] components)
		{
			var all = new Type[components.Length + 1];
			all[0] = typeof(RectTransform);
			components.CopyTo(all, 1);
			return Obj(name, parent, all);
		}

		public static UnityEngine.UI.Button UIButton(string name, Transform parent) { return UI(name, parent, typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>(); }

		public static UnityEngine.UI.Text UIText(string name, Transform parent, string text = "")
		{
			var t = UI(name, parent, typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>();
			t.text = text;
			return t;
		}

		/// <summary>A blank placeholder texture.</summary>
		public static Texture2D Tex(string name = "placeholder") { return new Texture2D(2, 2) { name = name }; }

		public static Texture2D[] Texes(int count, string name = "placeholder")
		{
			var a = new Texture2D[count];
			for (int i = 0; i < count; i++) a[i] = Tex(name + i);
			return a;
		}

		/// <summary>A placeholder skin: Unity's default styles, four custom styles.</summary>
		public static GUISkin Skin(string name = "skin")
		{
			var s = ScriptableObject.CreateInstance<GUISkin>();
			s.name = name;
			s.customStyles = new[] { new GUIStyle(), new GUIStyle(), new GUIStyle(), new GUIStyle() };
			return s;
		}

		public static AudioClip Clip(string name = "clip") { return new AudioClip { name = name }; }

		/// <summary>Takes the hierarchy out of the scene as a prefab (an asset Instantiate clones).</summary>
		public static GameObject Prefab(GameObject go) { return Runtime.MakeAsset(go); }

		public static GameObject Camera(string name = "Main Camera")
		{
			var cam = Obj(name, null, typeof(Camera), typeof(AudioListener));
			cam.tag = "MainCamera";
			return cam;
		}
	}
}
