using UnityEngine;

/// <summary>
/// Affector: 매 업데이트 마다 해야하는 동작을 프로그래밍 한다.
/// </summary>
public class Affector
{
	/// <summary>
	/// A negative duration is handled as infinite only if it is exactly -1, because
	/// OnPostInitialize copies it into fRemainTime.
	/// </summary>
	public float					fDurationTime;		// 총 지속시간
	public float					fIntervalTime;		// 간격시간
	public float					fRemainTime;		// 남은 지속시간
	public float					fRemainIntervalTime;// 남은 시간
	
	public AffectorSet				kAffectorSet;		

	//----------------------------------------------------------
	/// <summary>
	/// Affector에서 초기되기 전에 부하를 체크하는 함수, 이 때 false가 리턴되면 초기화하지 않는다.
	/// </summary>
	/// <returns>해당 affector의 중첩 유무, true일 경우 중첩가능.</returns>
	public virtual bool AllowOverlap()
	{
		return false;
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	/// <summary>
	/// 활성화된 Affector가 중첩되면 불려지는 함수.
	/// </summary>
	/// <param name="kOverlapedAffector">중첩된 Affector.</param>
	public virtual void OnWasOverlaped(Affector kOverlapedAffector)
	{

	}
	//----------------------------------------------------------

	//----------------------------------------------------------
	/// <summary>
	/// 초기화가 끝나고 호출되는 메소드.
	/// </summary>
	public virtual void OnPostInitialize()
	{
		// Set time stamp.
		fRemainTime = fDurationTime;
	}
	//----------------------------------------------------------
	
	//----------------------------------------------------------
	/// <summary>
	/// Affector가 Update 시작될 때 불리어지는 메소드.
	/// </summary>
	public virtual void OnEnterAffector()
	{
		
	}
	
	
	/// <summary>
	/// Affector가 Update 진행중일 때 매 frame마다 불리어지는 메소드.
	/// </summary>
	public virtual void OnWhileAffector()
	{
		
	}
	
	
	/// <summary>
	/// Affector가 Update 진행중일 때 설정한 간격마다 한번씩 불리어지는 메소드.
	/// </summary>
	public virtual void OnIntervalAffector()
	{

	}
	
	
	/// <summary>
	/// Affector가 Update 끝나갈 때 불리어지는 메소드.
	/// </summary>
	public virtual void OnFinishAffector()
	{
		
	}
	//----------------------------------------------------------

	//----------------------------------------------------------
	/// <summary>
	/// Manager에서 매 프레임(frame)당 호출되는 함수.
	/// </summary>
	public virtual void OnUpdate()
	{
		// 작동할 내용.
		OnWhileAffector();
		OnUpdateTimeStamp();
	}

	/// <summary>
	/// 시간을 체크를 하는 함수
	/// </summary>
	public virtual void OnUpdateTimeStamp()
	{
		// A remain time of -1 keeps ticking intervals forever; 0 or any other negative value stops
		// all updates.
		if (fRemainTime == -1f || fRemainTime > 0.0f)
		{
			if (fIntervalTime > 0.0f)
			{
				fRemainIntervalTime		-= Time.deltaTime;
				
				// 지속시간을 재고 있을 때 freq 시간을 잼.
				if (fRemainIntervalTime <= 0.0f) {
					// Carries the overshoot into the next interval, e.g. interval 1.0 at -0.2
					// becomes 0.8, so ticks do not drift with frame time. At most one tick fires
					// per frame.
					fRemainIntervalTime	=  fIntervalTime - ((fRemainIntervalTime < 0.0f)?Mathf.Abs(fRemainIntervalTime):0);
					OnIntervalAffector();
				}
			}
			
			if (fRemainTime > 0.0f) {
				// Clamped at 0 so that the removal below is triggered exactly on the frame it
				// expires.
				fRemainTime = Mathf.Clamp(fRemainTime - Time.deltaTime, 0f, fRemainTime);
				
				// 지속시간이 모두 끝나 경과되었다면 제거. 0.0 이하면 더이상 연산필요없는 client에서만 play되는 거라 나머지시간을 정산하진 않는다.
				if (fRemainTime <= 0.0f)
				{
					// Removal runs inside the set's update loop; this is safe only because
					// AffectorSet.OnUpdate iterates a copy.
					kAffectorSet.RemoveAffector(this);
				}
			}
		}
	}
	//----------------------------------------------------------
}
