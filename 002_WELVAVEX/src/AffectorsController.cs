using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// AffectorsController: 업데이트 되는 Child Class의 Affector들을 관리하는 클래스.
/// </summary>
public class AffectorsController
{
	public Controller							kController;

	// 여러 AffectorSet.
	public Dictionary<string, AffectorSet>		dicAffectorSets = new Dictionary<string, AffectorSet>();
	
	// 여러 AffectorSet의 Type.
	public Dictionary<string, System.Type>		dicAffectorSetClassess = new Dictionary<string, System.Type>();

	//----------------------------------------------------------
	#region Registry AffectorSets/Affectors.
	/// <summary>
	/// AffectorSet Type 등록.
	/// </summary>
	/// <param name="strIdentity">식별자.</param>
	/// <param name="kAffectorSetClasses">등록할 AffectorSet Type.</param>
	/// <param name="bReplace">식별자가 존재할 때 대체할지 여부.</param>
	public virtual void AddAffectorSetClasses(string strIdentity, System.Type kAffectorSetClasses, bool bReplace = false)
	{
		if (dicAffectorSetClassess.ContainsKey(strIdentity))
		{
			if (!bReplace)
			{
				return;
			}
			
			dicAffectorSetClassess.Remove(strIdentity);
		}
		// Adding is skipped silently when the key exists and bReplace is false.
		dicAffectorSetClassess.Add(strIdentity, kAffectorSetClasses);
	}
	
	/// <summary>
	/// 등록된 AffectorSet의 Type받기.
	/// </summary>
	/// <param name="strIdentity">식별자.</param>
	/// <returns>등록된 AffectorSet의 Type.</returns>
	public virtual System.Type GetAffectorSetClasses(string strIdentity)
	{
		System.Type kAffectorSetClasses = null;
		
		if (!dicAffectorSetClassess.TryGetValue(strIdentity, out kAffectorSetClasses))
		{
			// Unregistered identities fall back to the plain AffectorSet type.
			return typeof(AffectorSet);
		}
		
		return kAffectorSetClasses;
	}
	
	/// <summary>
	/// Affector 등록.
	/// </summary>
	/// <param name="strIdentity">식별자.</param>
	/// <param name="kAffector">초기화할 Affector.</param>
	public virtual bool AddAffector(string strIdentity, Affector kAffector)
	{
		AffectorSet kAffectorSet = GetAffectorSet(strIdentity);
		if (kAffectorSet == null)
		{
			// Returns null, not an exception, if the registered type is not an AffectorSet; the
			// type must have a public parameterless constructor.
			kAffectorSet = System.Activator.CreateInstance(GetAffectorSetClasses(strIdentity)) as AffectorSet;
			if (kAffectorSet == null)
			{
				return false;
			}

			kAffectorSet.Initialize(strIdentity, this);
			dicAffectorSets.Add(strIdentity, kAffectorSet);
		}

		// Affector 등록.
		return kAffectorSet.AddAffector(kAffector);
	}

	/// <summary>
	/// Affector 등록.
	/// </summary>
	/// <param name="kAffector">초기화할 Affector.</param>
	public virtual bool AddAffector(Affector kAffector)
	{
		// The key is the affector's ToString(), which by default is the type name, so one set per
		// affector class.
		return AddAffector(kAffector.ToString(), kAffector);
	}
	
	/// <summary>
	/// Affector 삭제.
	/// </summary>
	/// <param name="kAffector">삭제할 Affector.</param>
	public virtual void RemoveAffector(Affector kAffector)
	{
		// Must use the same ToString key that AddAffector used, or the set is not found.
		AffectorSet kAffectorSet = GetAffectorSet(kAffector.ToString());
		if (kAffectorSet != null)
		{
			kAffectorSet.RemoveAffector(kAffector);
		}
	}
	#endregion
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	/// <summary>
	/// 등록된 AffectorSet 등록받기.
	/// </summary>
	/// <param name="strIdentity">식별자.</param>
	/// <returns>등록된 AffectorSet.</returns>
	public virtual AffectorSet GetAffectorSet(string strIdentity)
	{
		AffectorSet kAffectorSet = null;
		
		if (!dicAffectorSets.TryGetValue(strIdentity, out kAffectorSet))
		{
			return null;
		}
		
		return kAffectorSet;
	}
	
	/// <summary>
	/// 등록된 AffectorSet 배열 등록받기.
	/// </summary>
	/// <returns>등록된 AffectorSet 배열.</returns>
	public virtual AffectorSet[] GetAffectorSetsToArray()
	{
		List<AffectorSet> vecAffectorSets = new List<AffectorSet>();
		
		System.Collections.IDictionaryEnumerator dicEnumerator = dicAffectorSets.GetEnumerator();
		while (dicEnumerator.MoveNext())
		{
			vecAffectorSets.Add(dicEnumerator.Value as AffectorSet);
		}
		
		return vecAffectorSets.ToArray();
	}
	//----------------------------------------------------------

	//----------------------------------------------------------
	/// <summary>
	/// Controller의 Update 할 때 같이 불리어지는 함수.
	/// </summary>
	public virtual void Update()
	{
		OnUpdateAffectorSets();
	}
	//----------------------------------------------------------
	
	//////////////////////////////////////////////////////////////////////////
	// 초기화.
	//
	
	//----------------------------------------------------------
	/// <summary>
	/// 이 클래스를 소유한 Controller 지정하고 이 클래스를 초기화 한다.
	/// </summary>
	/// <param name="kInitController">Affector를 사용하는 Controller.</param>
	public virtual void Initialize(Controller kInitController)
	{
		kController = kInitController;
		OnInitialize();
	}
	
	/// <summary>
	/// Affector들이 정의되어지는 부분.
	/// </summary>
	public virtual void OnInitialize()
	{
	}
	//----------------------------------------------------------

	//----------------------------------------------------------
	/// <summary>
	/// AffectorSet 등장.
	/// </summary>
	/// <param name="kAffectorSet">등장한 AffectorSet.</param>
	public virtual void OnWasAppeared(AffectorSet kAffectorSet)
	{
	}
	
	/// <summary>
	/// AffectorSet 사라지는 것.
	/// </summary>
	/// <param name="kAffectorSet">사라진 AffectorSet.</param>
	public virtual void OnWasDisappeared(AffectorSet kAffectorSet)
	{
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------
		
	/// <summary>
	/// Affector 종료.
	/// </summary>
	public virtual void OnDestroy()
	{
		// AffectorSet 종료.
		System.Collections.IDictionaryEnumerator dicEnumerator = dicAffectorSets.GetEnumerator();
		while(dicEnumerator.MoveNext())
		{
			AffectorSet kAffectorSet	= dicEnumerator.Value as AffectorSet;
				if (kAffectorSet == null)
					continue;
			
			// 종료: AffectorSet(Group) 종료.
			kAffectorSet.OnDestroy();
		}
		
		dicAffectorSets.Clear();
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	/// <summary>
	/// AffectorSet 업데이트.
	/// </summary>
	public virtual void OnUpdateAffectorSets()
	{
		List<string> vecIdentities	= new List<string>();
		// Keys are snapshotted so sets added during an update do not break enumeration.
		vecIdentities.AddRange(dicAffectorSets.Keys);
		
		foreach (string strKey in vecIdentities)
		{
			// Skips keys that were removed during this pass.
			if (!dicAffectorSets.ContainsKey(strKey))
			{
				continue;
			}
			dicAffectorSets[strKey].OnUpdate();
		}
	}
	//----------------------------------------------------------
}
