/*
 * Shows the reward popup for one achievement and claims it from the game server at the same time.
 * SetPopup sends the claim request first, then fills the title, description and reward preview
 * from the saved record as it stands before the reply arrives. The reply handler updates stored
 * progress and rewards and fires the list refresh event. It also flags random select box rewards
 * so that Hide can tell the player the reward went to the mailbox.
 */
using System;
using UnityEngine;
using WELVAVEX;

public class AchievementPopupPanel : BasePanel
{
	public UILabel TitleLabel;
	public UILabel DescLabel;
	public UIGrid PreviewRewardGrid;
	public GameObject Common_ItemObj;

	int AchievementIdx;
	bool bMailReward;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		AchievementIdx = (int)data.relayValue;
		
		SetPopup();
	}

	public void SetPopup()
	{
		RewardAchievementReq();

		Achievement achievementInfo = Singleton<GameManager>.instance.NetdataManager.GetAchievement(AchievementIdx);
		
		RowDataContainer.Achievement.DataSegment achievementDATA = null;
		// Without a saved record, the level-1 table row is used.
		if(achievementInfo == null)
		{
			achievementDATA = TableManager.GetAchievementByMstID(AchievementIdx, 1);
		}
		else
		{
			achievementDATA = TableManager.GetAchievementByMstID(achievementInfo.idx, achievementInfo.level);
		}
		var achievementTypeData = TableManager.GetAchievementTypeByID(AchievementIdx);
		TitleLabel.text = LDStringWrapper.ParseAchievementString(achievementTypeData.Description, achievementTypeData);
		DescLabel.text = LDStringWrapper.ParseAchievementString(achievementDATA.PopupString, achievementTypeData);

		var rewardData = TableManager.GetRewardByRewardIndex(achievementDATA.RewardID);
		if(rewardData == null) return;
		
		foreach(var data in rewardData)
		{
			GameObject item = NGUITools.AddChild(PreviewRewardGrid.gameObject, Common_ItemObj);
			item.transform.localScale *= 1f;
			
			// Reward type 1 uses the medium icon and all other types the big icon.
			if((int)data.Type == 1)
			{
				item.GetComponent<Common_Item>().SetCurrency((int)data.Type, (int)data.Count, data.Value, ICON_SPRITE_SIZE.MEDIUM_SPRITE, false, false, false);
			}
			else
			{
				item.GetComponent<Common_Item>().SetCurrency((int)data.Type, (int)data.Count, data.Value, ICON_SPRITE_SIZE.BIG_SPRITE, false, false, false);
			}
		}
		
		PreviewRewardGrid.Reposition();
	}

	void RewardAchievementReq()
	{
		EFAchieveReward.Req req = new EFAchieveReward.Req();
		req.idx = AchievementIdx;
		req.SetCallBack(ReceiveAchevementReward);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}

	void ReceiveAchevementReward(string data)
	{
		WELVAVEX.EFAchieveReward.Ack recv = NJson.Decode<WELVAVEX.EFAchieveReward.Ack>(data);
		
		// Stored achievement progress is updated from each item in the reply before the refresh
		// event fires, so the list reads the new levels.
		foreach(var value in recv.items.Values)
		{
			Singleton<GameManager>.instance.AchievementManager.SetAchieveInfoByReceiveAchevementReward(value);
		}
		
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(recv.rewards, 0, 0, 0, 0);
		
		for(int i=0; i<recv.rewards.assets.Count; i++)
		{
			// One random select box reward is enough to set the flag, so the loop stops at the
			// first one.
			if(Util.IsRandomSelectBox((int)recv.rewards.assets[i].currency))
			{
				bMailReward = true;
				break;
			}
		}
		
		// Uses the same name as the handler AchievementPanel registers, so an open list redraws
		// with the new data.
		EventListener.TriggerEvent("RefreshAchievementList");
	}

	public override void Hide()
	{
		base.Hide();

		if(bMailReward)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Send_Mailbox", null, null, null, true);
		}
	}

	public override void OnEscape()
	{
		base.OnEscape();

		CloseClick();
	}
}
