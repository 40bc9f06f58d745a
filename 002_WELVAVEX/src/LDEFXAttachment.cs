/*
 * A pooled effect attachment. Reuse through OnInitialize resets its timing and fade. Once the pool
 * has taken the object back, base time-stamp updates stop. Destruction first tries returning it to
 * the pool and falls back to the base teardown only when the pool refuses.
 */
using UnityEngine;

public class LDEFXAttachment : EFXAttachment
{
	// 어디에 붙을 것인지...
	public LDEFXAttachSlot enAttachSlot;
	
	// 오브젝트가 풀에 의해 반환 되었는지 체크하기 위하여
	private bool bReturnedToPool = false;
	
	//*********************************************************************************//
	// functions...
	//*********************************************************************************//
	public override void OnInitialize()
	{
		base.OnInitialize();
		
		// A pooled object is reused, so the elapsed time and pool flag from its last life are
		// cleared.
		fAccumTime = 0;
		bReturnedToPool = false;
		
		if(bAutoDestroy == true && bSmoothDestroy == true)
		{
			// A smooth auto-destroy may have faded the object out, so alpha starts at full again.
			OnAdjustSmoothAlpha(1);
		}
	}
	
	//----------------------------------------------------------------//
	// 오토 파괴...
	//----------------------------------------------------------------//
	public override void OnUpdateTimeStamp()
	{
		if(bReturnedToPool == false)
		{
			base.OnUpdateTimeStamp();
		}
	}
	//----------------------------------------------------------------//
	
	// 이펙트가 파괴되는(OnDestroy) 시점에 호출 됩니다...
	public override void OnDestroyObject()
	{
		// When true, OnUpdateTimeStamp stops advancing the base auto-destroy timing on the pooled
		// object.
		bReturnedToPool = GameManager.instance.LDResourcePoolManager.ReturnPoolObject(gameObject);
		
		if(bReturnedToPool == false)
		{
			base.OnDestroyObject();
		}
	}
}
