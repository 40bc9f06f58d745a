/*
 * Shows the rewards for clearing a bingo board. Init reads the relay value as a GameReward, plays
 * the result sound, empties the grid and hands off to AddReward. AddReward builds a display copy
 * without EVCOIN assets, fills the grid and closes the panel if nothing was added. Set separately
 * fills a single icon and label from a bingo response's clear reward.
 */
using UnityEngine;
using WELVAVEX;

public class BingoClearResultPanel : BasePanel
{
	public UIScrollView rewardScrollView;
	public UIGrid rewardGrid;
	public GameObject rewardCommon_ItemObj;

	public UISprite rewardIcon;
	public UILabel rewardLabel;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		GameReward rewards = (GameReward) data.relayValue;
		NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[(int)UI_SOUND.RESULT]);

		Util.RemoveAllChild(rewardGrid.gameObject, false);
		AddReward(rewards);
	}

	public void Set(EFBingoInfo.Ack ack)
	{
		GameManager.instance.UIManager.SetIcon(rewardIcon, Util.GetCurrencyIconSpriteName(ack.clearRewardType, (int)ack.clearReward, ICON_SPRITE_SIZE.MEDIUM_SPRITE));
		rewardLabel.text = Util.GetCurrencyName(ack.clearRewardType, (int)ack.clearReward);
	}

	public virtual void AddReward(GameReward rewards)
	{
		GameReward displayRewards = new GameReward();

		// Entries are copied into a new reward so the filtering below works on this copy.
		displayRewards.assets.AddRange(rewards.assets.ToArray());
		displayRewards.jewels.AddRange(rewards.jewels.ToArray());
		displayRewards.items.AddRange(rewards.items.ToArray());
		displayRewards.energy = rewards.energy;
		displayRewards.sanctumTicket = rewards.sanctumTicket;

		for(int i = 0; i < displayRewards.assets.Count; i++)
		{
			// After RemoveAt, the i-- re-checks the entry that shifted into slot i; for example,
			// with [EVCOIN, X], removing index 0 sets i to -1 and then 0, so X is checked.
			if(displayRewards.assets[i].currency == (int)CURRENCY_TYPE.EVCOIN)
			{
				displayRewards.assets.RemoveAt(i);
				i--;
				continue;
			}
		}

		Util.AddChilGameReward(displayRewards, rewardGrid.gameObject, rewardCommon_ItemObj,
		                       1f, null, Common_Item.AssetInfoOnPress);
		rewardGrid.Reposition();

		// An empty grid means nothing is left to show (for example, the reward held only EVCOIN),
		// so the panel closes at once.
		if(rewardGrid.transform.childCount <= 0)
			CloseClick();
	}

	public void SelectClose()
	{
		GameManager.instance.UIManager.HidePanel(UI_PANEL.BINGO_CLEAR_RESULT_PANEL);
	}
}
