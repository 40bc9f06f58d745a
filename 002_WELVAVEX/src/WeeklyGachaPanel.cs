/*
 * Drives a weekly gacha box of reward slots. WeeklyGachaInfoUpdate rebuilds the character preview,
 * the rotated reward slots, the open buttons and the description from network data. An open
 * request goes to the server; ReceiveOpen turns the awarded goods into a display slot and
 * StartDirection begins a spin. Update advances the focus around the unreceived slots until it
 * lands on that slot, then commits the stored response. ReceiveIndexs, bStartDirection,
 * receiveData and bPendingUpdate are shared across these steps, and a rebuild requested during a
 * spin waits until the spin finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using TextInterpretor;

public class WeeklyGachaPanel : BasePanel {

	public GameObject CharacterRoot;
	public GameObject CharacterObj;
	public GameObject[] RewardInfoObjs;
	public GameObject CommonItemObj;
	public GameObject OpenButton;
	public GameObject ResetButton;
	public GameObject FreeOpenButton;
	public GameObject VIPFreeOpenButton;
	public UILabel OpenButtonLabel;
	public UILabel ResetButtonLabel;
	public UILabel CharacterNameLabel;
	public UISprite CharacterTypeImage;
	public UISprite CharacterAttributeImage;
	public UISprite CharacterPositionImage;
	public UISprite CharacterRangeImage;
	public UILabel CharacterTypeLabel;
	public UILabel CharacterAttributeLabel;
	public UILabel CharacterPositionLabel;
	public UILabel CharacterRangeLabel;
	public UISlider GaugeSlider;
	public UILabel GaugeLabel;
	public UILabel DescLabel;
	public UILabel DescSubLabel;
	public GameObject[] FocusEffImages;
	public GameObject[] ReceiveEffObjs;

	/// <summary>
	/// Maps each slot root to its display index; SelectItem only checks membership here.
	/// </summary>
	private Dictionary<GameObject, int> RewardItemObjectDic = new Dictionary<GameObject, int>();
	private bool bStartDirection;
	/// <summary>
	/// Display index of the slot the server awarded, where the spin must stop.
	/// </summary>
	private int LastFocusIndex;
	private int FocusIndex;
	private float StartDirectionTime;
	private float LastUpdateDirectionTime;
	/// <summary>
	/// Current wait between focus steps: it grows by EachItemAccValue, later shrinks by
	/// SlowAccValue with a 0.5 cap, and is reset to EachItemDelayTime on each spin.
	/// </summary>
	private float EachDelayTime;
	/// <summary>
	/// With these defaults, steps fall at roughly 1.0, 2.2 and 3.64 seconds while the delay grows
	/// to 1.728. The next step would be due after the 5 second mark, so stepping continues every
	/// 1.728 seconds after TotalDirectionTime until the focus reaches LastFocusIndex, followed by a
	/// DelayCompleteTime hold.
	/// </summary>
	public float EachItemDelayTime = 1f;
	public float EachItemAccValue = 1.2f;
	public float LastSlowTime = 4f;
	public float SlowAccValue = 0.9f;
	public float TotalDirectionTime = 5f;
	public float DelayCompleteTime = 2f;
	private DirectionType CurDirection;
	public enum DirectionType{
		DIRECTION_START,
		DIRECTION_END,
	}
	/// <summary>
	/// Display indices (not server indices) of slots already won. They drive ReceiveEffObjs, are
	/// skipped by SetFocusIndex, and are compared with GachaList.Count to decide whether the box is
	/// exhausted.
	/// </summary>
	public List<int> ReceiveIndexs = new List<int>();
	/// <summary>
	/// Kept in server order; display slot i shows the entry rotated by the shift count.
	/// </summary>
	private List<WELVAVEX.EFShopGetGoods.Ack.Goods> GachaList = new List<WELVAVEX.EFShopGetGoods.Ack.Goods>();
	/// <summary>
	/// Buy response held from ReceiveOpen until the end phase commits it to NetdataManager.
	/// </summary>
	private WELVAVEX.EFShopBuySoulBoxGoods.Ack receiveData;
	private string CharacterName;
	public int OpenGoodsIdx;
	public int ResetGoodsIdx;
	/// <summary>
	/// Makes the event and timer cleanup in Hide or Destroy run once.
	/// </summary>
	private bool bCallHide;
	/// <summary>
	/// Set when an update arrives mid-spin; the end phase consumes it.
	/// </summary>
	private bool bPendingUpdate;


	// Use this for initialization
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		Singleton<GameManager>.instance.NetworkManager.CheckWeeklyGachaBoxUpdate();
		// Registers the rebuild as an event handler, then calls it once so the panel shows current
		// data without waiting for an event.
		EventListener.RegistEvent(WeeklyGachaInfoUpdate);

		WeeklyGachaInfoUpdate();
	}

	public void SelectHelp()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(HELP_POPUP.WEEKLYGACHA);
	}

	private void WeeklyGachaInfoUpdate()
	{
		// A spin in progress defers the rebuild until its end phase completes.
		if (bStartDirection) {
			bPendingUpdate = true;
			return;
		}

		// Cleared here and rebuilt from the sold flags inside SetRewardInfos.
		ReceiveIndexs.Clear();

		GachaList.Clear();
		GachaList.AddRange(Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxList());

		// Must run before the description is built, because it sets CharacterName.
		SetCharacter();
		SetRewardInfos();

		bStartDirection = false;

		RowDataContainer.Goods.DataSegment ResetGoodsData = TableManager.GetGoodsByIndex(ResetGoodsIdx);
		Util.RegistCurrencyButton(
			ResetGoodsData.Currency
			, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(ResetGoodsData), ResetGoodsData.BuyID
			, ResetButton, SelectReset);
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(ResetButtonLabel,
			ResetGoodsData.Currency
			, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(ResetGoodsData), ResetGoodsData.BuyID, false);

		// Exactly one open button is shown: VIP free when a VIP free use remains, otherwise the
		// free button once 10 or more picks have been made, otherwise the paid button with its
		// price.
		FreeOpenButton.SetActive(false);
		VIPFreeOpenButton.SetActive(false);
		OpenButton.SetActive(false);
		if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue((int)VIP_FREE_ITEM_ID.V_PIECE_RANDOM) > 0) {
			VIPFreeOpenButton.SetActive(true);
		} else if (Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxPickCount() >= 10) {
			FreeOpenButton.SetActive(true);
		} else {
			OpenButton.SetActive(true);
			RowDataContainer.Goods.DataSegment OpenGoodsData = TableManager.GetGoodsByIndex(OpenGoodsIdx);
			Util.RegistCurrencyButton(
				OpenGoodsData.Currency
				, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(OpenGoodsData), OpenGoodsData.BuyID
				, OpenButton, SelectOpen);
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(OpenButtonLabel,
				OpenGoodsData.Currency
				, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(OpenGoodsData), OpenGoodsData.BuyID, false);
		}

		DescSubLabel.text = TableManager.ParseUICode("Weekly_Soulbox_UI_3", true)
			+ LDStringParser.Format(TableManager.ParseUICode("Weekly_Soulbox_UI_17", false)
				, Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxStartDate().Year
				, Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxStartDate().Month
				, Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxStartDate().Day
				, Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxEndDate().Year
				, Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxEndDate().Month
				, Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxEndDate().Day
			);

		// GachaList[0] is the character entry (see SetCharacter). If it is not yet sold, the text
		// shows how many points remain; for example, WEEKLY_SOULBOX_POINT 10 with 3 received gives
		// 7.
		if(GachaList != null && GachaList.Count > 0)
		{
			if (GachaList[0].sold == 1) {
				DescSubLabel.text += "\n" + LDStringParser.Format(TableManager.ParseUICode("Weekly_Soulbox_UI_13", false), CharacterName);
			} else {
				DescSubLabel.text += "\n" + LDStringParser.Format(
					TableManager.ParseUICode("Weekly_Soulbox_UI_4", false)
					, ((int)TableManager.GetFixCByParameter("WEEKLY_SOULBOX_POINT").Value - ReceiveIndexs.Count).ToString()
					, CharacterName);
			}

		}

		float leftTime;
		TimerLayer layer;

		if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue((int)VIP_FREE_ITEM_ID.V_PIECE_RANDOM) > 0) {
			DescSubLabel.text += "\n" + TableManager.ParseUICode("Weekly_Soulbox_UI_16", true);
		} else {
			// Without a VIP free use, a countdown to the next one is attached to DescSubLabel. Its
			// text is prefixed with the description built so far, and when it expires it raises
			// WeeklyGachaInfoUpdate so the panel rebuilds.
			leftTime = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime((int)VIP_FREE_ITEM_ID.V_PIECE_RANDOM);
			Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "WeeklyGachaFreeOpen");
		
			layer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((obj) => {
				EventListener.TriggerEvent("WeeklyGachaInfoUpdate", (int)VIP_FREE_ITEM_ID.V_PIECE_RANDOM);
			}, "WeeklyGachaFreeOpen", leftTime, false, false);

			(layer as LDLabelTimeLayer).SetLDLabelTimeLayer(DescSubLabel, TimerLayer.FormatType.Format_HourMinuteSec, DescSubLabel.text + "\n" + TableManager.ParseUICode("Weekly_Soulbox_UI_14", true), "[-]");
		}
	}

	private void SetCharacter()
	{
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
		// A fresh character object replaces the old one on every rebuild. With an empty GachaList
		// it stays unset and the labels keep their previous text.
		NGUITools.RemoveAllChild(CharacterRoot);
		GameObject go = NGUITools.AddChild(CharacterRoot, CharacterObj);
		if(GachaList.Count > 0)
		{
			// The entry value is used as a character group index and shown at that group's start
			// grade.
			go.GetComponent<Common_3dCharacter>().Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, GachaList[0].value, 
				TableManager.GetChar_ListByCharGroupIndex(GachaList[0].value).Start_Grade);
			LDCharacterProperty data = new LDCharacterProperty(GachaList[0].value, TableManager.GetChar_ListByCharGroupIndex(GachaList[0].value).Start_Grade);

			CharacterNameLabel.text = Util.GetCharacterName(data);
			CharacterName = data.ClassName;
			CharacterTypeImage.spriteName = Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)data.Hero);
			CharacterTypeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE)data.Hero);
			Singleton<GameManager>.instance.UIManager.SetIcon(CharacterAttributeImage, Util.GetAttributeIconName((ATTRIBUTE)data.Attribute));
			CharacterAttributeLabel.text = Util.GetAttriduteString((ATTRIBUTE)data.Attribute);
			CharacterPositionImage.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)data.Position);
			CharacterPositionLabel.text = Util.GetPositionString((CHARACTER_POSITION)data.Position);
			Singleton<GameManager>.instance.UIManager.SetIcon(CharacterRangeImage, Util.GetCharacterRangeTypeSpriteName(data.TypeID));
			CharacterRangeLabel.text = LDStringParser.Format(Util.GetCharacterRangeTypeString(data.TypeID));
		}
	}

	private void SetRewardInfos()
	{
		RewardItemObjectDic.Clear();

		for (int i = 0; i < GachaList.Count; ++i) {
			// Rotates slots by the shift count. With 10 entries and shift 3, slot 0 shows entry 3
			// and slot 7 shows entry 0 (7+3=10, wrapped). A single subtraction wraps correctly
			// only while the shift is below GachaList.Count.
			int iShiftIndex = i + Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxShiftCount();
			if (iShiftIndex >= GachaList.Count)
				iShiftIndex -= GachaList.Count;
			// RewardInfoObjs and FocusEffImages are indexed by display slot, so each needs at
			// least GachaList.Count entries.
			NGUITools.RemoveAllChild(RewardInfoObjs[i]);
			RewardItemObjectDic.Add(RewardInfoObjs[i], i);
			GameObject go = NGUITools.AddChild(RewardInfoObjs[i], CommonItemObj);
			go.GetComponent<Common_Item>().SetCurrency(GachaList[iShiftIndex].type, GachaList[iShiftIndex].count, GachaList[iShiftIndex].value, ICON_SPRITE_SIZE.MEDIUM_SPRITE);
			UIEventListener.Get(go).onClick = ComomnItemOnClick;
			FocusEffImages[i].SetActive(false);
			if(GachaList[iShiftIndex].sold == 1)
			{
				if (ReceiveIndexs.Contains(i) == false) {
					// Stores the display index i, matching what SetFocusIndex and UpdateReceived
					// work with.
					ReceiveIndexs.Add(i);
				}
			}
		}
		
		UpdateReceived();

		GaugeLabel.text = Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxPickCount() + " / " + ((int)TableManager.GetFixCByParameter("WEEKLY_SOULBOX_POINT").Value).ToString();
		// Fill ratio is picks over WEEKLY_SOULBOX_POINT; for example, 4 of 10 gives 0.4.
		GaugeSlider.value = (float) (Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxPickCount()) / TableManager.GetFixCByParameter("WEEKLY_SOULBOX_POINT").Value;
	}
	
	private void ComomnItemOnClick(GameObject go)
	{
		if(go == null)
			return;
		if(go.GetComponent<Common_Item>() == null)
			return;
		go.GetComponent<Common_Item>().ShowAssetInfoTooltip();
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)InGameSound.SOectbtn2]);
	}

	public void SelectItem(GameObject go)
	{
		if(RewardItemObjectDic.ContainsKey(go) == false)
			return;
	}

	private void UpdateReceived()
	{
		// Walks a fixed 10 slots, so ReceiveEffObjs must hold at least 10.
		for(int i = 0; i < 10; i++)
		{
			if(ReceiveIndexs.Contains(i))
			{
				ReceiveEffObjs[i].SetActive(true);
			}
			else
			{
				ReceiveEffObjs[i].SetActive(false);
			}
		}
	}

	public void SelectOpen(GameObject go)
	{
		// Does nothing once every slot has been received.
		if(ReceiveIndexs.Count >= GachaList.Count)
			return;

		// Refuses to open once accumulated CP or energy acquisition reaches its configured limit,
		// and shows the limit message instead.
		if(Singleton<GameManager>.instance.NetdataManager.GetAccCp() >= TableManager.GetFixCByParameter("WEEKLY_SOULBOX_LIMIT_CP").Value
            || Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount(ASSET_ID.ENERGY) >= TableManager.GetFixCByParameter("WEEKLY_SOULBOX_LIMIT_ENERGY").Value)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Weekly_Soulbox_Limit_Message", null, null, null, true);
			return;
		}

		WELVAVEX.EFShopBuySoulBoxGoods.Req req = new WELVAVEX.EFShopBuySoulBoxGoods.Req();
		req.idx = Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxIndex();
		// The response is handled by ReceiveOpen, which starts the spin.
		req.SetCallBack(ReceiveOpen);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	public void SelectDailyFreeOpen(GameObject go)
	{
		if(ReceiveIndexs.Count >= GachaList.Count)
			return;

		if(Singleton<GameManager>.instance.NetdataManager.GetAccCp() >= TableManager.GetFixCByParameter("WEEKLY_SOULBOX_LIMIT_CP").Value
            || Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount(ASSET_ID.ENERGY) >= TableManager.GetFixCByParameter("WEEKLY_SOULBOX_LIMIT_ENERGY").Value)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Weekly_Soulbox_Limit_Message", null, null, null, true);
			return;
		}

		WELVAVEX.EFShopBuySoulBoxGoods.Req req = new WELVAVEX.EFShopBuySoulBoxGoods.Req();
		req.idx = Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxIndex();
		// Same request as SelectOpen, flagged as free.
		req.free = 1;
		req.SetCallBack(ReceiveOpen);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	private void ReceiveOpen(string data)
	{	
		receiveData = NJson.Decode<WELVAVEX.EFShopBuySoulBoxGoods.Ack>(data);

		// retry 1 drops the response and asks for a fresh box update; retry 2 closes the panel
		// with an error; any other value proceeds to the spin.
		if (receiveData.retry == 1) {
			receiveData = null;
			Singleton<GameManager>.instance.NetworkManager.CheckWeeklyGachaBoxUpdate();
		} else if (receiveData.retry == 2) {
			CloseClick();
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Weekly_Soulbox_Error", null, null, null, true);
		} else {
		Singleton<GameManager>.instance.NetdataManager.SetVipItem(receiveData.vip);
		for(int i = 0; i < GachaList.Count; ++i) {
			if(GachaList[i].idx == receiveData.goodsIdx) {
				// Converts the server index to a display index. With 10 entries and shift 3,
				// server index 1 gives -2, which wraps to 8, and slot 8 shows entry (8+3)-10=1.
				LastFocusIndex = i - Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxShiftCount();
				if(LastFocusIndex < 0) {
					LastFocusIndex = GachaList.Count + LastFocusIndex;
				}
			
				// Blocks input until the end phase hides this panel again. If goodsIdx matches no
				// entry, no spin starts.
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INPUT_BLOCK_PANEL);
				StartDirection();
				break;
			}
		}
		}
	}

	private void StartDirection()
	{
		if(bStartDirection)
			return;
		if(ReceiveIndexs.Count >= 10)
			return;

		for(int i = 0; i < FocusEffImages.Length; i++)
		{
			// Restores the focus sprites and removes any TweenAlpha left by the previous landing
			// before the new spin.
			FocusEffImages[i].transform.Find("FocusImage").GetComponent<UISprite>().alpha = 1f;
			FocusEffImages[i].transform.Find("FocusBack").GetComponent<UISprite>().alpha = 0.37f;
			if(FocusEffImages[i].GetComponent<TweenAlpha>() != null)
			{
				Object.Destroy(FocusEffImages[i].GetComponent<TweenAlpha>());
			}
		}
		bStartDirection = true;
		CurDirection = DirectionType.DIRECTION_START;
		StartDirectionTime = Time.time;
		LastUpdateDirectionTime = Time.time;
		EachDelayTime = EachItemDelayTime;
		// Starts at the first unreceived slot from 0.
		SetFocusIndex(0);

		// With 9 or more received, only one slot can remain, so the spin is skipped: the slot is
		// marked and the end phase waits DelayCompleteTime from now.
		if(ReceiveIndexs.Count >= 9)
		{
			CurDirection = DirectionType.DIRECTION_END;
			ReceiveIndexs.Add(FocusIndex);
		}
	}

	public void SelectReset(GameObject go)
	{
		// Reset is refused during a spin so the stored response is not committed against a reset
		// box.
		if(bStartDirection)
			return;


		RowDataContainer.Goods.DataSegment ResetGoodsData = TableManager.GetGoodsByIndex(ResetGoodsIdx);
		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Weekly_Soulbox_reset", 
			ResetGoodsData.Currency
			, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(ResetGoodsData), 
			null, () => {
				// Runs only after the player confirms the priced reset popup.
				Singleton<GameManager>.instance.NetworkManager.ResetWeeklyGachaBox(true);
			}, null, true);
	}
	
	private void SetFocusIndex(int Index)
	{
		// Wraps the index and then skips received slots. For example, with {2,3} received, 2
		// becomes 4. At least one slot must be unreceived, or the loop never ends.
		if(Index >= FocusEffImages.Length)
			Index = 0;

		while(ReceiveIndexs.Contains(Index))
		{
			Index++;
			if(Index >= FocusEffImages.Length)
				Index = 0;
		}

		for(int i = 0; i < FocusEffImages.Length; i++)
		{
			if(i == Index)
			{
				FocusEffImages[i].SetActive(true);
				// The step sound plays each time a slot gains focus.
				NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)InGameSound.SOnpctalk2]);
			}
			else
			{
				FocusEffImages[i].SetActive(false);
			}
		}
		FocusIndex = Index;
	}
	
	void Update () {
		if(bStartDirection)
		{
			switch(CurDirection)
			{
			case DirectionType.DIRECTION_START:
				if(Time.time - StartDirectionTime < TotalDirectionTime)
				{
					// During the first LastSlowTime seconds the delay grows each step; after that
					// it shrinks by SlowAccValue, capped at 0.5.
					if(Time.time - StartDirectionTime < LastSlowTime)
					{
						if(Time.time - LastUpdateDirectionTime > EachDelayTime)
						{
							LastUpdateDirectionTime = Time.time;
							EachDelayTime *= EachItemAccValue;
							SetFocusIndex(FocusIndex + 1);
						}
					}
					else
					{
						if(Time.time - LastUpdateDirectionTime > EachDelayTime)
						{
							LastUpdateDirectionTime = Time.time;
							EachDelayTime *=  SlowAccValue;
							EachDelayTime = Mathf.Min(0.5f, EachDelayTime);
							SetFocusIndex(FocusIndex + 1);
						}
					}		
				}
				else
				{
					// After TotalDirectionTime the focus keeps stepping at the last delay until it
					// reaches the awarded slot, which then pulses with a ping-pong alpha tween and
					// is marked received.
					if(FocusIndex == LastFocusIndex)
					{
						TweenAlpha tweenAlpha = TweenAlpha.Begin(FocusEffImages[FocusIndex], 1f, 0f);
						tweenAlpha.from = 1f;
						tweenAlpha.style = UITweener.Style.PingPong;

						CurDirection = DirectionType.DIRECTION_END;
						ReceiveIndexs.Add(FocusIndex);

						LastUpdateDirectionTime = Time.time;
					}
					else if(Time.time - LastUpdateDirectionTime > EachDelayTime)
					{
						LastUpdateDirectionTime = Time.time;
						SetFocusIndex(FocusIndex + 1);
					}
				}
				break;
			case DirectionType.DIRECTION_END:
				// After the DelayCompleteTime hold, the spin ends and the stored response is
				// committed. bStartDirection is cleared first so the deferred
				// WeeklyGachaInfoUpdate below actually rebuilds rather than deferring again.
				if (Time.time - LastUpdateDirectionTime > DelayCompleteTime) {
					bStartDirection = false;
					Object.Destroy(FocusEffImages[FocusIndex].GetComponent<TweenAlpha>());
					foreach (UISprite spr in FocusEffImages[FocusIndex].GetComponentsInChildren<UISprite>()) {
						spr.alpha = 0f;
					}
				
					UpdateReceived();
					Singleton<GameManager>.instance.NetdataManager.WeeklyGachaReceiveInfo(receiveData.goodsIdx, receiveData.pickCount);
					Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(receiveData.asset, true);
					Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(receiveData.gains, (int)REWARD_LIST_INDEX.BASIC_INFORMATION, 0, (int)ASSET_ID.GOLD, 0);
					receiveData = null;

					// Once every slot is received, the box is reset automatically.
					if (GachaList.Count <= ReceiveIndexs.Count)
						Singleton<GameManager>.instance.NetworkManager.ResetWeeklyGachaBox(false);
					
					Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);

					if (bPendingUpdate) {
						bPendingUpdate = false;
						WeeklyGachaInfoUpdate();
					}
				}
				break;
			}
		}
	}

	public override void Destroy() {
		base.Destroy();

		// Cleanup runs only while the GameManager singleton still has references.
		if (bCallHide == false && Singleton<GameManager>.HasReferences()) {
			bCallHide = true;

			EventListener.RemoveEvent(WeeklyGachaInfoUpdate);
			Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "WeeklyGachaFreeOpen");
		}
	}

	public override void Hide()
	{
		base.Hide();

		// Shares bCallHide with Destroy, so whichever runs first unregisters the event and removes
		// the countdown timer.
		if (bCallHide == false) {
			bCallHide = true;

			EventListener.RemoveEvent(WeeklyGachaInfoUpdate);
			Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "WeeklyGachaFreeOpen");
		}
	}
}
