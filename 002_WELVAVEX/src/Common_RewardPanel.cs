/*
 * Shows a reward popup in one of three layouts picked by the first relay value: 1 lists every
 * reward in a grid, 2 shows a short text summary that closes itself after about 1.5 seconds, and 3
 * shows a single item in the grid. Init sets the type before calling AddReward, because AddReward
 * branches on it, copies the reward and drops assets with currency 21. If any asset is a random
 * select box, bMailReward is set so that Hide later shows the mailbox message. Hide also runs the
 * account level-up check.
 */
using UnityEngine;
using System.Collections.Generic;
          
public class Common_RewardPanel : BasePanel
{
	public GameObject normalGroup;
	public UISprite rewardScrollBg;
	public UIScrollView rewardScrollView;
	public UIGrid rewardGrid;
	public GameObject rewardCommon_ItemObj;
	public GameObject okButton;
	
	public GameObject hideGroup;
	public UILabel hideRewardLabel;
	public UILabel hideMailRewardLabel;
	public GameObject hideCloseButton;
	
	/// <summary>
	/// Layout selector taken from relayData[0]; AddReward and Update read it again, so it must be
	/// set before either runs.
	/// </summary>
	private int type;
	/// <summary>
	/// Set in AddReward when an asset is a random select box and never cleared in this class; Hide
	/// shows the mailbox message while it is true.
	/// </summary>
	private bool bMailReward;
	
	// 자동으로 창 닫히도록 하기
	private float panelOpenTime;
	private float LastUpdateTime;
	/// <summary>
	/// Lets the type 2 close button and the auto-close timer close the panel only once between
	/// them.
	/// </summary>
	private bool isClose;

