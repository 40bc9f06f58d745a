/*
 * Builds the sanctum stage map from the stage list response. Init requests the list without a
 * reset; on reply, SetSpiritSanctumMapPanel places a stage button under each opponent root and a
 * reward box under each reward root, both keyed by their 1-based position. Stage clicks open a
 * past battle record or the ready panel, depending on the stage's state flags. Reward box clicks
 * either claim a reward or preview the stage items. The reset button blocks on unclaimed rewards,
 * opens the ticket shop, or confirms and requests a ticket reset that rebuilds the map.
 */
using UnityEngine;

public class SpiritSanctumMapPanel : BasePanel 
{
	public GameObject ResetButton;
	public UILabel ResetCountLabel;

	public GameObject[] OpponentRoot;
	public GameObject SpiritSanctumStageButtonPref;

	public GameObject[] RewardBoxRoot;
	public GameObject SpiritSanctumRewardBoxPref;

    public GameObject SpiritLuckyBoxButton;
	
	/// <summary>
	/// Opponent nick saved by SanctumHistoryReq for the history ack, which passes it on to the
	/// battle stats panel.
	/// </summary>
	private string NickByStageButtonClick = string.Empty;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		Singleton<GameManager>.instance.GamedataManager.SpiritSanctumListReq(SANCTUMLIST_RESET.NONE_RESET, () => SetSpiritSanctumMapPanel());

		// Registered here and removed in Destroy.
		EventListener.RegistEvent(UpdateSanctumTicketInfo);

