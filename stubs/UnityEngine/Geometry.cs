// Stands in for the Unity engine: rectangles, bounding boxes, rays, planes, layer masks and animation curves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Rect(Rect source) : this(source.x, source.y, source.width, source.height)
		{
		}

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		// Whether the two rectangles share some area.
		public bool Overlaps(Rect other)
		{
			return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
		}

		public Vector2 center
		{
			get { return new Vector2(x + width / 2f, y + height / 2f); }
			set
			{
				x = value.x - width / 2f;
				y = value.y - height / 2f;
			}
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 size { get { return extents * 2f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void Encapsulate(Bounds bounds)
		{
			Vector3 vMin = Vector3.Min(min, bounds.min);
			Vector3 vMax = Vector3.Max(max, bounds.max);
			center = (vMin + vMax) * 0.5f;
			extents = (vMax - vMin) * 0.5f;
		}
	}

	public struct Ray
	{
		internal Vector3 origin;
		internal Vector3 direction;

		internal Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = Vector3.Normalize(direction);
		}

		public Vector3 GetPoint(float distance)
		{
			return origin + direction * distance;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public struct Plane
	{
		Vector3 m_vNormal;
		float m_fDistance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_vNormal = Vector3.Normalize(inNormal);
			m_fDistance = -Vector3.Dot(m_vNormal, inPoint);
		}

		public bool Raycast(Ray ray, out float enter)
		{
			float fDenominator = Vector3.Dot(ray.direction, m_vNormal);
			float fNumerator = -Vector3.Dot(ray.origin, m_vNormal) - m_fDistance;
			if (Math.Abs(fDenominator) < 1e-6f)
			{
				enter = 0f;
				return false;
			}
			enter = fNumerator / fDenominator;
			return enter > 0f;
		}
	}

	public struct LayerMask
	{
		static readonly List<string> s_ltNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		int m_iMask;

		public int value
		{
			get { return m_iMask; }
			set { m_iMask = value; }
		}

		public static implicit operator LayerMask(int intVal)
		{
			return new LayerMask { m_iMask = intVal };
		}

		// Built-in layers keep Unity's numbers; the project's own layer names get the next free number from 8 on.
		public static int NameToLayer(string layerName)
		{
			int iLayer = s_ltNames.IndexOf(layerName);
			if (iLayer >= 0 || string.IsNullOrEmpty(layerName))
				return iLayer;
			if (s_ltNames.Count >= 32)
				return -1;
			s_ltNames.Add(layerName);
			return s_ltNames.Count - 1;
		}
	}

	public struct Keyframe
	{
		internal float time;
		internal float value;
		internal float inTangent;
		internal float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		internal Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}
	}
}
