// Stands in for the Unity engine: Transform, the parent/child tree and the position, rotation and scale of an object.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_kParent;
		internal readonly List<Transform> m_ltChildren = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_kParent; }
			set { Engine.SetParent(this, value); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_kParent != null)
					t = t.m_kParent;
				return t;
			}
		}

		public int childCount
		{
			get { return m_ltChildren.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_ltChildren[index];
		}

		public IEnumerator GetEnumerator()
		{
			return m_ltChildren.ToArray().GetEnumerator();
		}

		// Finds a descendant by a path of child names separated by '/'; inactive children count.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string strPart in name.Split('/'))
			{
				if (strPart.Length == 0)
					continue;
				Transform kNext = null;
				foreach (Transform kChild in t.m_ltChildren)
				{
					if (kChild.m_kGameObject.name == strPart)
					{
						kNext = kChild;
						break;
					}
				}
				if (kNext == null)
					return null;
				t = kNext;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 position
		{
			get { return m_kParent == null ? localPosition : m_kParent.TransformPoint(localPosition); }
			set { localPosition = m_kParent == null ? value : m_kParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_kParent == null ? localRotation : m_kParent.rotation * localRotation; }
			set { localRotation = m_kParent == null ? value : Quaternion.Inverse(m_kParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return m_kParent == null ? localScale : Vector3.Scale(m_kParent.lossyScale, localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 v = localRotation * Vector3.Scale(localScale, position) + localPosition;
			return m_kParent == null ? v : m_kParent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 v = m_kParent == null ? position : m_kParent.InverseTransformPoint(position);
			return Vector3.InverseScale(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler(eulerAngles);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 vDir = worldPosition - position;
			if (vDir.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(vDir, Vector3.up);
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}
	}
}
