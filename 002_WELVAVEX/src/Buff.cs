using System.Collections.Generic;
using UnityEngine;

public class Buff
{
	public	TypeConverter.TYPE			BuffType;

	public	List<GameObject>			BuffEffList			= new List<GameObject>();

	/// <summary>
	/// Zero means the buff never expires through BuffController.Update.
	/// </summary>
	public	float						ContinousTime;			// Add Buff Time..										버프 적용 후 유효시간 
	/// <summary>
	/// Zero or less disables repeated Invoke calls.
	/// </summary>
	public	float						CycleTime;				// 타입에 따라서 다른 의미 가짐..						버프 실행 증 간격 시간
	public	float						AttachTime;				// To Add Time..
	public	float						InvokeTime;				// To Apply Time..

	public	object[]					Values;

	public	Controller					Target;					// Current Target..
	public	Controller					Caster;					// Current Caster..

	public	bool						bCancelable;

	public Buff()
	{
	}

// Buff(Add, Update)

	public void OnAttach(Controller NewCater, Controller NewTarget, TypeConverter.TYPE NewBuffType, object[] oValues, float fContinousTime, bool Cancelable = true, GameObject Effect = null, float fCycleTime = 0.0f )
	{
		Target				=  NewTarget;
		Caster				=  NewCater;

		BuffType			=  NewBuffType;
		Values				=  oValues;
		ContinousTime		=  fContinousTime;
		CycleTime			=  fCycleTime;
		
		// Expiry is measured from Time.time at attach.
		AttachTime			=  Time.time;

		bCancelable			=  Cancelable;

		AddEffect(Effect);
		// Applies immediately once on attach; cycles are then counted from this time.
		Invoke();
	}

// Buff (Add, Update)

	#region Effect Functions

	public void AddEffect(GameObject EffectObject)
	{
		if(EffectObject != null)
		{
			BuffEffList.Add(EffectObject);
		}
	}

	public void EndEffect()
	{
		for(int i = 0; i < BuffEffList.Count; i++)
		{
			if(BuffEffList[i] != null)
			{
				ResourceManager.Destroy(BuffEffList[i], 0f);
			}
		}
		
		BuffEffList.Clear();
	}
	#endregion

// Buff(Remove)
	public bool IsDetach()
	{
		if(Target == null)
		{
			return true;
		}

		return false;
	}

	public void OnDetach()
	{
		EndEffect();
		Revoke();
	}
	
	public void Update()
	{
		// Fires at most once per frame however much time passed; InvokeTime resets to now, so
		// overshoot is lost.
		if( CycleTime > 0.0f && Time.time -InvokeTime > CycleTime )
		{
			Invoke();
		}
	}

	private void Invoke()			//	모든 타입 적용시 사용
	{
		InvokeTime							=  Time.time;

		if(Target == null)
		{
			return;
		}

		switch(BuffType)
		{
			default :										break;
		}

	}
	
	private void Revoke()			//	표시된 타입 적용시 사용
	{
		switch(BuffType)
		{
			default :										break;
		}
	}
}//CBuff
