// Stand-in for Unity's Transform and RectTransform (Unity is not here): a parent/child hierarchy
// with real local/world conversions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal void copyHierarchyFrom(Transform old)
		{
			parentValue = old.parentValue;
			if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (var c in children) c.parentValue = this;
			localPos = old.localPos; localRot = old.localRot; localScl = old.localScl;
		}

		internal IEnumerable<Transform> allInHierarchy()
		{
			yield return this;
			foreach (var c in children.ToArray())
				foreach (var d in c.allInHierarchy()) yield return d;
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentValue == null ? localPos : parentValue.TransformPoint(localPos); }
			set { localPos = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRot : parentValue.rotation * localRot; }
			set { localRot = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScl : Vector3.Scale(parentValue.lossyScale, localScl); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentValue) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scl = lossyScale;
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				localScl = newParent == null ? scl : Vector3.Scale(scl, inverse(newParent.lossyScale));
			}
			Runtime.ParentChanged(this);
		}
		public Transform root { get { var t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public int GetChildCount() { return children.Count; }
		public void DetachChildren() { foreach (var c in children.ToArray()) c.parent = null; }
		public bool IsChildOf(Transform t) { for (var p = this; p != null; p = p.parentValue) if (p == t) return true; return false; }
		public void SetAsLastSibling() { if (parentValue != null) { parentValue.children.Remove(this); parentValue.children.Add(this); } }
		public void SetAsFirstSibling() { if (parentValue != null) { parentValue.children.Remove(this); parentValue.children.Insert(0, this); } }
		/// <summary>
		/// A root transform always gives 0 here. In Unity it gives its index among the scene's root
		/// objects.
		/// </summary>
		public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.children.IndexOf(this); }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (!c.destroyed && c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		static Vector3 inverse(Vector3 s) { return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z); }

		public Vector3 TransformPoint(Vector3 p) { return rotation * Vector3.Scale(lossyScale, p) + position; }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p) { return Vector3.Scale(inverse(lossyScale), Quaternion.Inverse(rotation) * (p - position)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }
		public Vector3 TransformVector(Vector3 v) { return rotation * Vector3.Scale(lossyScale, v); }
		public Vector3 InverseTransformVector(Vector3 v) { return Vector3.Scale(inverse(lossyScale), Quaternion.Inverse(rotation) * v); }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRot = localRot * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			var q = Quaternion.AngleAxis(angle, relativeTo == Space.Self ? TransformDirection(axis) : axis);
			rotation = q * rotation;
		}
		public void RotateAroundLocal(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Translate(Vector3 translation, Transform relativeTo)
		{
			position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation;
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// anchoredPosition, offsetMin and offsetMax are plain fields in this stub, tied to neither
		/// localPosition nor sizeDelta. In Unity, setting any of them moves the rectangle and
		/// updates the others.
		/// </summary>
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin;
		public Vector2 offsetMax;
		/// <summary>
		/// This setter keeps only x and y, and localPosition.z is left as it was. Unity's setter
		/// also writes z into localPosition.
		/// </summary>
		public Vector3 anchoredPosition3D { get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); } set { anchoredPosition = value; } }
		/// <summary>
		/// The rectangle comes from sizeDelta and pivot alone. For sizeDelta (100, 100) and pivot
		/// (0.5, 0.5) it gives (-50, -50, 100, 100) whatever the anchors. In Unity that holds only
		/// when the anchors coincide, since stretched anchors add the parent's rect size.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
	}
}
