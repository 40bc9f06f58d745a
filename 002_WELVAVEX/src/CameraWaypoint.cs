using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One stop of a CameraWaypoint: the transform whose place and facing the camera takes.
/// </summary>
[System.Serializable]
public class CameraWaypoinInfo
{
	public Transform ViewTarget;
}

/// <summary>
/// Moves the camera to the current waypoint's place and facing, at CameraPosSpeed and
/// CameraRotSpeed; the next and previous calls wrap around the list.
/// </summary>
public class CameraWaypoint : CameraBase
{
	public List<CameraWaypoinInfo> WaypointList = new List<CameraWaypoinInfo>();
	protected int iCurrentIndex = 0;

	public virtual void ChangeIndexTarget(int iIndex)
	{
		if (iIndex < 0 || iIndex >= WaypointList.Count)
			return;
		iCurrentIndex = iIndex;
	}

	public virtual void ChangeNextTarget()
	{
		if (WaypointList.Count > 0)
			ChangeIndexTarget((iCurrentIndex + 1) % WaypointList.Count);
	}

	public virtual void ChangePreTarget()
	{
		if (WaypointList.Count > 0)
			ChangeIndexTarget((iCurrentIndex - 1 + WaypointList.Count) % WaypointList.Count);
	}

	protected override void LateUpdate()
	{
		if (!IsBlockUpdate && iCurrentIndex < WaypointList.Count && WaypointList[iCurrentIndex] != null && WaypointList[iCurrentIndex].ViewTarget != null)
		{
			Transform kWaypoint = WaypointList[iCurrentIndex].ViewTarget;
			transform.position = Vector3Lerp(transform.position, kWaypoint.position, CameraPosSpeed * Time.deltaTime);
			transform.rotation = QuaternionLerp(transform.rotation, kWaypoint.rotation, CameraRotSpeed * Time.deltaTime);
		}

		base.LateUpdate();
	}
}
