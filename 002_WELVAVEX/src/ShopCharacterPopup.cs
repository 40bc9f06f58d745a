/*
 * Fills the shop popup for a character sold as server goods. It reads the character's properties
 * from the goods value to set the attribute, hero type, position and range icons, the explanation
 * and the story. It then compares the player's soul stones with the amount needed for the next
 * grade. The base call handles the close buttons and the sold state of the buy button.
 */
using UnityEngine;
using System;
using LitJson;
using WELVAVEX;

using Random = UnityEngine.Random;

public class ShopCharacterPopup : ShopBasePopup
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
	public UILabel storyTitleLabel;
	public UILabel storyLabel;
	public UILabel buyCountLabel;
	public UISprite currencyIconSprite;
	public UILabel currencyCountLabel;
	
	public override void SetShopItemPopup (WELVAVEX.EFShopGetGoods.Ack.Goods goodsInfo)
	{
		base.SetShopItemPopup (goodsInfo);
		
		nameLabel.text = Util.GetCurrencyName((int)goodsInfo.type, goodsInfo.value);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, Util.GetCurrencyIconSpriteName((int)goodsInfo.type, goodsInfo.value, ICON_SPRITE_SIZE.SMALL_SPRITE));
		
		// The goods value serves as the character ID for both the property lookup and the icon.
		LDCharacterProperty charPropery = new LDCharacterProperty(goodsInfo.value);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(attIconSprite, Util.GetAttributeIconName((ATTRIBUTE)charPropery.Attribute));
		attLabel.text = Util.GetAttriduteString((ATTRIBUTE)charPropery.Attribute);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(heroTypeIconSprite, Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)charPropery.Hero));
		heroTypeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE)charPropery.Hero);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(posTypeIconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)charPropery.Position));
		posTypeLabel.text = Util.GetPositionString((CHARACTER_POSITION)charPropery.Position);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(rangeTypeIconSprite, Util.GetCharacterRangeTypeSpriteName(charPropery.TypeID));
		rangeTypeLabel.text = Util.GetCharacterRangeTypeString(charPropery.TypeID);
				
		explainTitleLabel.text = TableManager.ParseUICode("Shop_UI_49", true);
		explainLabel.text = charPropery.Type_Explain;
		
		storyTitleLabel.text = TableManager.ParseUICode("Common_UI_16", true);
		storyLabel.text = charPropery.Character_Story;
		
		// Uses the owned character for this evolution group, or a default record if there is none;
		// grade 0 then means not owned.
		WELVAVEX.Character charData = Util.GetDefaultCharacterInfo(charPropery.Evolution_Group_Index, Singleton<GameManager>.instance.NetdataManager.GetCharacter(charPropery.Evolution_Group_Index));
			
		int curGrade = charData.grade;
		int nextGrade = charData.grade + 1;
		
		// 기본 최대 소울스톤은 진화 등급의 소울스톤을 기준으로 함
		int needSoulStone = 0;
		int maxGrade = 0;
		// Unowned characters show the template start grade and need that grade's GetSoulStone
		// amount to obtain it.
		if (curGrade == 0) { // 미보유 상태
			curGrade = TableManager.GetChar_ListByCharGroupIndex(charData.charGrp).Start_Grade;	//탬플릿 데이터를 찾아온다.
			nextGrade = curGrade;
			needSoulStone = TableManager.GetEvolution_GradeByGrade(nextGrade).GetSoulStone;
		} else {
			maxGrade = TableManager.GetCharMaxGrade(charPropery.Evolution_Group_Index);
			// An owned character needs the next grade's EvolSoulStone while that grade is within
			// the max. Since nextGrade is curGrade + 1 here, the else-if runs whenever the
			// character is at or past the max and uses the max grade's cost. Example: grade 3 of
			// max 5 uses grade 4; grade 5 of max 5 uses grade 5.
			if (maxGrade >= nextGrade) {
				needSoulStone = TableManager.GetEvolution_GradeByGrade(nextGrade).EvolSoulStone;
			} else if (curGrade < nextGrade) {
				needSoulStone = TableManager.GetEvolution_GradeByGrade(maxGrade).EvolSoulStone;			//다음 진화가 없을때
			}
		}
		
		grade.SetGrade(curGrade, 1, false);
		grade.SetGradeStarSize(curGrade, 0.46f);
		
		soulStoneProgressBar.value = (float)charData.soulStone / (float)needSoulStone;
		// At the maximum grade the label shows the stone count over a UI text instead of a number.
		if (curGrade == TableManager.GetCharMaxGrade(charPropery.Evolution_Group_Index)) {
			soulStoneValue.text = charData.soulStone.ToString() + " / " + TableManager.ParseUICode("Hero_UI_82", true);
		} else {
			// The custom format " / 0" prints the number after a slash: 12 held and 30 needed
			// reads "12 / 30".
			soulStoneValue.text = charData.soulStone.ToString() + (needSoulStone).ToString(" / 0");
		}
		
		// The buy count comes from the server goods entry.
		buyCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Shop_UI_53", false), goodsInfo.count.ToString());
		
		Singleton<GameManager>.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName((int)goodsInfo.currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsInfo.currency, goodsInfo.price);
	}
}
