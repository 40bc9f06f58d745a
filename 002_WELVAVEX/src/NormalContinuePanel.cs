using UnityEngine;
using TextInterpretor;

/// <summary>
/// 스테이지 전용 컨티뉴 팝업.
/// </summary>
public class NormalContinuePanel : BaseContinuePanel
{
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		// Keeps the base countdown and callbacks unchanged.
		base.Init(panel, data);
	}
}
