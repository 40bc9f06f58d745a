using UnityEngine;

/// <summary>
/// Result of a sweep with one reward. Relay data is an object[] of { the skip ack (an
/// EFGameSkip.Ack, or an EFImmortalGameSkip.Ack for the temple), list of the characters before
/// the sweep or null }; the reward row plays its reveal and the OK button appears when it ends.
/// </summary>
public class SkipResultOnePanel : BasePanel
{
	public SkipRewardScrollItem rewardRow;
	public GameObject okButton;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		object kSkipAck = (data.relayValue as object[])[0];
		WELVAVEX.GameReward kReward = kSkipAck is WELVAVEX.EFGameSkip.Ack ? (kSkipAck as WELVAVEX.EFGameSkip.Ack).rewards[0] : (kSkipAck as WELVAVEX.EFImmortalGameSkip.Ack).rewards;

		okButton.SetActive(false);
		UIEventListener.Get(okButton).onClick = (go) => { CloseClick(); };

		// The row reads its index back from its name when its reveal ends.
		rewardRow.gameObject.name = "0";
		rewardRow.SetReward(kReward, GetComponent<UIPanel>().depth + 1);
		rewardRow.StartDirection();
	}

	public void EndDirection(int iRowIndex)
	{
		okButton.SetActive(true);
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
