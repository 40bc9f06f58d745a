using UnityEngine;

/// <summary>
/// 카메라 CameraDefault.
/// </summary>
public class CameraDefault : CameraBase
{
	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	
}
