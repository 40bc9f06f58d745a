// Stands in for the Unity engine: colliders, rigid bodies, joints, navigation and particles. Nothing is simulated;
// the values are kept. A ray cast meets the colliders by their bounds.
namespace UnityEngine
{
	public static class Physics
	{
		// The nearest enabled collider of an active object that the ray meets.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			foreach (Object o in Engine.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				float fEnter;
				if (c.enabled && Enter(c.bounds, ray, out fEnter) && (hitInfo.collider == null || fEnter < hitInfo.distance))
					hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(fEnter), distance = fEnter };
			}
			return hitInfo.collider != null;
		}

		// The distance along the ray to where it enters the box, through the three pairs of its faces.
		static bool Enter(Bounds b, Ray ray, out float fEnter)
		{
			float[] afOrigin = { ray.origin.x, ray.origin.y, ray.origin.z }, afDirection = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] afMin = { b.min.x, b.min.y, b.min.z }, afMax = { b.max.x, b.max.y, b.max.z };
			float fNear = 0f, fFar = float.MaxValue;
			for (int i = 0; i < 3; ++i)
			{
				if (System.Math.Abs(afDirection[i]) < 1e-6f)
				{
					if (afOrigin[i] < afMin[i] || afOrigin[i] > afMax[i])
						fFar = -1f;
					continue;
				}
				float f1 = (afMin[i] - afOrigin[i]) / afDirection[i], f2 = (afMax[i] - afOrigin[i]) / afDirection[i];
				fNear = System.Math.Max(fNear, System.Math.Min(f1, f2));
				fFar = System.Math.Min(fFar, System.Math.Max(f1, f2));
			}
			fEnter = fNear;
			return fNear <= fFar;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }

		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
		}
	}

	public class CapsuleCollider : Collider
	{
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
	}

	public class Rigidbody : Component
	{
		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}
	}

	public class Joint : Component
	{
		public Vector3 connectedAnchor { get; set; }
	}

	public sealed class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
	}

	// The nav mesh is an open plane: a path runs straight from the agent to the target.
	public class NavMeshAgent : Behaviour
	{
		public float radius { get; set; } = 0.5f;
		public float speed { get; set; } = 3.5f;
		public Vector3 velocity { get; set; }
		public float acceleration { get; set; } = 8f;

		// Only an enabled agent of an active object finds a path, as in Unity.
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			if (!enabled || !gameObject.activeInHierarchy)
			{
				path.corners = new Vector3[0];
				return false;
			}
			path.corners = new Vector3[] { transform.position, targetPosition };
			return true;
		}

		public void Stop()
		{
			velocity = Vector3.zero;
		}
	}

	public class NavMeshObstacle : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
		public float startSpeed { get; set; }
		public float startSize { get; set; }
		public float startRotation { get; set; }
		public float gravityModifier { get; set; }

		public void Play()
		{
		}

		public void Clear()
		{
		}
	}
}
