// Stand-in for the Unity engine (not Unity's code): Transform, the hierarchy and its positions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's Transform hierarchy, with parentless transforms kept in Engine.roots.
	/// </summary>
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		[EngineState] internal readonly List<Transform> children = new List<Transform>();
		[EngineState] Transform parentField;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentField; } set { SetParent(value, true); } }
		public Transform root { get { return parentField == null ? this : parentField.root; } }
		public int childCount { get { return children.Count; } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentField != null) parentField.children.Remove(this);
			else Engine.roots.Remove(this);
			parentField = p;
			if (p != null) p.children.Add(this);
			else Engine.roots.Add(this);
			// Only position and rotation are restored, while Unity also adjusts localScale to keep
			// the world scale.
			if (worldPositionStays) { position = pos; rotation = rot; }
			bool active = gameObject.activeInHierarchy;
			if (!wasActive && active) Engine.Awaken(gameObject);
			if (wasActive && !active) Engine.Disable(gameObject);
		}

		internal void Detach()
		{
			if (parentField != null) parentField.children.Remove(this);
			else Engine.roots.Remove(this);
		}

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException, where Unity throws
		/// UnityException.
		/// </summary>
		public Transform GetChild(int i) { return children[i]; }
		public Transform FindChild(string name) { return Find(name); }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform ch in t.children) if (ch.name == part && !ch.destroyed) { next = ch; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public int GetSiblingIndex() { return parentField != null ? parentField.children.IndexOf(this) : Engine.roots.IndexOf(this); }
		public void SetSiblingIndex(int i)
		{
			List<Transform> list = parentField != null ? parentField.children : Engine.roots;
			list.Remove(this);
			list.Insert(System.Math.Max(0, System.Math.Min(i, list.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public Quaternion rotation
		{
			get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
			set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}
		public Vector3 position
		{
			get { return parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
			set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
		}
		/// <summary>
		/// This is a component-wise product that ignores rotation, unlike Unity's lossyScale.
		/// TransformPoint builds on it, so points under rotated, non-uniformly scaled parents
		/// differ from Unity.
		/// </summary>
		public Vector3 lossyScale { get { return parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(Vector3 v, Space space) { position += space == Space.Self ? rotation * v : v; }
		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space space) { Rotate(new Vector3(x, y, z), space); }
		public void Rotate(Vector3 euler, Space space)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space space)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (space == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
	}
}
