/*
 * Shows one costume's name, unlock or sale state, stats and story, and lets the player buy it when
 * the state allows. Init takes the costume row from the relay data; ShowPanel reads the character
 * group from the open character info panel and asks the net data manager for the costume state.
 * The static helpers turn that state, the stat table and the condition table into display text.
 * SelectBuy rechecks the level and VIP conditions, asks for confirmation, then sends the buy
 * request.
 */
using UnityEngine;
using System.Collections.Generic;

public class CostumeInfoPanel : BasePanel
{
	/// <summary>
	/// NetDataManager.GetCostumeState values, as COSTUME_STATE: 5 can be bought.
	/// </summary>
	public enum BuyState { NoCondition, NoGrade, NoGradeBuy, HasCostume, NoNotshow, CanBuy, None }

	public UILabel titleLabel;
	public UILabel condLabel;
	public UILabel statLabel;
	public UILabel descLabel;

	public UIButton buyButton;
	public UISprite priceIcon;
	public UILabel priceLabel;

	RowDataContainer.CharacterCostume.DataSegment costume;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		// The relay value must be a CharacterCostume row; any other type makes this cast throw.
		costume = (RowDataContainer.CharacterCostume.DataSegment)data.relayValue;

		ShowPanel();
	}

	private void ShowPanel()
	{
		// Needs the character info panel to exist; its charProperty supplies the group index used
		// for the state lookup.
		CharacterInfoPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>();
		int state = Singleton<GameManager>.instance.NetdataManager.GetCostumeState(panel.charProperty.Evolution_Group_Index, costume.CostumeID);

		titleLabel.text = costume.Costume_Name;
		condLabel.text = GetCostumeStateString(panel.charProperty.Evolution_Group_Index, costume.CostumeID, state);
		statLabel.text = GetCostumeStatString(costume);
		descLabel.text = costume.Costume_StoryString;

		// The button needs both state 5 and ownership of the character; the check below can only
		// turn it off.
		buyButton.gameObject.SetActive(state == 5);
		
		if(!Singleton<GameManager>.instance.NetdataManager.IsHasCharacter(costume.Evolution_Group_Index))
		{
			buyButton.gameObject.SetActive(false);
		}
		
		if(state == 5)
		{
			RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByIndex(costume.Costume_Price_GoodsID);
			Singleton<GameManager>.instance.UIManager.SetIcon(priceIcon, Util.GetCurrencyIconSpriteName(goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
			// Formats with thousands separators, e.g. 12345 shows as "12,345" and 0 as "0".
			priceLabel.text = goodsData.Price_Min.ToString("###,##0");
		}
	}
	
	public static string GetCostumeStateString(int charGrp, int costumeID, int state)
	{
		string retStr = string.Empty;

		// States outside 0 to 6 return an empty string.
		switch(state)
		{
		// 상시 조건 없음
		case 0:
			retStr = GetCostumeCondtionString(costumeID);
			break;

		// 기간 진행 중
		case 1:
		case 2:
			retStr = TableManager.ParseUICode("Costume_UI_18") + "\n"; 
			retStr += Singleton<GameManager>.instance.NetdataManager.GetCostumeRemainingTimeStr(charGrp, costumeID);
			break;

		// 기간 끝
		case 3:
		case 4:
			retStr = TableManager.ParseUICode("Costume_UI_08") + "\n"; 
			retStr += Singleton<GameManager>.instance.NetdataManager.GetCostumeRemainingTimeStr(charGrp, costumeID);
			break;
		// 상점 판매 중
		case 5:
		case 6:
			// Each condition line ends with a newline, so the shop time lands on its own line.
			retStr = GetCostumeCondtionString(costumeID);
			retStr += Singleton<GameManager>.instance.NetdataManager.GetCostumeShopTimeStr(costumeID);
			break;
		}

		return retStr;
	}

	public static string GetCostumeStatString(RowDataContainer.CharacterCostume.DataSegment costume)
	{
		string retStr = string.Empty;
		// Advances the enumerator once per entry and puts a newline between entries but not after
		// the last; e.g. two stats give "A : x\nB : y".
		Dictionary<string, float>.Enumerator e = costume.Costume_stat.GetEnumerator();

		for(int i = 0 ; i< costume.Costume_stat.Count ; ++i )
		{
			e.MoveNext();

			retStr += Util.GetStatValueString(e.Current.Key) + " : " + TypeConverter.GetValToTypeString(e.Current.Key, e.Current.Value, false);

			if(i < costume.Costume_stat.Count -1 )
				retStr += "\n";
		}	

		return retStr;
	}

	private static string GetCostumeCondtionString(int costumeID)
	{
		string retStr = string.Empty;

		Dictionary<int, int> dic = TableManager.GetCharacterCostumeByCostumeID(costumeID).Costume_condition;
		Dictionary<int, int>.Enumerator e = dic.GetEnumerator();

		while(e.MoveNext())
		{
			// Every condition adds a newline, including keys the inner overload turns into an
			// empty string.
			retStr += GetCostumeCondtionString(e.Current.Key, e.Current.Value) + "\n";
		}

		return retStr;
	}

	private static string GetCostumeCondtionString(int key, int value){

		string retStr = string.Empty;

		// Key 1 shows a required level, key 2 a required VIP grade name; other keys give an empty
		// string.
		switch(key)
		{
		// 레벨
		case 1 :
			retStr = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Costume_UI_05"), new object[]{value});
			break;

		// Vip 그레이드
		case 2 :
			retStr = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_7"), new object[]{TableManager.GetVIPByGrade(value).VIP_Grade_Name});
			break;
		}

		return retStr;

	}

	public static bool CheckShopCostumeCondtion(RowDataContainer.CharacterCostume.DataSegment costume)
	{
		// Every condition must hold; an empty table or unknown keys pass. Key 1 fails if the
		// character is not owned or its level is below the value, key 2 fails if the VIP grade is
		// below it.
		Dictionary<int, int> dic = costume.Costume_condition;
		Dictionary<int, int>.Enumerator e = dic.GetEnumerator();
		
		while(e.MoveNext())
		{
			switch(e.Current.Key)
			{
				// 레벨
			case 1 :
				WELVAVEX.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(costume.Evolution_Group_Index);
				if(character == null)
				{
					return false;
				}
				if(e.Current.Value > character.level)
				{
					return false;
				}
				break;
				
				// Vip 그레이드
			case 2 :
				if(e.Current.Value > Singleton<GameManager>.instance.NetdataManager.GetVIP().grade )
				{
					return false;
				}
				break;
			}
		}

		return true;
	}
	
	public void SelectBuy()
	{
		// Conditions are checked again on click, not only when the panel is drawn.
		if(!CheckShopCostumeCondtion(costume))
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__invalid_costume_cond");			
			return;
		}
		
		RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByIndex(costume.Costume_Price_GoodsID);
		
		// The confirmation text gets the currency name, the price from GetGoodsPrice with
		// separators, and the costume name; the request goes out only when the player confirms,
		// and its reply is handled by NetworkManager.EFCostumeBuyAck.
		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode(
			"Costume_Buy" , goodsData.Currency ,  Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData),
			new object[]{Util.GetCurrencyName(goodsData.Currency ,0),
			Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData).ToString("###,##0"),
			costume.Costume_Name } ,  
			delegate()
			{
				WELVAVEX.EFCostumeBuy.Req req = new WELVAVEX.EFCostumeBuy.Req() ;
				req.id = costume.CostumeID;
				req.SetCallBack(Singleton<GameManager>.instance.NetworkManager.EFCostumeBuyAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
		);		
	}
}
