using UnityEngine;

/// <summary>
/// CameraFollow that also turns toward the view target (with its position offset).
/// </summary>
public class CameraFollowLookAt : CameraFollow
{
	protected override void LateUpdate()
	{
		base.LateUpdate();

		if (!IsBlockUpdate && ViewTarget != null)
			LookAtViewTarget(CameraRotSpeed * Time.deltaTime);
	}

	protected virtual void LookAtViewTarget(float fRate)
	{
		Vector3 vDirection = GetViewTargetPosition() - transform.position;
		if (vDirection.sqrMagnitude <= 0f)
			return;

		transform.rotation = QuaternionLerp(transform.rotation, Quaternion.LookRotation(vDirection, Vector3.up), fRate);
	}

	// Where CameraFollow places the camera for the current target and angles.
	protected Vector3 GetFollowPosition()
	{
		return ViewTarget.position + Quaternion.Euler(new Vector3(RotationHor, RotationVer, 0f)) * new Vector3(0f, 0f, -Mathf.Max(fMinDistance, Distance));
	}
}
