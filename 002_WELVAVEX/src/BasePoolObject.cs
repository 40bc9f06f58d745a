using UnityEngine;

/// <summary>
/// 풀링을 하려면 해당 클래스를 상속 받아야합니다.
/// LDPoolingManager의 클래스분 참조
/// </summary>
public class BasePoolObject
{
	/// <summary>
	/// Plain class, not a MonoBehaviour; pooled types derive from it.
	/// </summary>
	public BasePoolObject()
	{

	}
	
	/// <summary>
	/// Runs once when the object is first created for the pool.
	/// </summary>
	public virtual void OnInitialize()
	{
		// 풀에 최초 1회 생성
		// 생성 후 옵션에 따라 풀에 넣을 수 있음
	}
	public virtual void OnReturnPool()
	{
		// 풀에 보관됨
	}
	// OnDestory는 풀 상자에서 삭제되어야 할 때 호출된다
	public virtual void OnDestory()
	{

	}
}
