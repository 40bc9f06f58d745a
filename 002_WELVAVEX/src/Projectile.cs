using UnityEngine;

/// <summary>
/// A shot that flies along GetDirection at fVelocity and reports what its trigger touches.
/// Start runs OnInitialize and then AttachCollision; each frame OnUpdate moves it by the
/// "InGame_Projectile" time layer of the game's TimeModulator (Time.deltaTime without one).
/// </summary>
public class Projectile : MonoBehaviour
{
	public float fVelocity = 10f;
	public float fCollisionRadius = 0.5f;

	private Transform kCachedTrans = null;
	public Transform CachedTrans
	{
		get
		{
			if (kCachedTrans == null)
				kCachedTrans = transform;
			return kCachedTrans;
		}
	}

	public virtual void Start()
	{
		OnInitialize();
		AttachCollision(fCollisionRadius);
	}

	public virtual void Update()
	{
		float fDeltaTime = Time.deltaTime;
		if (Singleton<GameManager>.HasReferences() && Singleton<GameManager>.instance.timeModulator != null)
		{
			ModulateLayer kLayer = Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Scale, "InGame_Projectile");
			if (kLayer != null)
				fDeltaTime = kLayer.fDeltaTime;
		}
		OnUpdate(fDeltaTime);
	}

	public virtual void OnInitialize()
	{
	}

	/// <summary>
	/// Gives the shot a trigger sphere unless it already has a collider.
	/// </summary>
	public virtual void AttachCollision(float fCollisionRadius)
	{
		if (GetComponent<Collider>() != null)
			return;

		SphereCollider kSphere = gameObject.AddComponent<SphereCollider>();
		if (kSphere != null)
		{
			kSphere.radius = fCollisionRadius;
			kSphere.isTrigger = true;
		}
	}

	public virtual Vector3 GetDirection()
	{
		return CachedTrans.forward;
	}

	public virtual void OnUpdate(float fDeltaTime)
	{
		CachedTrans.position += GetDirection() * fVelocity * fDeltaTime;
	}

	public virtual void OnTriggerEnter(Collider kInstigatedBy)
	{
		if (kInstigatedBy != null && kInstigatedBy.gameObject != gameObject)
			OnHitTargets(new GameObject[] { kInstigatedBy.gameObject });
	}

	public virtual void OnHitTargets(GameObject[] arrSubjects)
	{
		OnTerminate();
	}

	public virtual void OnTerminate()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Smallest box holding every given position; an empty list gives an empty box at the origin.
	/// </summary>
	public Bounds TransformListToBounds(Transform[] arrTransforms)
	{
		Bounds kBounds = new Bounds(Vector3.zero, Vector3.zero);
		bool bFirst = true;
		foreach (Transform kTrans in arrTransforms)
		{
			if (kTrans == null)
				continue;
			if (bFirst)
			{
				kBounds = new Bounds(kTrans.position, Vector3.zero);
				bFirst = false;
			}
			else
				kBounds.Encapsulate(new Bounds(kTrans.position, Vector3.zero));
		}
		return kBounds;
	}
}
