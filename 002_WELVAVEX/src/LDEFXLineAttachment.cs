/*
 * A line effect that stretches every child Beam from this object to a named target locator, offset
 * in that locator's own axes.
 */
using UnityEngine;

public class LDEFXLineAttachment : LDEFXAttachment
{
	// 어디에 붙을 것인지...
	public LDEFXAttachSlot enTargetAttachSlot;

	// 선이 끝나는 위치...
	public string strTargetSpotName = EFXAttachment.strEmptyName;
	public Vector3 vTargetDeltaPosition = Vector3.zero;
	
	//*********************************************************************************//
	// functions...
	//*********************************************************************************//
	public void SetLineInfo(LDEFXLocaleChunk TargetLocaleChunk)
	{
		Vector3 vTarget = transform.position;
		
		// If the locator is not found, the beams keep their previous endpoints.
		EFXLocator kEFXLocator = TargetLocaleChunk.FindLocator(strTargetSpotName);
		
		if(kEFXLocator == null)
		{
			return;
		}
		
		// A locator at the origin turned 90° about y with offset (1,0,0) gives a target of
		// (0,0,-1).
		vTarget = kEFXLocator.transform.position + kEFXLocator.transform.rotation * vTargetDeltaPosition;
		
		// 라인을 출력할 경우 타겟 좌표를 보정합니다(사용자가 세팅된 오브젝트의 축을 인식하지 못하므로)
		foreach(CALDATO.Beam kBeam in transform.GetComponentsInChildren<CALDATO.Beam>(true))
		{
			// The true argument makes inactive beams get updated too.
			kBeam.SetSource(transform.position);
			kBeam.SetTarget(vTarget);
		}
	}
}
