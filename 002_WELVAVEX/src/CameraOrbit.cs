using UnityEngine;

/// <summary>
/// Circles the view target at Distance: yaw and pitch follow the mouse axes, the wheel changes
/// the distance, and the camera keeps facing the target.
/// </summary>
public class CameraOrbit : CameraBase
{
	private const float OrbitSensitivity = 5f;
	private const float ZoomSensitivity = 2f;

	protected float RotationHor = 20f;
	protected float RotationVer = 0f;

	protected override void LateUpdate()
	{
		if (!IsBlockUpdate && ViewTarget != null)
		{
			RotationVer += Input.GetAxis("Mouse X") * OrbitSensitivity;
			RotationHor = ClampAngle(RotationHor - Input.GetAxis("Mouse Y") * OrbitSensitivity, -80f, 80f);
			Distance = Mathf.Max(1f, Distance - Input.GetAxis("Mouse ScrollWheel") * ZoomSensitivity);

			Quaternion kRotation = Quaternion.Euler(RotationHor, RotationVer, 0f);
			transform.position = Vector3Lerp(transform.position, GetViewTargetPosition() + kRotation * new Vector3(0f, 0f, -Distance), CameraPosSpeed * Time.deltaTime);
			transform.rotation = QuaternionLerp(transform.rotation, kRotation, CameraRotSpeed * Time.deltaTime);
		}

		base.LateUpdate();
	}
}
