using UnityEngine;
using TextInterpretor;
using WELVAVEX;

/// <summary>
/// 스테이지 전용 게임 패배 결과창.
/// </summary>
public class NormalFailResultPanel : BaseFailResultPanel
{
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		// Keeps the base defeat flow unchanged.
		base.Init(panel, data);
	}
}
