using UnityEngine;
using System.Collections.Generic;

public class CameraController : MonoBehaviour
{
	public Camera m_Camera;
	
	public Transform Target;
	public CameraBase m_CameraBase;
	
	public Dictionary<string, CameraBase> dicCameraRegistry = new Dictionary<string, CameraBase>();
    
	/// <summary>
	/// 카메라 Awake.
	/// </summary>
	protected virtual void Awake()
	{
		m_Camera				= this.camera;

		// Camera 종류 초기화.
		InitCamerBases();
	}
	
	/// <summary>
	/// 카메라 Start.
	/// </summary>
	protected virtual void Start()
	{	
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	#region Init Camera Types.
		
	/// <summary>
	/// Camera 초기화.
	/// </summary>
	public virtual void InitCamerBases()
	{
		// Default.
		AddCameraBase<CameraDefault>();
		
		// Free.
		AddCameraBase<CameraFreeView>();

		// Orbit.
		AddCameraBase<CameraOrbit>();
		
		// Dungeon.
		AddCameraBase<CameraFollow>();
		AddCameraBase<CameraFollowLookAt>();
		AddCameraBase<CameraFollowGroupLookAt>();
		AddCameraBase<CameraWaypoint>();
	}
	
	/// <summary>
	/// 카메라 Type 등록.
	/// </summary>
	/// <returns>result succes or fails.</returns>
	public virtual bool AddCameraBase<T>()
	{
		// AddComponent by string needs the class name to match a MonoBehaviour script; the result
		// stays disabled until ChangeState enables it.
		CameraBase cameraBase		= this.gameObject.AddComponent(typeof(T).ToString()) as CameraBase;
		cameraBase.enabled			= false;
		cameraBase.IsBlockUpdate	= true;
		
		// A duplicate type adds a second disabled component but keeps the first registration.
		if (!dicCameraRegistry.ContainsKey(typeof(T).ToString()))
		{
			dicCameraRegistry.Add(typeof(T).ToString(), cameraBase);
		}
		
		return true;
	}
	#endregion
	//----------------------------------------------------------
    
	//----------------------------------------------------------
	/// <summary>
	/// Camera Type을 strNewState을 바꿔준다.
	/// </summary>
	/// <param name="strNewState">Camera Type.</param>
	public virtual void ChangeState(string strNewState)
	{
		if (null != m_CameraBase)
		{
			// Switching to the current type does nothing, so Open is not re-run.
			if (strNewState == m_CameraBase.GetType().ToString())
			{
				return;
			}
		}
		
		// 이전 Type Camera 종료.
		if (null != m_CameraBase)
		{
			m_CameraBase.Close();
			
			m_CameraBase.enabled	= false;
			m_CameraBase.IsBlockUpdate	= true;
		}
		
		CameraBase cameraBase = null;
		if (dicCameraRegistry.TryGetValue(strNewState, out cameraBase))
		{
			// Looks the component up again on m_Camera rather than using the registry entry; both
			// are on the same object only if m_Camera is this object's camera.
			m_CameraBase				= m_Camera.GetComponent(strNewState) as CameraBase;
			
			m_CameraBase.enabled		= true;
			m_CameraBase.IsBlockUpdate	= false;
			// Open resets ViewTarget to Target, overriding any per-mode target.
			m_CameraBase.Open(Target);
		}
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	/// <summary>
	/// 카메라가 Focus된 타겟을 바꿔준다.
	/// </summary>
	/// <param name="target">카메라가 새로 Focus해야할 타겟.</param>
	public virtual void ChangeTarget(Transform target)
	{	
		Target				= target;
		if (null != m_CameraBase)
		{
			(m_CameraBase as CameraBase).ViewTarget		= target;
		}
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	/// <summary>
	/// 카메라 Update.
	/// </summary>
	private void Update()
	{
	}
	//----------------------------------------------------------
}
