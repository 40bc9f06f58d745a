using UnityEngine;

/// <summary>
/// Turns this object toward target (shifted by vOffset) at speed each frame; the lobby camera
/// adds it to keep a character in view.
/// </summary>
public class LookAtTarget : MonoBehaviour
{
	public Transform target;
	public float speed = 8f;
	public Vector3 vOffset = Vector3.zero;

	void LateUpdate()
	{
		if (target == null)
			return;

		Vector3 vDirection = target.position + vOffset - transform.position;
		if (vDirection.sqrMagnitude <= 0f)
			return;

		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(vDirection), Mathf.Clamp01(speed * Time.deltaTime));
	}
}
