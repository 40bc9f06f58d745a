/*
 * Fills a character tooltip from a group index passed in the relay data. It shows the name, icon,
 * attribute, hero type, position, range type and explanation from the table. It also shows a star
 * grade and soul stone progress built from the player's record. A grade of zero uses the start
 * grade and its summon cost. Any other grade uses the evolution cost of the next grade, capped at
 * the maximum grade.
 */
using System;
using UnityEngine;

public class CharacterTooltipPanel : BasePanel
{
	public UILabel nameLabel;
	public UISprite iconSprite;
	
	public UISprite attIconSprite;
	public UILabel attLabel;
	
	public UISprite heroTypeIconSprite;
	public UILabel heroTypeLabel;
	
	public UISprite posTypeIconSprite;
	public UILabel posTypeLabel;

	public UISprite rangeTypeIconSprite;
	public UILabel rangeTypeLabel;
	
	public LDGrade grade;

	public UILabel soulStoneValue;
	public UIProgressBar soulStoneProgressBar;

	public UILabel explainTitleLabel;
	public UILabel explainLabel;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		object[] _params = data.relayValue as object[];
		// Element 0 of the relay array is the character group index.
		int charGroup = (int)_params[0];
		int selectIndex = (int)_params[1];
		
		LDCharacterProperty charProp = new LDCharacterProperty(charGroup);
		nameLabel.text = Util.GetCharacterName(charProp);
		Singleton<GameManager>.instance.UIManager.SetIcon(this.iconSprite, charProp.CharacterIcon_Sq);
		Singleton<GameManager>.instance.UIManager.SetIcon(this.attIconSprite, Util.GetAttributeIconName((ATTRIBUTE)charProp.Attribute));
		this.attLabel.text = Util.GetAttriduteString((ATTRIBUTE)charProp.Attribute, false);
		Singleton<GameManager>.instance.UIManager.SetIcon(this.heroTypeIconSprite, Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)charProp.Hero));
		this.heroTypeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE)charProp.Hero);
		Singleton<GameManager>.instance.UIManager.SetIcon(this.posTypeIconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)charProp.Position));
		this.posTypeLabel.text = Util.GetPositionString((CHARACTER_POSITION)charProp.Position);
		Singleton<GameManager>.instance.UIManager.SetIcon(this.rangeTypeIconSprite, Util.GetCharacterRangeTypeSpriteName(charProp.TypeID));
		this.rangeTypeLabel.text = Util.GetCharacterRangeTypeString(charProp.TypeID);
		
		this.explainTitleLabel.text = TableManager.ParseUICode("Shop_UI_49", true);
		this.explainLabel.text = charProp.Type_Explain;
		
		
		// Merges the group's default values with the player's record for that group.
		WELVAVEX.Character charData = Util.GetDefaultCharacterInfo(charProp.Evolution_Group_Index, Singleton<GameManager>.instance.NetdataManager.GetCharacter(charProp.Evolution_Group_Index));
		int min = charData.grade;
		int max = charData.grade + 1;
		int itemTotal = 0;
		int itemNeed = 0;
		// Grade zero: stars show the table start grade, and the target is that grade's
		// GetSoulStone.
		if (min == 0)
		{
			min = TableManager.GetChar_ListByCharGroupIndex(charData.charGrp).Start_Grade;
			max = min;
			itemTotal = TableManager.GetEvolution_GradeByGrade(max).GetSoulStone;
		}
		else
		{
			// itemNeed holds the group's maximum grade here.
			itemNeed = TableManager.GetCharMaxGrade(charProp.Evolution_Group_Index);
			// Example: grade 3 with maximum 5 gives max 4, so the target is grade 4's
			// EvolSoulStone.
			if (itemNeed >= max)
			{
				itemTotal = TableManager.GetEvolution_GradeByGrade(max).EvolSoulStone;
			}
			else if (min < max)
			{
				itemTotal = TableManager.GetEvolution_GradeByGrade(itemNeed).EvolSoulStone;
			}
		}
		
		this.grade.SetGrade(min, 1f, false);
		this.grade.SetGradeStarSize(min, 0.46f);
		this.soulStoneProgressBar.value = (float)charData.soulStone / (float)itemTotal;
		
		if (min == TableManager.GetCharMaxGrade(charProp.Evolution_Group_Index))
		{
			// At the maximum grade the target number is replaced by a UI text.
			this.soulStoneValue.text = charData.soulStone.ToString() + " / " +  TableManager.ParseUICode("Hero_UI_82", true);
		}
		else
		{
			// Int plus string concatenates; 7 soul stones and a target of 12 give "7 / 12".
			this.soulStoneValue.text = charData.soulStone + itemTotal.ToString(" / 0");
		}
	}
	
	public override void OnEscape()
	{
		CloseClick();
	}
}
