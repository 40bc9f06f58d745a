using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result of a sweep of several clears. Relay data is an object[] of { EFGameSkip.Ack, list of the
/// characters before the sweep }; one reward row per clear is shown, and the rows play their
/// reveal one after another (each row reports its end through EndDirection with its index).
/// The OK button appears after the last row.
/// </summary>
public class SkipResultPanel : BasePanel
{
	public UIScrollView rewardScrollView;
	public UIGrid rewardRowGrid;
	public GameObject skipRewardRowObj;
	public GameObject okButton;

	private List<SkipRewardScrollItem> ltRewardRows = new List<SkipRewardScrollItem>();

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		WELVAVEX.EFGameSkip.Ack kSkipAck = (data.relayValue as object[])[0] as WELVAVEX.EFGameSkip.Ack;

		okButton.SetActive(false);
		UIEventListener.Get(okButton).onClick = (go) => { CloseClick(); };

		NGUITools.RemoveAllChild(rewardRowGrid.gameObject);
		ltRewardRows.Clear();
		int iRowDepth = GetComponent<UIPanel>().depth + 1;
		for (int i = 0; i < kSkipAck.rewards.Count; ++i)
		{
			GameObject kRow = NGUITools.AddChild(rewardRowGrid.gameObject, skipRewardRowObj);
			// The row reads its index back from its name when its reveal ends.
			kRow.name = i.ToString();
			SkipRewardScrollItem kRewardRow = kRow.GetComponent<SkipRewardScrollItem>();
			kRewardRow.SetReward(i + 1, kSkipAck.rewards[i], iRowDepth);
			ltRewardRows.Add(kRewardRow);
		}
		rewardRowGrid.Reposition();
		rewardScrollView.ResetPosition();

		StartDirection(0);
	}

	public void EndDirection(int iRowIndex)
	{
		StartDirection(iRowIndex + 1);
	}

	private void StartDirection(int iRowIndex)
	{
		if (iRowIndex < ltRewardRows.Count)
			ltRewardRows[iRowIndex].StartDirection();
		else
			okButton.SetActive(true);
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
