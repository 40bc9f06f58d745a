/*
 * Create adds this component to a parent and stores a linked object. Runtime speed changes are
 * passed to AdjustSpeedRuntime for that object, and other speed changes are ignored.
 */
using UnityEngine;


public class NcDetachObject : NcEffectBehaviour 
{
	public GameObject			m_LinkGameObject;
	
	public static void Create( GameObject parentObj, GameObject linkObject )
	{		
		NcDetachObject clone = parentObj.AddComponent<NcDetachObject>();
		clone.m_LinkGameObject = linkObject;
	}
	
	// Change effect speed
	public override void OnUpdateEffectSpeed( float fSpeedRate, bool bRuntime )
	{
		if( bRuntime ) {
			AdjustSpeedRuntime( m_LinkGameObject, fSpeedRate );
		}
	}
}
