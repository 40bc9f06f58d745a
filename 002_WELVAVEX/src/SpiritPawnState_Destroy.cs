using UnityEngine;

/// <summary>
/// 내    용    : 스파크 DESTROY(제거) 처리.
/// </summary>
public class SpiritPawnState_Destroy : SpiritPawnState 
{
    /// <summary>
    /// 상태 이벤트_상태가 시작되었을때 초기화.
    /// </summary>
    public override void OnEnterState()
    {
        // Entering this state removes the whole spirit object; base.OnEnterState is not called.
        Object.Destroy(kSpiritOwner.gameObject);
    }
}
