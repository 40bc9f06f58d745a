using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// AffectorSet: Affector의 같은 종류 묶음.
/// </summary>
public class AffectorSet
{
	/// <summary>
	/// Key under which the owning controller stores this set.
	/// </summary>
	protected string						strIdentity;
	protected AffectorsController			kAffectorsOwner;
	
	protected List<Affector>				ltAffectors	= new List<Affector>();
	
	//----------------------------------------------------------
	/// <summary>
	/// 초기화 함수.
	/// </summary>
	/// <param name="strIdentifier">식별자.</param>
	/// <param name="kControlOwner">이 AffectorSet를 소유한 AffectorsController.</param>
	public virtual void Initialize(string strIdentifier, AffectorsController kControlOwner)
	{
		strIdentity				= strIdentifier;
		kAffectorsOwner			= kControlOwner;
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	/// <summary>
	/// 등록된 AffectorSet중 index 번호로 리턴할 AffectorSet 받기.
	/// </summary>
	/// <param name="iIndex">index 번호.</param>
	/// <returns>등록된 AffectorSet.</returns>
	public virtual Affector GetAffector(int iIndex)
	{
		if (iIndex < 0 || iIndex >= ltAffectors.Count)
		{
			return null;
		}
		return ltAffectors[iIndex];
	}
	
	/// <summary>
	/// 이 AffectorSet를 소유한 AffectorsController 돌려주기.
	/// </summary>
	/// <returns>AffectorsController.</returns>
	public virtual AffectorsController GetAffectorOwner()
	{
		return kAffectorsOwner;
	}
	//----------------------------------------------------------

	//----------------------------------------------------------
	/// <summary>
	/// Affector 등록.
	/// </summary>
	/// <param name="kAffector">등록할 Affector.</param>
	public virtual bool AddAffector(Affector kAffector)
	{
		// 1) 일단, AffectorSet 안에 있는 중복을 허용하지 않는 Affector들에게 이과 관련된
		// Affector 를 적용한다는 걸 알려준다.
		foreach (Affector kEachAffector in ltAffectors.ToArray())
		{
			// Every existing affector hears about the newcomer before the accept decision, even if
			// the newcomer is then rejected.
			kEachAffector.OnWasOverlaped(kAffector);
		}
		
		// 2) AffectorSet(Group)이 비어 있거나. Affector가 중첩이 허용된 Affector일 경우에만 적용한다.
		if (ltAffectors.Count <= 0 || kAffector.AllowOverlap())
		{
			ltAffectors.Add(kAffector);
			
			// 3) Slot 초기화, AffectorOwner 초기화. AffectorSet(Group)안에 내용이 들어와서
			// 적용됨을 중계해준다.
			if (ltAffectors.Count <= 1)
			{
				// Fires only for the first affector, so the owner sees one appear event per
				// empty-to-occupied change.
				kAffectorsOwner.OnWasAppeared(this);
			}
			
			// 4) Affector 초기화.
			kAffector.kAffectorSet		= this;
			// The set must be assigned before OnPostInitialize, because timing later calls
			// kAffectorSet.RemoveAffector.
			kAffector.OnPostInitialize();
			kAffector.OnEnterAffector();
			
			return true;
		}
		
		return false;
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	/// <summary>
	/// Affector 삭제.
	/// </summary>
	/// <param name="kAffector">삭제할 Affector.</param>
	public virtual void RemoveAffector(Affector kAffector)
	{
		if (ltAffectors.Contains(kAffector))
		{
			// Affector 삭제.
			ltAffectors.Remove(kAffector);
			
			// Affector 삭제 여파.
			kAffector.OnFinishAffector();
			// Runs after OnFinishAffector, so the disappear event comes after the last affector
			// has finished.
			OnAffectorWasFinished(kAffector);
		}
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	/// <summary>
	/// Affector 배열 돌려주기.
	/// </summary>
	/// <returns>Affector 배열.</returns>
	public virtual Affector[] GetAffectorsToArray()
	{
		return ltAffectors.ToArray();
	}
	
	/// <summary>
	/// 원하는 Affector generic type으로 casting할 수 있는 Affector 배열 돌려주기.
	/// </summary>
	/// <returns>casting된 Affector 배열.</returns>
	public virtual T[] GetAffectorsToArray<T>()
	{
		List<T> ltcastAffectors	= new List<T>();
		foreach (Affector kAffector in ltAffectors.ToArray())
		{
			if (kAffector == null)
				continue;
			
			// The cast through object throws InvalidCastException if any affector is not a T.
			ltcastAffectors.Add((T)(object)kAffector);
		}
		
		return ltcastAffectors.ToArray();
	}
	//----------------------------------------------------------

	//----------------------------------------------------------
	/// <summary>
	/// Affector 삭제될 때 생기는 여파를 계산한다.
	/// </summary>
	/// <param name="kAffector">삭제된 Affector.</param>
	public virtual void OnAffectorWasFinished(Affector kAffector)
	{
		if (ltAffectors.Count <= 0)
		{
			kAffectorsOwner.OnWasDisappeared(this);
		}
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------	
	/// <summary>
	/// AffectorSet(Group) 종료.
	/// </summary>
	public virtual void OnDestroy()
	{
		// 종료: Affector들 종료.
		foreach (Affector kAffector in ltAffectors.ToArray())
		{
			// Unlike RemoveAffector, this does not raise OnWasDisappeared to the owner.
			kAffector.OnFinishAffector();
		}
		
		ltAffectors.Clear();
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	/// <summary>
	/// AffectorSet(Group) 업데이트.
	/// </summary>
	public virtual void OnUpdate()
	{
		// 업데이트: 각 Affector들 업데이트.
		Affector[] temp_kAffectors = ltAffectors.ToArray();
		// Iterates a snapshot because affectors may remove themselves during OnUpdate.
		foreach (Affector kAffector in temp_kAffectors)
		{
			kAffector.OnUpdate();
		}
	}
	//----------------------------------------------------------
}
