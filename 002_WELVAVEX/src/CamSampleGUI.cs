/*
 * Draws an immediate-mode button panel that drives a camera controller sample. The left column
 * switches camera states and calls features of the active camera; the right column picks the
 * camera target or fills a waypoint list. Component-specific actions read m_CameraBase, then fetch
 * the CameraWaypoint or CameraFollowGroupLookAt component from it, and skip the action when either
 * is null. All logic is in OnGUI; Start and Update are empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class CamSampleGUI : MonoBehaviour 
{
	public LDCameraControllerSample m_CameraController = null;
	public GameObject m_Cylineder = null;
	public GameObject m_Sphere = null;
	public GameObject m_Cube = null;
	/// <summary>
	/// Press counter for ChangeTarget: its value modulo the waypoint count picks the next index. It
	/// rises by one on each press that finds a CameraWaypoint.
	/// </summary>
	private int i = 0;
	/// <summary>
	/// Copied to an array and handed to the group look-at component when GroupTarget is pressed.
	/// </summary>
	public List<Transform> m_GroupTargetList = new List<Transform>();
	
	void Start () 
	{

	}

	/// <summary>
	/// Serves as both each button's height and the vertical step between rows.
	/// </summary>
	float buttonHeight = 30;
	float buttonWidth  = 150;
	void Update()
	{

	}

	void OnGUI()
	{
		// Top edge of the next button. Each later Rect advances it with fY += buttonHeight inside
		// the call, so rows stack at 0, 30, 60 and so on.
		float fY = 0;
		// Rebuilt on every OnGUI pass from the current skin's button style, with the font enlarged
		// to 18.
		GUIStyle style = new GUIStyle(GUI.skin.button);
		style.fontSize = 18;
		// GUI.Button returns true only on the event where the click lands, so each branch runs
		// once per click.
		if(GUI.Button(new Rect(0,fY,buttonWidth,buttonHeight), "Default", style))
		{
			m_CameraController.ChangeState(LDCameraControllerSample.CameraType.DEFAULT);
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "Orbit", style))
		{
			m_CameraController.ChangeState(LDCameraControllerSample.CameraType.ORBIT);
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "FreeView", style))
		{
			m_CameraController.ChangeState(LDCameraControllerSample.CameraType.FREEVIEW);		
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "Follow", style))
		{
			m_CameraController.ChangeState(LDCameraControllerSample.CameraType.FOLLOW);		
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "FollowLookAt", style))
		{
			m_CameraController.ChangeState(LDCameraControllerSample.CameraType.FOLLOW_LOOKAT);		
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "FollowGroupLookAt", style))
		{
			m_CameraController.ChangeState(LDCameraControllerSample.CameraType.FOLLOW_GROUP_LOOKAT);		
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "Waypoint", style))
		{
			m_CameraController.ChangeState(LDCameraControllerSample.CameraType.WAYPOINT);		
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "PreTarget", style))
		{
			if(null != m_CameraController.m_CameraBase)
			{
				CameraWaypoint waypoint = m_CameraController.m_CameraBase.GetComponent<CameraWaypoint>();
				if(null != waypoint)
				{
					waypoint.ChangePreTarget();
				}
			}
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "NextTarget", style))
		{
			if(null != m_CameraController.m_CameraBase)
			{
				CameraWaypoint waypoint = m_CameraController.m_CameraBase.GetComponent<CameraWaypoint>();
				if(null != waypoint)
				{
					waypoint.ChangeNextTarget();
				}
			}
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "ChangeTarget", style))
		{
			if(null != m_CameraController.m_CameraBase)
			{
				CameraWaypoint waypoint = m_CameraController.m_CameraBase.GetComponent<CameraWaypoint>();
				if(null != waypoint)
				{
					// With no waypoints the index is 0. Otherwise presses cycle through the list:
					// with six entries, the first seven presses ask for 0, 1, 2, 3, 4, 5, 0.
					if(waypoint.WaypointList.Count == 0)
						waypoint.ChangeIndexTarget(0);
					else
						waypoint.ChangeIndexTarget(i%waypoint.WaypointList.Count);
					i++;
				}
			}
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "ShakeCamera", style))
		{
			if(null != m_CameraController.m_CameraBase)
			{
				// Starts a DURATION-type shake on the active camera with the arguments 0.1, 10 and
				// true.
				m_CameraController.m_CameraBase.ActiveShake(CameraBase.CameraShakeType.DURATION, 0.1f, 10f, true);
			}
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "StopShake", style))
		{
			if(null != m_CameraController.m_CameraBase)
			{
				m_CameraController.m_CameraBase.DeActiveShake();
			}
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "GroupTarget", style))
		{
			if(null != m_CameraController.m_CameraBase)
			{
				CameraFollowGroupLookAt gorupLookAt = m_CameraController.m_CameraBase.GetComponent<CameraFollowGroupLookAt>();
				if(null != gorupLookAt)
				{
					gorupLookAt.ActiveGroupTarget(m_GroupTargetList.ToArray());
				}
			}
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "StopGroupTarget", style))
		{
			if(null != m_CameraController.m_CameraBase)
			{
				CameraFollowGroupLookAt gorupLookAt = m_CameraController.m_CameraBase.GetComponent<CameraFollowGroupLookAt>();
				if(null != gorupLookAt)
				{
					gorupLookAt.DeActiveGroupTarget();
				}
			}
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "SetFOV-10", style))
		{
			if(null != m_CameraController.m_CameraBase)
			{
				// Reads the current field of view and passes 10 less to SetFOV, with no clamping
				// here.
				m_CameraController.m_CameraBase.SetFOV(m_CameraController.m_CameraBase.GetCurrentFOV() - 10);
			}
		}
		if(GUI.Button(new Rect(0,fY += buttonHeight,buttonWidth,buttonHeight), "SetFOV+10", style))
		{
			if(null != m_CameraController.m_CameraBase)
			{
				m_CameraController.m_CameraBase.SetFOV(m_CameraController.m_CameraBase.GetCurrentFOV() + 10);
			}
		}

		// Resets the row counter so the right column starts at the top, placed against the
		// screen's right edge at Screen.width - buttonWidth.
		fY = 0;
		if (GUI.Button(new Rect(Screen.width - buttonWidth, fY, buttonWidth, buttonHeight),	"Cylineder", style))
		{
			m_CameraController.ChangeTarget(m_Cylineder.transform);
		}
		if (GUI.Button(new Rect(Screen.width - buttonWidth, fY += buttonHeight, buttonWidth, buttonHeight),	"Sphere", style))
		{
			m_CameraController.ChangeTarget(m_Sphere.transform);
		}
		if (GUI.Button(new Rect(Screen.width - buttonWidth, fY += buttonHeight, buttonWidth, buttonHeight),	"Cube", style))
		{
			m_CameraController.ChangeTarget(m_Cube.transform);
		}
		// Skips one row, leaving a blank gap above V_SetList.
		fY += buttonHeight;
		// Appends six waypoints whose view targets are scene objects found by the names "1" to
		// "6". Each press appends six more. GameObject.Find returns null when no object has the
		// name, and reading .transform then throws.
		if (GUI.Button(new Rect(Screen.width - buttonWidth, fY += buttonHeight, buttonWidth, buttonHeight),	"V_SetList", style))
		{
			if(null != m_CameraController.m_CameraBase)
			{
				CameraWaypoint waypoint = m_CameraController.m_CameraBase.GetComponent<CameraWaypoint>();
				if(null != waypoint)
				{
					CameraWaypoinInfo info = new CameraWaypoinInfo();
					info.ViewTarget = GameObject.Find("1").transform;
					waypoint.WaypointList.Add(info);
					info = new CameraWaypoinInfo();
					info.ViewTarget = GameObject.Find("2").transform;
					waypoint.WaypointList.Add(info);
					info = new CameraWaypoinInfo();
					info.ViewTarget = GameObject.Find("3").transform;
					waypoint.WaypointList.Add(info);
					info = new CameraWaypoinInfo();
					info.ViewTarget = GameObject.Find("4").transform;
					waypoint.WaypointList.Add(info);
					info = new CameraWaypoinInfo();
					info.ViewTarget = GameObject.Find("5").transform;
					waypoint.WaypointList.Add(info);
					info = new CameraWaypoinInfo();
					info.ViewTarget = GameObject.Find("6").transform;
					waypoint.WaypointList.Add(info);
				}
			}
		}
	}
}