	public override void Init(UI_PANEL panel, BaseUIRelayData data )
	{
		base.Init(panel, data );
				
		// Expected layout: [0] is the int type, [1] is a GameReward for types 1 and 2 or a single
		// CItem for type 3.
		object[] relayData = data.relayValue as object[];
		
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.GetReward]);

		// Both groups start hidden; only the one matching the type is turned on.
		normalGroup.SetActive(false);
		hideGroup.SetActive(false);
		
		type = (int)relayData[0];
		
		if(type == 1)
		{
			normalGroup.SetActive(true);
			Util.RemoveAllChild(rewardGrid.gameObject, false);
			AddReward(relayData[1] as WELVAVEX.GameReward);
		}
		else if (type == 3) // 상자 등 1개짜리 시스템메시지용
		{
			normalGroup.SetActive(true);
			Util.RemoveAllChild(rewardGrid.gameObject, false);
			
			// Wraps the lone item in a fresh GameReward so the shared grid builder can draw it;
			// AddReward is not used here, so bMailReward is never set for type 3.
			WELVAVEX.GameReward reward = new WELVAVEX.GameReward();
			reward.items.Add(relayData[1] as WELVAVEX.GameReward.CItem);
			
			Util.AddChilGameReward(reward, rewardGrid.gameObject, rewardCommon_ItemObj, 1f, null, Common_Item.AssetInfoOnPress);
			rewardGrid.Reposition();
			
			// 가방이 꽉차서 리워드가 빈 것일 때 자동으로 닫아준다
			if(rewardGrid.transform.childCount <= 0 )
			{
				CloseClick();
			}
		}
		else if(type == 2)
		{
			hideGroup.SetActive(true);
			AddReward(relayData[1] as WELVAVEX.GameReward);
			
			// Start of the 1.5 second auto-close window checked in Update.
			panelOpenTime = Time.time;
			UIEventListener.Get(hideCloseButton).onClick = delegate(GameObject go){
				// 닫기 버튼 누르면
				if (!isClose) {
					isClose = true;					
					CloseClick();
				}
			};
		}
	}
	
	void Update(){
		// Checks run at most once per 0.1 seconds, so a type 2 panel closes between 1.5 and
		// roughly 1.6 seconds after opening.
		if(Time.time - LastUpdateTime > 0.1f)
		{
			LastUpdateTime = Time.time;
			
			if( type == 2 && Time.time - panelOpenTime >= 1.5f && !isClose)
			{
				isClose = true;
				CloseClick();
			}
		}
	}
	
	public virtual void AddReward(WELVAVEX.GameReward rewards)
	{
		// Works on a fresh GameReward so removing entries does not shrink the caller's lists.
		WELVAVEX.GameReward reward = new WELVAVEX.GameReward();
		
		// 일반 출력
		if(type == 1)
		{
			reward.assets.AddRange(rewards.assets.ToArray());
			reward.spirit.AddRange(rewards.spirit.ToArray());
			reward.jewels.AddRange(rewards.jewels.ToArray());
			reward.items.AddRange(rewards.items.ToArray());
			reward.energy = rewards.energy;		
			reward.sanctumTicket = rewards.sanctumTicket;
			reward.skillPoint = rewards.skillPoint;

			// RemoveAt shifts later entries down, so i-- makes the loop look at the same index
			// again; e.g. currencies [21, 5] leave [5]. The select-box check runs before removal,
			// so it sees every asset.
			for(int i= 0 ; i < reward.assets.Count ; ++i)
			{				
				if(Util.IsRandomSelectBox(reward.assets[i].currency ))
				{
					bMailReward = true;
				}								
				if(reward.assets[i].currency == 21)
				{
					reward.assets.RemoveAt(i);
					i--;
					continue;
				}
			}
			
			Util.AddChilGameReward(reward, rewardGrid.gameObject, rewardCommon_ItemObj, 1f, null, Common_Item.AssetInfoOnPress);
			rewardGrid.Reposition();
			
			// 가방이 꽉차서 리워드가 빈 것일 때 자동으로 닫아준다
			if(rewardGrid.transform.childCount <= 0 )
			{
				CloseClick();
			}
		}
		// 가벼운 메시지용 출력
		else if(type == 2)
		{
			reward.assets.AddRange(rewards.assets.ToArray());
			reward.spirit.AddRange(rewards.spirit.ToArray());
			reward.jewels.AddRange(rewards.jewels.ToArray());
			reward.items.AddRange(rewards.items.ToArray());
			reward.energy = rewards.energy;		
			reward.sanctumTicket = rewards.sanctumTicket;
			reward.skillPoint = rewards.skillPoint;
			
			for(int i= 0 ; i < reward.assets.Count ; ++i)
			{				
				if(Util.IsRandomSelectBox(reward.assets[i].currency ))
				{
					bMailReward = true;
				}				
				if(reward.assets[i].currency == 21)
				{
					reward.assets.RemoveAt(i);
					i--;
					continue;
				}
			}
			
			// Type 2 shows the rewards only as text lines; the mail label stays hidden even when
			// bMailReward is set.
			hideRewardLabel.text = GetGameRewardString(reward);
			hideMailRewardLabel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Builds one Reward_Popup_01 line per reward: each asset with its count, each jewel with a
	/// count of 1, each item with its gain, then energy, sanctum ticket and skill point only when
	/// their gain is above zero. Jewels and items missing from the item table are skipped. The
	/// trailing newline is trimmed, so two assets give "A\nB" and no rewards give an empty string.
	/// </summary>
	private string GetGameRewardString(WELVAVEX.GameReward rewards)
	{
		string retStr = string.Empty;
		
		for(int i = 0 ; i< rewards.assets.Count ; ++i )
		{
			string currencyName =  Util.GetCurrencyName(rewards.assets[i].currency , rewards.assets[i].value );
			
			string count = rewards.assets[i].count.ToString();
			retStr += TextInterpretor.LDStringParser.Format(  TableManager.ParseUICode("Reward_Popup_01",false) ,new object[]{currencyName ,count })+"\n"; 
		}
		
		for(int i = 0 ; i< rewards.jewels.Count ; ++i )
		{
			RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(rewards.jewels[i].idx);
			
			if(itemData == null )
				continue;
			
			string name = itemData.Name;
			
			string count = "1";
			retStr += TextInterpretor.LDStringParser.Format(  TableManager.ParseUICode("Reward_Popup_01",false) ,new object[]{name ,count })+"\n"; 
		}
		
		for(int i = 0 ; i< rewards.items.Count ; ++i )
		{
			RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(rewards.items[i].idx);
			
			if(itemData == null )
				continue;
			
			string name = itemData.Name;
			
			string count = rewards.items[i].gain.ToString();
			retStr += TextInterpretor.LDStringParser.Format(  TableManager.ParseUICode("Reward_Popup_01",false) ,new object[]{name ,count })+"\n"; 
		}

		if(rewards.energy.gain > 0)
		{
			string count = rewards.energy.gain.ToString();
			retStr += TextInterpretor.LDStringParser.Format(  TableManager.ParseUICode("Reward_Popup_01",false) ,new object[]{Util.GetCurrencyName(8 ,0) ,count })+"\n"; 
		}
		if(rewards.sanctumTicket.gain > 0)
		{
			string count = rewards.sanctumTicket.gain.ToString();
			retStr += TextInterpretor.LDStringParser.Format(  TableManager.ParseUICode("Reward_Popup_01",false) ,new object[]{Util.GetCurrencyName(33,0) ,count })+"\n"; 
		}
		if(rewards.skillPoint.gain > 0)
		{
			string count = rewards.skillPoint.gain.ToString();
			retStr += TextInterpretor.LDStringParser.Format(  TableManager.ParseUICode("Reward_Popup_01",false) ,new object[]{Util.GetCurrencyName(37,0) ,count })+"\n"; 
		}
		
		// 맨 뒤 \n 지운다
		if(retStr.Length > 0)
			retStr = retStr.Remove(retStr.Length-1, 1);
		
		return retStr;
	}
	
	public override void Hide()
	{
		base.Hide();
		
		// Runs on every hide, whatever the layout type.
		Singleton<GameManager>.instance.GamedataManager.CheckAccLevelUp();
		
		if(bMailReward)
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Send_Mailbox");	
	}
	
	public override void OnEscape()
	{
		// Escape closes the panel the same way the buttons do.
		base.OnEscape ();
		CloseClick();
	}
}