        UIEventListener.Get(SpiritLuckyBoxButton).onClick = SpiritLuckyButtonClick;
	}
	
	public override void Destroy()
	{
		base.Destroy();
		EventListener.RemoveEvent(UpdateSanctumTicketInfo);
	}
	
	void UpdateSanctumTicketInfo()
	{
		// Ticket changes only rewire the reset button; the ticket count itself is read when the
		// button is clicked.
		SetResetButton();
	}
	
	void SetSpiritSanctumMapPanel()
	{
		for(int i=0; i<OpponentRoot.Length; i++)
		{
			Util.RemoveAllChild(OpponentRoot[i]);
			SpiritSanctumStageButton ssButton = NGUITools.AddChild(OpponentRoot[i], SpiritSanctumStageButtonPref).GetComponent<SpiritSanctumStageButton>();
			// Positions are 1-based and the list is keyed by the position as a string, so root 0
			// holds stage "1". The list needs an entry for every root.
			int pos = i+1;
			ssButton.gameObject.name = pos.ToString();
			ssButton.SetStageButton(Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().listInfo[pos.ToString()], pos);
			UIEventListener.Get(ssButton.gameObject).onClick = StageButtonClick;
		}
		SetRewardBox();
		SetResetButton();
	}
	
	void SetResetButton()
	{
		UIEventListener.Get(ResetButton).onClick = ResetButtonClick;
	}
	
	void ResetButtonClick(GameObject go)
	{
		// Any stage with an unclaimed reward blocks the reset; the message shows once, for the
		// first such stage found.
		foreach(string key in Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().listInfo.Keys)
		{
			WELVAVEX.EFSanctumList.opInfo op = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().listInfo[key];
			int stateFlag = Singleton<GameManager>.instance.GamedataManager.GetSanctumStageState(op, int.Parse(key));
			if((stateFlag & SANCTUM_STAGE_STATE.REWARD_ABLE) == SANCTUM_STAGE_STATE.REWARD_ABLE)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Sanctum_Reward_Exist", null, null);
				return;
			}
		}

		// With no tickets left, the ticket shop opens. Otherwise a confirmation popup carries a
		// delegate that sends the reset request and rebuilds the map on reply.
		if(Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount(AssetTable.TIMEDIA) <= 0)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SANCTUN_TICKET_SHOP_PANEL);
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Sanctum_Reset_Alert", null,
			delegate () {
				Singleton<GameManager>.instance.GamedataManager.SpiritSanctumListReq(SANCTUMLIST_RESET.TICKET_RESET, () => SetSpiritSanctumMapPanel());
				}, null);
		}
	}
	
	void SetRewardBox()
	{
		for(int i=0; i<RewardBoxRoot.Length; i++)
		{
			Util.RemoveAllChild(RewardBoxRoot[i]);
			SpiritSanctumRewardBox ssrButton = NGUITools.AddChild(RewardBoxRoot[i], SpiritSanctumRewardBoxPref).GetComponent<SpiritSanctumRewardBox>();
			int pos = i+1;
			ssrButton.SetRewardBox(Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().listInfo[pos.ToString()], pos);
			UIEventListener.Get(ssrButton.gameObject).onClick = RewardBoxClick;	
		}
	}
	
	public void HelpClick()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(24);
	}
	
	void StageButtonClick(GameObject go)
	{
		SpiritSanctumStageButton ssButton = go.GetComponent<SpiritSanctumStageButton>();
		int stateFlag = Singleton<GameManager>.instance.GamedataManager.GetSanctumStageState(ssButton.opInfo, ssButton.pos);
		// Flags are checked in order. A SECESSION stage stops here, a CLEAR stage shows its
		// record, and JOIN_ABLE is checked only when the stage is not cleared.
		if((stateFlag & SANCTUM_STAGE_STATE.SECESSION) == SANCTUM_STAGE_STATE.SECESSION)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Sanctum_Enemy_Lost", null, null);
			return;
		}
		
		if((stateFlag & SANCTUM_STAGE_STATE.CLEAR) == SANCTUM_STAGE_STATE.CLEAR)
		{
			// A history key of "0" is treated as having no record, so no request is sent.
			if(ssButton.opInfo.historyKey == "0")
			{
				//null historyKey
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Sanctum_Info_NotExist", null, null);
			}
			else
			{
				SanctumHistoryReq(ssButton.opInfo.historyKey, ssButton.opInfo.nick);
			}
		}
		else if((stateFlag & SANCTUM_STAGE_STATE.JOIN_ABLE) == SANCTUM_STAGE_STATE.JOIN_ABLE)
		{
			if(ssButton.pos >= (int)SanctumStage.STAGE_1)
			{
				// pos is 1-based while roots are 0-based, so pos - 2 is the root of the stage just
				// before; for example, stage 3 checks root 1, which holds stage 2. Entry is
				// refused while that stage's reward field equals SanctumPrevStageValue.NULL.
				SpiritSanctumStageButton prev = OpponentRoot[ssButton.pos -1 -1].transform.GetChild(0).GetComponent<SpiritSanctumStageButton>();
				if(prev.opInfo.reward == (int)SanctumPrevStageValue.NULL)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Sanctum_Get_Reward", null, null);
					return;
				}
			}

			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_SANCTUM_READY_PANEL);
		}
	}
	
	void RewardBoxClick(GameObject go)
	{
		SpiritSanctumRewardBox ssrButton = go.GetComponent<SpiritSanctumRewardBox>();
		int stateFlag = Singleton<GameManager>.instance.GamedataManager.GetSanctumStageState(ssrButton.opInfo, ssrButton.pos);
		if((stateFlag & SANCTUM_STAGE_STATE.REWARD_ABLE) == SANCTUM_STAGE_STATE.REWARD_ABLE)
		{
			// The reward is requested only when CheckSpiritEnoughStash returns true.
			if(Util.CheckSpiritEnoughStash() == true)
				SanctumRewardReq(ssrButton.opInfo.uid);
		}
		else
		{
			// A box without a claimable reward instead previews the item table of the stage at the
			// same position.
			RowDataContainer.StageInfo.DataSegment stageInfo = TableManager.GetStageInfoByDungeonIDStageOrder(DUNGEON_TYPE.SPIRIT_SANCTUM, ssrButton.pos);
			RowDataContainer.StageItem.DataSegment itemInfo = TableManager.GetStageItemByStageID(stageInfo.StageID);
			
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_PREVIEW_PANEL).GetComponent<ItemPreviewPanel>().SetStageItem(itemInfo);
		}		
	}

	void SanctumHistoryReq(string historyKey, string nick)
	{
		WELVAVEX.EFSanctumHistory.Req req = new WELVAVEX.EFSanctumHistory.Req();
		req.historyKey = historyKey;
		req.SetCallBack(SanctumHistoryAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		// The nick is kept in a field because the ack callback receives only the response text.
		NickByStageButtonClick = nick;
	}
	
	void SanctumHistoryAck(string data)
	{
		WELVAVEX.EFSanctumHistory.Ack ack = NJson.Decode<WELVAVEX.EFSanctumHistory.Ack>(data);
		
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BATTLE_STATS_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_STATS_PANEL, ack, NickByStageButtonClick));
	}
	
	void SanctumRewardReq(long opUid)
	{
		WELVAVEX.EFSanctumReward.Req req = new WELVAVEX.EFSanctumReward.Req();
		req.opUid = opUid;
		req.SetCallBack(SanctumRewardAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	void SanctumRewardAck(string data)
	{
		WELVAVEX.EFSanctumReward.Ack ack = NJson.Decode<WELVAVEX.EFSanctumReward.Ack>(data);
		
		// Records the rewards against the stage found from the ack's pos, marks that position's
		// reward as taken locally, and redraws only the reward boxes. The stage buttons keep their
		// current display until the map is rebuilt.
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, (int)DungeonType.SPIRIT_SANCTUM, (int)DifficultyType.NORMAL, (int)StageType.BATTLE, 
		(int)TableManager.GetStageInfoByDungeonIDStageOrder(DUNGEON_TYPE.SPIRIT_SANCTUM, ack.pos).StageID);

		Singleton<GameManager>.instance.GamedataManager.SetSpiritSanctumListOpInfoReward(ack.pos);
		SetRewardBox();
	}

    void SpiritLuckyButtonClick(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_LUCKY_BOX_PANEL);
    }
}
