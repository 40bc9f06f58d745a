/*
 * Follow camera: each late update runs the base FOV and shake step, then, unless IsBlockUpdate is
 * set, eases toward a point behind ViewTarget, and always applies the rotation offset.
 */
using UnityEngine;

/// <summary>
/// CameraFollow.
/// </summary>
public class CameraFollow : CameraBase
{
	public float RotationHor					= 0f;
	public float RotationVer					= 0f;
	public Vector3 m_ViewTargetRotOffset		= new Vector3(0f, 0f, 0f);

	//----------------------------------------------------------
	public float fMinDistance = 10;
		
	//----------------------------------------------------------
	/// <summary>
	/// .. INIT .. .
	/// </summary>
	protected override void Init()
	{
		base.Init();
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	/// <summary>
	/// .. LateUpdate .. .
	/// </summary>
	protected override void LateUpdate()
	{
		base.LateUpdate();

		if (!IsBlockUpdate)
		{
			// RotationHor turns around x and RotationVer around y; the distance is at least
			// fMinDistance, so defaults 10 and 8 put the camera 10 units back.
			Vector3 vecTargetPos		= ViewTarget.transform.position + Quaternion.Euler(new Vector3(RotationHor, RotationVer, 0.0f)) * new Vector3(0.0f, 0.0f, -Mathf.Max(fMinDistance, Distance));
			// Snaps to the point once each axis's absolute values differ by under 0.001.
			transform.position	= Vector3Lerp(transform.position, vecTargetPos, CameraPosSpeed * Time.deltaTime);
		}
		
		// Update Rot.
		UpdateRotOffset();
	}
	
	/// <summary>
	/// .. 회전값 .. .
	/// </summary>
	protected virtual void UpdateRotOffset()
	{		
		// Rotate is relative, so a nonzero offset turns the camera again every frame.
		transform.Rotate(m_ViewTargetRotOffset);	
	}
	//----------------------------------------------------------

	//----------------------------------------------------------
	/// <summary>
	/// .. 카메라 Open .. .
	/// </summary>
	/// <param name="Target">Target.</param>
	public override void Open(Transform Target)
	{
		base.Open(Target);
	}
	
	/// <summary>
	/// .. 카메라 Close .. .
	/// </summary>
	public override void Close()
	{
		base.Close();
	}
	//----------------------------------------------------------
	
}
