/*
 * Maps a camera-type enum to camera class names and hands that name to the base controller's
 * string-based ChangeState.
 */
using UnityEngine;

public class LDCameraControllerSample : CameraController 
{
	public enum CameraType
	{
		NONE,
		DEFAULT,
		ORBIT,
		FREEVIEW,
		FOLLOW,
		FOLLOW_LOOKAT,
        FOLLOW_GROUP_LOOKAT,
        WAYPOINT
    }

    public CameraType CamType;
	
	public override void InitCamerBases()
	{
		base.InitCamerBases();
		
	}
	
	// Public function, to change the state camera.
	public void ChangeState(CameraType newCameraType)
	{
		base.ChangeState( GetCameraClassName(newCameraType) );
	}
    /// <summary>
    /// Returns the class name for each listed type. NONE or any unlisted value yields string.Empty,
    /// which ChangeState passes on to the base unchanged.
    /// </summary>
    string GetCameraClassName(CameraType newCameraType)
    {
        switch (newCameraType)
        {
            case CameraType.DEFAULT:
                return "CameraDefault";
            case CameraType.ORBIT:
                return "CameraOrbit";
            case CameraType.FREEVIEW:
                return "CameraFreeView";
            case CameraType.FOLLOW:
                return "CameraFollow";
            case CameraType.FOLLOW_LOOKAT:
                return  "CameraFollowLookAt";
            case CameraType.FOLLOW_GROUP_LOOKAT:
                return "CameraFollowGroupLookAt";
            case CameraType.WAYPOINT:
                return "CameraWaypoint";
        }
        return string.Empty;
    }
}
