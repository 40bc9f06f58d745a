// Stands in for the Unity engine: colliders, rigid bodies, joints, navigation and particles. Nothing is simulated;
// the values are kept.
namespace UnityEngine
{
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
