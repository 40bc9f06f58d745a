/*
 * Lists a character's skills and auras and lets the player stage upgrades before sending them in
 * one request. Set fills the grid with items that call back into BuyCheck and SelectEachItem, and
 * staged counts live in AddSkillPointDic. SelectApply sends them and UpgradeReceive writes the
 * results back and redraws the staged items, while SelectCancel drops them instead. SetSkillPoint
 * redraws the point count and charge countdown, once per second from LateUpdate. UIReserveAction
 * is hooked into UIManager from Init until OnDestroy and warns before leaving while upgrades are
 * staged.
 */
using JsonFx.Json;
using JsonFx.Serialization;
using System;
using System.Collections.Generic;
using TrunkBundle;
using UnityEngine;

public class CharacterInfoTabSkill : CharacterInfoTabBase
{
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject listItemPrefab;
	float LastUpdateTime = 0.0f;

	public UILabel SkillPointLabel;
	public GameObject SkillPointBuyButton;
	public GameObject ApplyGroup;
	public GameObject ApplyButton;
	public UILabel ApplyButtonLabel;

	/// <summary>
	/// Filled by SkillPointCurrencyData on its first read; later reads return the cached row.
	/// </summary>
	private RowDataContainer.Currency_Charge.DataSegment _SkillPointCurrencyData = null;

	private RowDataContainer.Currency_Charge.DataSegment SkillPointCurrencyData
	{
		get
		{
			if ( object.Equals(_SkillPointCurrencyData, null) )
			{
				_SkillPointCurrencyData = TableManager.GetCurrencyChargeByCurrencyID(37);
			}
			
			return _SkillPointCurrencyData;
		}
	}
	
	TimeSpan SkillPointChargeTimeSpan = new TimeSpan();
	string strSkillPointDesc = "";

	/// <summary>
	/// Staged upgrade counts per list item. A key exists only after the item's first click, and the
	/// dictionary is emptied after apply, cancel or Set.
	/// </summary>
	Dictionary<CharacterInfoSkillListItem, int> AddSkillPointDic = new Dictionary<CharacterInfoSkillListItem, int>();

	public GameObject EffectRoot;
	public override void Init()
	{
		base.Init();
		// The scroll view panel sits 10 depth units above the character info panel so the list
		// draws over it.
		scrollView.panel.depth = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<UIPanel>().depth + 10;
		UIDirectionManager.ShowUIEff(ApplyButton,
		                             ResourceManager.LoadPrefap("UI/Effect/eff_UI_skills_eight"),
		                             Vector3.zero,
		                             Vector3.zero,
		                             1f,
		                             31);
		// Removed in OnDestroy with a new delegate for the same method, which .NET delegate
		// removal matches by target and method.
		Singleton<GameManager>.instance.UIManager.ReserveAction += new UIManager._ReserveAction(UIReserveAction);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		if (Singleton<GameManager>.instance != null)
		{
			Singleton<GameManager>.instance.UIManager.ReserveAction -= new UIManager._ReserveAction(UIReserveAction);
		}
	}
	
	/// <summary>
	/// Returns true when upgrades are staged, after showing a warning whose callback is
	/// SelectCancel. With nothing staged it returns false.
	/// </summary>
	public bool UIReserveAction()
	{
		if (AddSkillPointDic.Count > 0 )
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Skill_Exit_Warning", SelectCancel);
			return true;
		}
		
