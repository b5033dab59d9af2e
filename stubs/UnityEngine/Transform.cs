// Stand-in for the Unity engine, not Unity itself: a transform hierarchy with world and local poses.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component
	{
		Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		internal Transform() { }

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (m_parent != null) m_parent.children.Remove(this);
			else gameObject.scene?.roots.Remove(gameObject);
			m_parent = newParent;
			if (newParent != null) newParent.children.Add(this);
			else gameObject.MoveToScene(gameObject.scene ?? PlayerLoop.activeScene);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + m_parent.rotation * localPosition; }
			set { localPosition = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
		public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }

		/// <summary>A direct child with that name.</summary>
		public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }

		public void Translate(Vector3 translation) { position = position + rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
	}
}
