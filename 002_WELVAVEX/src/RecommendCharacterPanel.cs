/*
 * Recommends characters against a stage's enemies in two columns, a tanker side and a dealer side.
 * Init takes the stage from the relay data. Show derives one enemy attribute per side from the
 * stage's link info, converts it with Util.GetWeakAttribute, and hands it to that side's setup
 * method. Each setup method colors and labels its column and fills a grid with matching characters
 * from GetChar_ListByOpen(1). It also stores the attribute, so the tower buttons can check it
 * against the daily stage attributes before opening the tower.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using TextInterpretor;
using LDEnum;
using RowDataContainer;
using WELVAVEX;

public class RecommendCharacterPanel : BasePanel
{
	//탱커
	public UISprite		tankerFlag;
	public UISprite		tankerAttrigute;
	public UILabel		tankerTitle;
	public UISprite		tankerDescBack;
	public UILabel		tankerDesc;

	public UIScrollView tankerScrollView;
	public UIGrid 		tankerGrid;

	public UILabel		tankerRightTitle;
	public GameObject	tankerTowerButton;
	public UILabel		tankerTowerLabel;	
	public GameObject	tankerGachaButton;
	public UILabel		tankerGachaLabel;

	//딜러
	public UISprite		dealerFlag;
	public UISprite		dealerAttrigute;
	public UILabel		dealerTitle;
	public UISprite		dealerDescBack;
	public UILabel		dealerDesc;

	public UIScrollView dealerScrollView;
	public UIGrid 		dealerGrid;

	public UILabel		dealerRightTitle;
	public GameObject	dealerTowerButton;
	public UILabel		dealerTowerLabel;	
	public GameObject	dealerGachaButton;
	public UILabel		dealerGachaLabel;

	public GameObject	commonCharacterPref;

	private StageInfo.DataSegment stageInfo;
	/// <summary>
	/// Written by SetTankgerGroup and SetDealerGroup and read by the matching tower handler.
	/// </summary>
	private ATTRIBUTE tankerAttribute;
	private ATTRIBUTE dealerAttribute;

	public override void Init (UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		// relayValue must be the stage row itself; any other type throws on this cast.
		stageInfo = (StageInfo.DataSegment)data.relayValue;
		
		Show();
	}
	
	private void Show()
	{
		// Both sides read the same stage; the 1 and 2 select which link entries GetAttribute
		// considers for each side.
		SetTankgerGroup(Util.GetWeakAttribute(GetAttribute(1, stageInfo)));
		SetDealerGroup(Util.GetWeakAttribute(GetAttribute(2 ,stageInfo)));
	}

	/// <summary>
	/// Returns the attribute of the first link entry for the stage that fits the requested side.
	/// typeClass 2 takes entries with ColumnDistance 8, typeClass 1 takes all others, and both skip
	/// attribute values 5 and 6. With no match or no entries the result stays LIGHT. Example:
	/// entries at distances 3 and 8 with attributes 2 and 4 give 2 for typeClass 1 and 4 for
	/// typeClass 2.
	/// </summary>
	private ATTRIBUTE GetAttribute(int typeClass, RowDataContainer.StageInfo.DataSegment stageInfo)
	{
		ATTRIBUTE tmp = ATTRIBUTE.LIGHT;
		LinkInfo.DataSegment[] linkInfoData = TableManager.GetLinkInfosByStageID(stageInfo.StageID);

		foreach(LinkInfo.DataSegment data in linkInfoData)
		{
			LDCharacterProperty charProperty = new LDCharacterProperty(data.MonsterGroupID, data.Monster_Rank, 0);

			if(typeClass == 2 && data.ColumnDistance == 8 && charProperty.Attribute != 6 && charProperty.Attribute != 5)
			{
				tmp = (ATTRIBUTE)charProperty.Attribute;
				return tmp;
			}
			else if(typeClass == 1 && data.ColumnDistance != 8 && charProperty.Attribute != 6 && charProperty.Attribute != 5)
			{
				tmp = (ATTRIBUTE)charProperty.Attribute;
				return tmp;
			}
		}

		return tmp;
	}

	//왼쪽
	private void SetTankgerGroup(ATTRIBUTE attribute)
	{
		// Stored for SelectTankerTower, which checks it against the daily stage attributes.
		tankerAttribute = attribute;
		
		tankerFlag.color = Util.GetAttributeColor(attribute);
		Singleton<GameManager>.instance.UIManager.SetIcon(tankerAttrigute, Util.GetAttributeIconName(attribute));
		tankerTitle.text                 = "(" + LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_04", false), (object)Util.GetAttriduteString(attribute, false)) + ")";
		tankerTitle.color                = Util.GetAttributeColor(attribute);
		// Takes the attribute color but keeps the background's current alpha.
		tankerDescBack.color             = Variable.GetColor(Util.GetAttributeColor(attribute).r, Util.GetAttributeColor(attribute).g, Util.GetAttributeColor(attribute).b, tankerDescBack.color.a);
		// The description pairs the enemy attribute, recomputed here from the stage, with the
		// recommended attribute.
		tankerDesc.text					 = LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_07"   , false), (object)Util.GetAttriduteString(GetAttribute(1, stageInfo), true), (object)Util.GetAttriduteString(attribute, true) );

		tankerRightTitle.color = Util.GetAttributeColor(attribute);
		
		// Candidates come from GetChar_ListByOpen(1); the tanker grid keeps only those of this
		// attribute whose type row has Type_Class 2.
		Char_List.DataSegment[] char_ListData = TableManager.GetChar_ListByOpen(1);
		
		foreach(RowDataContainer.Char_List.DataSegment data in char_ListData)
		{
			// Built from the group's Start_Grade whether or not the player owns the character.
			LDCharacterProperty charProperty = new LDCharacterProperty(data.Evolution_Group_Index, TableManager.GetChar_ListByCharGroupIndex(data.Evolution_Group_Index).Start_Grade, 0);
			Char_Type_ID.DataSegment type    = TableManager.GetCharTypeIDByTypeID(data.TypeID);
			
			if(data.Attribute == (int)attribute && type.Type_Class == 2)
			{
				// Each match adds a prefab child to the grid, scaled to 0.7, whose press goes to
				// Common_Character.CharInfoOnPress.
				GameObject chracterGO = NGUITools.AddChild(tankerGrid.gameObject, commonCharacterPref);
				chracterGO.transform.localScale    = Variable.GetVector3( 0.7f, 0.7f, 0.7f);
				
				UIEventListener.Get(chracterGO).onPress = new UIEventListener.BoolDelegate(chracterGO.GetComponent<Common_Character>().CharInfoOnPress);

				WELVAVEX.Character lcharacter  = Singleton<GameManager>.instance.NetdataManager.GetCharacter(data.Evolution_Group_Index);
				
				// A character missing from the player's data or at level 0 counts as not owned. It
				// is drawn without player data, and its label group shows the Spirit_UI_16 text.
				if(lcharacter == null || lcharacter.level == 0)
				{
					chracterGO.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(charProperty, null);
					chracterGO.GetComponent<Common_Character>().LabelGroup.SetActive(true);
					chracterGO.GetComponent<Common_Character>().LabelGroupLabel.text = TableManager.ParseUICode("Spirit_UI_16", true);
				}
				else
					chracterGO.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(charProperty, lcharacter);
			}
		}
		
		// The scroll view and grid are reset only after every child is added, so the layout covers
		// the full list.
		tankerScrollView.ResetPosition();
		tankerGrid.Reposition();

		tankerRightTitle.text = LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_04", false), (object)Util.GetAttriduteString(attribute, false));

		// For DARK the tower button is hidden and the gacha button moves to the midpoint of the
		// two buttons' heights; for example, tower y 40 and gacha y -40 put the gacha button at 0.
		if(attribute == ATTRIBUTE.DARK)
		{
			tankerTowerButton.SetActive(false);
			tankerGachaButton.transform.localPosition = Variable.GetVector3(tankerGachaButton.transform.localPosition.x, (tankerTowerButton.transform.localPosition.y + tankerGachaButton.transform.localPosition.y)/2, tankerGachaButton.transform.localPosition.z);
		}
		tankerTowerLabel.text = LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_09", false), (object)Util.GetAttriduteString(attribute, false));
		tankerGachaLabel.text = TableManager.ParseUICode("Recomm_Chr_UI_01", true);
	}

	//오른쪽
	private void SetDealerGroup(ATTRIBUTE attribute)
	{
		// Mirrors SetTankgerGroup for the dealer column, with the dealer text codes and grid.
		dealerAttribute = attribute;

		dealerFlag.color = Util.GetAttributeColor(attribute);
		Singleton<GameManager>.instance.UIManager.SetIcon(dealerAttrigute, Util.GetAttributeIconName(attribute));
		dealerTitle.text   		   = "(" + LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_05", false), (object)Util.GetAttriduteString(attribute, false)) + ")";
		dealerTitle.color          = Util.GetAttributeColor(attribute);
		dealerDescBack.color       = Variable.GetColor(Util.GetAttributeColor(attribute).r, Util.GetAttributeColor(attribute).g, Util.GetAttributeColor(attribute).b, tankerDescBack.color.a);
		dealerDesc.text			   = LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_08"   , false), (object)Util.GetAttriduteString(GetAttribute(2, stageInfo), true), (object)Util.GetAttriduteString(attribute, true) );

		dealerRightTitle.color = Util.GetAttributeColor(attribute);

		Char_List.DataSegment[] char_ListData = TableManager.GetChar_ListByOpen(1);
		
		foreach(RowDataContainer.Char_List.DataSegment data in char_ListData)
		{
			LDCharacterProperty charProperty = new LDCharacterProperty(data.Evolution_Group_Index, TableManager.GetChar_ListByCharGroupIndex(data.Evolution_Group_Index).Start_Grade, 0);								
			Char_Type_ID.DataSegment type    = TableManager.GetCharTypeIDByTypeID(data.TypeID);
			
			// The dealer grid keeps Type_Class 1, the opposite of the tanker grid, while
			// GetAttribute was called with 2 for this side.
			if(data.Attribute == (int)attribute && type.Type_Class == 1)
			{
				GameObject chracterGO = NGUITools.AddChild(dealerGrid.gameObject, commonCharacterPref);
				chracterGO.transform.localScale    = Variable.GetVector3( 0.7f, 0.7f, 0.7f);
				UIEventListener.Get(chracterGO).onPress = new UIEventListener.BoolDelegate(chracterGO.GetComponent<Common_Character>().CharInfoOnPress);
				
				WELVAVEX.Character lcharacter = Singleton<GameManager>.instance.NetdataManager.GetCharacter(data.Evolution_Group_Index);
				
				if(lcharacter == null || lcharacter.level == 0)
				{
					chracterGO.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(charProperty, null);
					chracterGO.GetComponent<Common_Character>().LabelGroup.SetActive(true);
					chracterGO.GetComponent<Common_Character>().LabelGroupLabel.text = TableManager.ParseUICode("Spirit_UI_16", true);
				}
				else
					chracterGO.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(charProperty, lcharacter);
			}
		}
		
		dealerScrollView.ResetPosition();
		dealerGrid.Reposition();

		dealerRightTitle.text = LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_05", false), (object)Util.GetAttriduteString(attribute, false));

		if(attribute == ATTRIBUTE.DARK)
		{
			dealerTowerButton.SetActive(false);
			dealerGachaButton.transform.localPosition = Variable.GetVector3(dealerGachaButton.transform.localPosition.x, (dealerTowerButton.transform.localPosition.y + dealerGachaButton.transform.localPosition.y)/2, dealerGachaButton.transform.localPosition.z);
		}
		dealerTowerLabel.text = LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_09", false), (object)Util.GetAttriduteString(attribute, false));
		dealerGachaLabel.text = TableManager.ParseUICode("Recomm_Chr_UI_01", true);
	}

	// 탱커 탑으로 진입(영혼의 탑)
	public void SelectTankerTower()
	{
		List<int> attributes = Util.GetDailyStageAttributeList();

		// The tower opens only when the daily stage attribute list holds the recommended
		// attribute. Otherwise the SoulTower_Enter_Error message is shown and nothing else
		// changes.
		if(attributes.Contains((int)tankerAttribute))
		{
			// The tower attribute is set before the tower panel is shown.
			Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute((int)tankerAttribute);
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_TOWER_PANEL);	
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("SoulTower_Enter_Error", (object[])null);		
		}
	}

	// 탱커 캐릭터 가챠 진입
	public void SelectTankerGacha()
	{
		// Both gacha buttons open the same lucky box panel with the same relay value 10, whatever
		// the column's attribute.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LUCKY_BOX_PANEL, new BaseUIRelayData(UI_PANEL.LUCKY_BOX_PANEL, 10 ));						
	}

	// 딜러 탑으로 진입(영혼의 탑)
	public void SelectDealerTower()
	{
		List<int> attributes = Util.GetDailyStageAttributeList();

		// Same check as SelectTankerTower, using the dealer attribute.
		if(attributes.Contains((int)dealerAttribute))
		{
			Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute((int)dealerAttribute);
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_TOWER_PANEL);	
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("SoulTower_Enter_Error", (object[])null);		
		}
	}

	// 딜러 캐릭터 가챠 진입
	public void SelectDealerGacha()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LUCKY_BOX_PANEL, new BaseUIRelayData(UI_PANEL.LUCKY_BOX_PANEL, 10 ));								
	}
}