		return false;
	}
	
	public override void Set()
	{
		base.Set();
		// Staging is discarded before the grid is rebuilt from the skill table, because the old
		// items are removed.
		AddSkillPointDic.Clear();
		NGUITools.RemoveAllChild(grid.gameObject);

		RowDataContainer.Char_Skill.DataSegment[] skillSlots = TableManager.GetCharSkillByGroupID(charInfo.charGrp);
		foreach(RowDataContainer.Char_Skill.DataSegment skillSlot in skillSlots)
		{
			if( skillSlot.SkillType == SkillType.SKILL )
			{
				int level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skillSlot.skill_index);
				// A stored level of 0 is shown with level 1 data.
				LDSkillProperty skillInfo = PropertyGenerator.GenerateSkillProperty(skillSlot.skill_index, level == 0 ? 1 : level);
				// Passive attack skills are not listed.
				if( skillInfo.Type == SKILL_TYPE.SKILL_PASSIVEATTACK )
				{
					continue;
				}
				
				CharacterInfoSkillListItem sk = NGUITools.AddChild(grid.gameObject, listItemPrefab).GetComponent<CharacterInfoSkillListItem>();
				sk.Set(charInfo, skillInfo, SelectEachItem, BuyCheck);
			}
			else if( skillSlot.SkillType == SkillType.AUARA )
			{
				int level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, skillSlot.skill_index);
				LDAuraSkillProperty skillInfo = new LDAuraSkillProperty(skillSlot.skill_index, level == 0 ? 1 : level);
				CharacterInfoSkillListItem sk = NGUITools.AddChild(grid.gameObject, listItemPrefab).GetComponent<CharacterInfoSkillListItem>();
				sk.Set(charInfo, skillInfo, SelectEachItem, BuyCheck);
			}
		}
		scrollView.ResetPosition();
		grid.Reposition();
		
		ApplyGroup.SetActive(false);
		// SetSkillPoint below decides the buy button's final visibility.
		SkillPointBuyButton.SetActive(true);
		
		SetSkillPoint();
	}

	/// <summary>
	/// Builds the label as count/max with NGUI color tags: red when the count is 0 or less, yellow
	/// when points remain and no charge time is left, untagged otherwise. A countdown follows
	/// whenever charge time remains. For example, 3 points of 10 with 125 seconds left gives "3/10
	/// [7F9FA2](02:05)[-]".
	/// </summary>
	void SetSkillPoint()
	{
		SkillPointChargeTimeSpan = TimeSpan.FromSeconds(
			Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeTime(37)
			);

		int currentSkillPoint = Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount(37);
		
		if( currentSkillPoint <= 0 )
		{
			strSkillPointDesc = Variable.GetString(
				"[FF0000]", currentSkillPoint.ToString(), "[-]", "/", Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax(37).ToString()
				);
		}
		else
		{
			if( SkillPointChargeTimeSpan.TotalSeconds <= 0 )
			{
				strSkillPointDesc = Variable.GetString(
					"[FFE400]", currentSkillPoint.ToString(), "[-]", "/", Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax(37).ToString()
					);
			}
			else
			{
				strSkillPointDesc = Variable.GetString(
					currentSkillPoint.ToString(), "/", Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax(37).ToString()
					);
			}
		}
		
		if( SkillPointChargeTimeSpan.TotalSeconds > 0 )
		{
			// Minutes and Seconds are TimeSpan components, so hours are not shown: 3725 seconds
			// also gives 02:05.
			strSkillPointDesc += string.Format(" [7F9FA2]({0:00}:{1:00})[-]", SkillPointChargeTimeSpan.Minutes, SkillPointChargeTimeSpan.Seconds);
		}
		
		SkillPointLabel.text = strSkillPointDesc;
		// Because LateUpdate calls this every second, the buy button returns to this rule even
		// after SelectEachItem hides it.
		SkillPointBuyButton.SetActive((currentSkillPoint <= 0));
		
		return;
	}
	


	
	void LateUpdate()
	{
		// 재화 충전
		if( Time.time - LastUpdateTime >= 1f )
		{
			LastUpdateTime = Time.time;
			SetSkillPoint();
		}
	}

	/// <summary>
	/// Uses the first goods row of the skill point category. After confirmation, the purchase goes
	/// out only when ShowCannotAbleVipButton returns false.
	/// </summary>
	public void SelectSkillPointBuy()
	{
		RowDataContainer.Goods.DataSegment buyData = TableManager.GetGoodsByCategory(GoodsType_SkillPoint.Cost)[0];
		if (!object.Equals(buyData, null))
		{
			Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode(
				"Skill_Book_Buy",  
				buyData.Currency, 
				Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(buyData),
				new object[]{Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(buyData)},
				delegate(){
					bool bShowCannotAbleVip = Util.ShowCannotAbleVipButton(22, null);
					if( !bShowCannotAbleVip )
					{
						Singleton<GameManager>.instance.NetworkManager.BuySkillPoint();
					}
				});
		}
	}


	/// <summary>
	/// Sums the table cost of every staged level plus the next level of the selected item, then
	/// checks both totals. For an item at level 4 with 2 staged, the rows for levels 5 and 6 are
	/// added. A selected item at level 2 with none staged adds the row for level 3.
	/// </summary>
	public bool BuyCheck(CharacterInfoSkillListItem SelectedItem)
	{
		int needGold = 0;
		int needSkillPoint = 0;
		RowDataContainer.Skills_Upgrade.DataSegment data = null;
		
		foreach(CharacterInfoSkillListItem item in AddSkillPointDic.Keys)
		{
			for(int i=0; i<AddSkillPointDic[item]; i++)
			{
				data = TableManager.GetSkillsUpgradeBySkillsLevel(item.SkillLevel+i+1);
				needGold += data.Upgrade_Point;
				needSkillPoint += data.Upgrade_SkillPoint;
			}
		}
		
		data = TableManager.GetSkillsUpgradeBySkillsLevel(SelectedItem.SkillLevel+SelectedItem.iAddSkillCount+1);
		needGold += data.Upgrade_Point;
		needSkillPoint += data.Upgrade_SkillPoint;
		
		// On a first click the player is offered the shop or a purchase; once upgrades are staged,
		// only a warning is shown. In both cases false is returned.
		if( !Singleton<GameManager>.instance.NetdataManager.CheckCurrency(1, needGold) )
		{
			if( AddSkillPointDic.Count == 0 )
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("SkillUpgrade_Notenough_Capital", delegate(){Util.ShowCurrencyShop(1);});
			}
			else
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Skill_Apply_Warning", null, null);
			}
			return false;
		}

		// Points are compared with the same count that SetSkillPoint displays.
		if( Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount(37) < needSkillPoint )
		{
			RowDataContainer.Goods.DataSegment buyData = TableManager.GetGoodsByCategory(GoodsType_SkillPoint.Cost)[0];
			if (!object.Equals(buyData, null))
			{
				if( AddSkillPointDic.Count == 0 )
				{
					Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode(
						"Skill_Book_Buy",  
						buyData.Currency, 
						Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(buyData),
						new object[]{Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(buyData)},
						delegate(){
							bool bShowCannotAbleVip = Util.ShowCannotAbleVipButton(22, null);
							if( !bShowCannotAbleVip )
							{
								Singleton<GameManager>.instance.NetworkManager.BuySkillPoint();
							}
						});
				}
				else
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Skill_Apply_Warning", null, null);
				}
			}
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Stages one more level for the item and sets the apply label to the total staged across all
	/// items. If the dictionary reads A: 2 and B: 1 after this click, the label shows 3.
	/// </summary>
	public void SelectEachItem(CharacterInfoSkillListItem SelectedItem)
	{
		ApplyGroup.SetActive(true);
		SkillPointBuyButton.SetActive(false);		
		
		if( !AddSkillPointDic.ContainsKey(SelectedItem) ) AddSkillPointDic.Add(SelectedItem, 0);
		AddSkillPointDic[SelectedItem] += 1;
		
		int addSkillCnt = 0;
		foreach(CharacterInfoSkillListItem item in AddSkillPointDic.Keys)
		{
			addSkillCnt += AddSkillPointDic[item];
		}
		ApplyButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_UI_98"), new object[]{addSkillCnt});
		
		SelectedItem.AddSkillCount();

		UIDirectionManager.ShowUIEff(SelectedItem.SkillIcon.gameObject,
		                             ResourceManager.LoadPrefap("UI/Effect/eff_UI_skills"),
		                             Vector3.zero,
		                             Vector3.zero,
		                             1f,
		                             31);
		// Each tween on the spark sprite is rewound before playing, so repeated clicks restart it.
		UITweener[] ts = SelectedItem.UpgradeSparkSprite.GetComponents<UITweener>();
		foreach(UITweener t in ts)
		{
			t.ResetToBeginning();
			t.PlayForward();
		}
	}

	/// <summary>
	/// Sends one entry per staged item, giving its current level and the number of levels to add.
	/// UpgradeReceive handles the reply.
	/// </summary>
	public void SelectApply()
	{
		WELVAVEX.EFCharacterSkillUp.Req req = new WELVAVEX.EFCharacterSkillUp.Req();
		req.charGrp = charInfo.charGrp;
		foreach(CharacterInfoSkillListItem item in AddSkillPointDic.Keys)
		{
			WELVAVEX.EFCharacterSkillUp.skill skill = new WELVAVEX.EFCharacterSkillUp.skill();
			skill.idx = item.SkillIdx;
			skill.type = item.SkillType;
			skill.level = item.SkillLevel;
			skill.upgradeLv = AddSkillPointDic[item];
			
			req.skills.Add(skill);
		}
		req.SetCallBack(UpgradeReceive);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	/// <summary>
	/// Writes the new levels, assets and point count from the reply, then rebuilds only the staged
	/// items from the stored levels.
	/// </summary>
	void UpgradeReceive(string data)
	{
		WELVAVEX.EFCharacterSkillUp.Ack skillUp = NJson.Decode<WELVAVEX.EFCharacterSkillUp.Ack>(data);
		for(int i = 0; i < skillUp.skills.Count; i++ )
		{
			Singleton<GameManager>.instance.NetdataManager.SetSkillsLevel(skillUp.charGrp, skillUp.skills[i].idx, skillUp.skills[i].type, skillUp.skills[i].level);
		}
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(skillUp.asset, true);
		Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset(37, skillUp.skillPoint);

		// The effect is drawn 80 depth units above the character info panel.
		UIDirectionManager.ShowCommonBigEff(EffectRoot, 
		                                    Vector3.zero,
		                                    TableManager.ParseUICode("Hero_UI_62"),
		                                    30,
		                                    Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<UIPanel>().depth + 80,
		                                    0.3f);

		ApplyGroup.SetActive(false);
		SkillPointBuyButton.SetActive(true);
		foreach(CharacterInfoSkillListItem item in AddSkillPointDic.Keys)
		{
			if( item.SkillType == SkillType.SKILL)
			{
				int level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, item.SkillIdx);
				LDSkillProperty skillInfo = PropertyGenerator.GenerateSkillProperty(item.SkillIdx, level == 0 ? 1 : level);
				if( skillInfo.Type == SKILL_TYPE.SKILL_PASSIVEATTACK )
				{
					continue;
				}
				item.Set(charInfo, skillInfo, SelectEachItem, BuyCheck);
			}
			else if( item.SkillType == SkillType.AUARA )
			{
				int level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, item.SkillIdx);
				LDAuraSkillProperty skillInfo = new LDAuraSkillProperty(item.SkillIdx, level == 0 ? 1 : level);
				item.Set(charInfo, skillInfo, SelectEachItem, BuyCheck);
			}
			item.ResetSkillCount();
		}
		// Cleared after the loop because a dictionary can't be changed while its keys are being
		// enumerated.
		AddSkillPointDic.Clear();
		
		SetSkillPoint();
		// Refreshes the character panel's left side so it reflects the new skill levels.
		characterInfoPanel.SetLeft(CharacterInfoPanel.TAB.SKILL);
	}
	
	/// <summary>
	/// Drops staged upgrades without contacting the server and resets the count of each staged
	/// item.
	/// </summary>
	public void SelectCancel()
	{
		ApplyGroup.SetActive(false);
		SkillPointBuyButton.SetActive(true);

		foreach(CharacterInfoSkillListItem item in AddSkillPointDic.Keys)
		{
			item.ResetSkillCount();	
		}
		AddSkillPointDic.Clear();
		
		SetSkillPoint();
	}
}
