/*
 * Every frame sets the local position to the object's current rotation times a 0.25 up offset,
 * then points it straight down.
 */
using UnityEngine;

public class BlobShadow : MonoBehaviour
{
	Transform CachedTrans;

	void Awake()
	{
		CachedTrans = transform;
	}

	void Start()
	{
		CachedTrans.localPosition = Vector3.zero;
		CachedTrans.localRotation = Quaternion.identity;
	}

	void Update()
	{
		CachedTrans.localPosition = CachedTrans.rotation * (Vector3.up * 0.25f);
		CachedTrans.rotation = Quaternion.LookRotation(Vector3.down);
	}
}
