using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle camera: follows a helper object (GroupTarget) kept at the centre of a group of targets.
/// The helper moves toward the centre at ViewportMoveSpeed, per axis scaled by
/// GroupTargetMoveSensitivity. With IsAutoDistance the distance grows by DistanceSensitivity
/// while a target is nearer the screen edge than InViewportRange, and shrinks when all are well
/// inside.
/// </summary>
public class CameraFollowGroupLookAt : CameraFollowLookAt
{
	public GameObject GroupTarget;
	public bool IsAutoDistance;
	public float ViewportMoveSpeed = 5f;
	public float DistanceSensitivity = 0.1f;
	public Vector3 InViewportRange = new Vector3(0.1f, 0f, 0f);
	public Vector3 GroupTargetMoveSensitivity = Vector3.one;

	protected List<Transform> ltGroupTargets = new List<Transform>();

	/// <summary>
	/// Follows the given targets; null keeps the current group.
	/// </summary>
	public virtual void ActiveGroupTarget(Transform[] arrTargets)
	{
		if (arrTargets != null)
		{
			ltGroupTargets.Clear();
			ltGroupTargets.AddRange(arrTargets);
		}

		if (GroupTarget == null)
		{
			GroupTarget = new GameObject("CameraGroupTarget");
			GroupTarget.transform.position = GetGroupCenter(transform.position);
		}
		ViewTarget = GroupTarget.transform;
	}

	public virtual void DeActiveGroupTarget()
	{
		ltGroupTargets.Clear();
	}

	/// <summary>
	/// Puts the helper on the group centre and the camera on its place at once.
	/// </summary>
	public virtual void ImmediateUpdate()
	{
		if (GroupTarget == null)
			return;

		GroupTarget.transform.position = GetGroupCenter(GroupTarget.transform.position);
		ViewTarget = GroupTarget.transform;
		transform.position = GetFollowPosition();
		LookAtViewTarget(1f);
	}

	protected override void LateUpdate()
	{
		if (!IsBlockUpdate && GroupTarget != null)
		{
			Vector3 vCurrent = GroupTarget.transform.position;
			Vector3 vGap = GetGroupCenter(vCurrent) - vCurrent;
			Vector3 vMove = new Vector3(vGap.x * GroupTargetMoveSensitivity.x, vGap.y * GroupTargetMoveSensitivity.y, vGap.z * GroupTargetMoveSensitivity.z);
			GroupTarget.transform.position = vCurrent + vMove * Mathf.Clamp01(ViewportMoveSpeed * Time.deltaTime);

			if (IsAutoDistance)
				UpdateAutoDistance();
		}

		base.LateUpdate();
	}

	// Centre of the live targets, or vDefault when none is left.
	protected Vector3 GetGroupCenter(Vector3 vDefault)
	{
		Vector3 vSum = Vector3.zero;
		int iCount = 0;
		foreach (Transform kTarget in ltGroupTargets)
		{
			if (kTarget == null || !kTarget.gameObject.activeInHierarchy)
				continue;
			vSum += kTarget.position;
			++iCount;
		}
		return iCount > 0 ? vSum / iCount : vDefault;
	}

	protected virtual void UpdateAutoDistance()
	{
		Camera kCamera = GetComponent<Camera>();
		if (kCamera == null)
			return;

		bool bOutside = false;
		bool bWellInside = true;
		foreach (Transform kTarget in ltGroupTargets)
		{
			if (kTarget == null || !kTarget.gameObject.activeInHierarchy)
				continue;
			Vector3 vPoint = kCamera.WorldToViewportPoint(kTarget.position);
			if (vPoint.x < InViewportRange.x || vPoint.x > 1f - InViewportRange.x || vPoint.y < InViewportRange.y || vPoint.y > 1f - InViewportRange.y)
				bOutside = true;
			if (vPoint.x < InViewportRange.x * 2f || vPoint.x > 1f - InViewportRange.x * 2f)
				bWellInside = false;
		}

		if (bOutside)
			Distance += DistanceSensitivity;
		else if (bWellInside)
			Distance = Mathf.Max(fMinDistance, Distance - DistanceSensitivity);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (GroupTarget != null)
			Destroy(GroupTarget);
	}
}
