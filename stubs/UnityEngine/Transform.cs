// Stand-in for UnityEngine (Unity 4.6 API): Transform (hierarchy and local/world TRS).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Parent/child hierarchy holding local position, rotation and scale; world values are computed
	/// on each read by walking up the parents, and world setters convert back into the parent's
	/// space. SetParent refuses cycles, can keep the world pose, and reports activity changes to
	/// Engine.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition = new Vector3(0f, 0f, 0f);
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		protected internal Transform() { }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_parent != null ? m_parent.TransformPoint(m_localPosition) : m_localPosition; }
			set { m_localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return m_parent != null ? m_parent.rotation * m_localRotation : m_localRotation; }
			set { m_localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get { var s = m_localScale; for (var p = m_parent; p != null; p = p.m_parent) s = Vector3.Scale(s, p.m_localScale); return s; }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 position)
		{
			var v = m_localRotation * Vector3.Scale(m_localScale, position) + m_localPosition;
			return m_parent != null ? m_parent.TransformPoint(v) : v;
		}
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			var p = m_parent != null ? m_parent.InverseTransformPoint(position) : position;
			var v = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}
		static float Div(float a, float b) { return b != 0f ? a / b : 0f; }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
		public void Rotate(Vector3 eulerAngles) { m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles); }
		public void Translate(Vector3 translation) { position = position + TransformDirection(translation); }

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_parent)) return;
			for (var p = parent; p != null; p = p.m_parent)
				if (p == this) { Debug.LogError("Cannot make a transform a child of itself or of its descendants.", this); return; }
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			var go = m_gameObject;
			bool was = go.activeInHierarchy;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = parent;
			if (parent != null) parent.m_children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = parent != null ? parent.lossyScale : new Vector3(1f, 1f, 1f);
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.HierarchyActivityChanged(go, was);
		}

		public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				Transform found = null;
				foreach (var c in t.m_children) if (c.m_gameObject.m_name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public bool IsChildOf(Transform parent)
		{
			for (var t = this; t != null; t = t.m_parent) if (t == parent) return true;
			return false;
		}
		public void DetachChildren() { foreach (var c in m_children.ToArray()) c.parent = null; }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
	}
}
