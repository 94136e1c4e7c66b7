// Stand-in for the Unity engine: UnityEngine.Transform (hierarchy and placement, real math).
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine {
	public enum Space { World = 0, Self = 1 }
	public class Transform : Component, IEnumerable {
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position {
			get { return m_parent != null ? m_parent.TransformPoint(m_localPosition) : m_localPosition; }
			set { localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation {
			get { return m_parent != null ? m_parent.rotation * m_localRotation : m_localRotation; }
			set { localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies the scales axis by axis and ignores rotation, which matches Unity only when
		/// no rotated parent has non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { return m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_localScale) : m_localScale; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 q = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition;
			return m_parent != null ? m_parent.TransformPoint(q) : q;
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 q = m_parent != null ? m_parent.InverseTransformPoint(p) : p;
			q = Quaternion.Inverse(m_localRotation) * (q - m_localPosition);
			return new Vector3(Div(q.x, m_localScale.x), Div(q.y, m_localScale.y), Div(q.z, m_localScale.z));
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo) {
			if (relativeTo == Space.Self) localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException, not the
		/// UnityException that Unity throws.
		/// </summary>
		public Transform GetChild(int index) { return m_children[index]; }
		internal bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == m_parent || (p != null && p.IsChildOf(this))) return;
			GameObject go = gameObject;
			bool was = go.activeInHierarchy;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			if (worldPositionStays) {
				position = pos; rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Placeholders.SetAsset(go, p != null && p.gameObject.m_asset);
			if (was != go.activeInHierarchy) Lifecycle.HierarchyChanged(go, !was);
		}
		// Finds a child by name or "a/b" path; on a placeholder a missing child is made as a placeholder.
		public Transform Find(string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_children) if (c.gameObject.name == part && !c.destroyed) { next = c; break; }
				if (next == null) {
					GameObject tg = t.gameObject;
					if (!tg.m_placeholder || tg.destroyed) return null;
					// Asked for by name, it is answered whole: the nesting bound counts only references filled in unasked.
					next = Placeholders.NewObject(part, t, 0).transform;
					Placeholders.Place(next);
				}
				t = next;
			}
			return t;
		}
		/// <summary>
		/// Enumerates a copy, so reparenting children inside a foreach still visits every one;
		/// Unity walks the live list by index and can skip some.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
	}
}
