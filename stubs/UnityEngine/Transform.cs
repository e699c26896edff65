// Stand-in for Unity's engine (UnityEngine): Transform (parent, children, local and world
// position, rotation and scale) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			// Scales are multiplied per axis and parent rotation is ignored; Unity's lossyScale
			// accounts for rotated parents, so the results differ under one.
			get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
			return m_Parent != null ? m_Parent.TransformPoint(p) : p;
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = m_Parent != null ? m_Parent.InverseTransformPoint(point) : point;
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
		}

		private static float Div(float a, float b) { return b != 0f ? a / b : 0f; }

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-10f)
			{
				rotation = Quaternion.LookRotation(dir, Vector3.up);
			}
		}

		/// <summary>Rotates about its own axes, Z then X then Y, by the angles in degrees.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent)
			{
				return;
			}
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			m_Parent?.m_Children.Remove(this);
			m_Parent = p;
			p?.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 parentScale = p != null ? p.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
			}
			if (wasActive != gameObject.activeInHierarchy)
			{
				EngineLoop.ActiveChanged(gameObject, !wasActive);
			}
		}

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		/// <summary>The position from its anchors, here the parent's pivot: the local x and y.</summary>
		public Vector2 anchoredPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}
	}
}
