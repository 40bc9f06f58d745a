/*
 * Camera that, after the base FOV and shake step, eases its rotation each late update toward the
 * view target position raised by a fixed offset, at CameraRotSpeed.
 */
using UnityEngine;

/// <summary>
/// CameraCCTV.
/// </summary>
public class CameraCCTV : CameraBase
{
	/// <summary>
	/// .. LateUpdate .. .
	/// </summary>
	protected override void LateUpdate()
	{
		base.LateUpdate();
		
		LookAtTarget();
	}
	
	/// <summary>
	/// .. 타겟 바라보기 .. .
	/// </summary>
	protected virtual void LookAtTarget()
	{
		Vector3 vecTargetPos			= GetViewTargetPosition() + Variable.GetVector3(0f, 1f, 0f);
		Vector3 vecDir			= vecTargetPos - transform.position;
		
		Quaternion quatRot		= Quaternion.LookRotation(vecDir, Vector3.up);
		
		transform.rotation		= QuaternionLerp(transform.rotation, quatRot, CameraRotSpeed * Time.deltaTime);
	}
}
