// Stand-in for Unity's Instantiate (Unity is not here): clones a GameObject hierarchy, copying the
// components' serialized fields and remapping references that point inside the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				copyFields(original, copy, new Dictionary<object, object>(), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var rootGo = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			var clone = cloneObject(rootGo, map);
			var pairs = new List<KeyValuePair<Component, Component>>();
			foreach (var kv in map) if (kv.Key is Component c && !(c is Transform)) pairs.Add(new KeyValuePair<Component, Component>(c, (Component)kv.Value));
			foreach (var kv in pairs) copyFields(kv.Key, kv.Value, map, kv.Key.GetType().Assembly == typeof(Object).Assembly);
			clone.name = rootGo.name + "(Clone)";
			clone.transform.localScale = rootGo.transform.localScale;
			if (position.HasValue) { clone.transform.position = position.Value; clone.transform.rotation = rotation.Value; }
			else { clone.transform.position = rootGo.transform.position; clone.transform.rotation = rootGo.transform.rotation; }
			clone.isAsset = false;
			Runtime.Cloned(clone);
			if (original is Component oc) return (Object)map[oc];
			return clone;
		}

		static GameObject cloneObject(GameObject src, Dictionary<object, object> map)
		{
			var go = Runtime.NewInactiveClone(src);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = nc;
				go.attachClonedComponent(nc);
			}
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			if (src.transform is RectTransform sr && go.transform is RectTransform dr)
			{
				dr.anchoredPosition = sr.anchoredPosition; dr.sizeDelta = sr.sizeDelta; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot;
			}
			foreach (var child in src.transform.children)
			{
				var cc = cloneObject(child.gameObject, map);
				cc.transform.parentValue = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		static bool serialized(FieldInfo f, bool engine)
		{
			if (f.IsStatic || f.IsNotSerialized || f.IsLiteral) return false;
			if (engine) return true;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static void copyFields(object src, object dst, Dictionary<object, object> map, bool engine)
		{
			for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = engine || t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(Fields))
				{
					if (!serialized(f, engineType)) continue;
					if (t == typeof(MonoBehaviour) && f.Name != "useGUILayout") continue;
					f.SetValue(dst, copyValue(f.GetValue(src), map, 0));
				}
			}
			if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
		}

		static object copyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object uo) { object m; return map.TryGetValue(uo, out m) ? m : uo; }
			var type = v.GetType();
			if (type.IsValueType || v is string || v is Delegate || depth > 4) return v;
			if (v is Array arr)
			{
				var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(copyValue(arr.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (v is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var e in list) copy.Add(copyValue(e, map, depth + 1));
				return copy;
			}
			if (type.IsSerializable || type.Assembly == typeof(Object).Assembly)
			{
				if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return v;
				var copy = Activator.CreateInstance(type, true);
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(Fields)) if (!f.IsStatic && !f.IsLiteral) f.SetValue(copy, copyValue(f.GetValue(v), map, depth + 1));
				return copy;
			}
			// A reference of a type that is neither serializable nor an engine type is handed on
			// as it is, so clone and original share the object; Unity does not serialize such a
			// field and leaves it at its initial value in the clone.
			return v;
		}
	}
}
