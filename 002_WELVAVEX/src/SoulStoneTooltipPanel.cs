/*
 * Fills a tooltip for one character's soul stones. It reads the group and character IDs from the
 * relay data and fills the name, icon, attribute, hero type, position, range, explanation and
 * story from that character's property record. It then looks up the player's current grade for the
 * character's evolution group and shows the soul stones held against the amount needed for the
 * next step. The close button, the outline button and escape all close the panel.
 */
using UnityEngine;

public class SoulStoneTooltipPanel : BasePanel
{
	public GameObject closeButton;
	public GameObject outlineButton;
	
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
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		// Adds 3000 to the panel's depth so that it sorts above panels with a lower depth.
		gameObject.GetComponent<UIPanel>().depth += 3000;
		
		// relayValue must be an object[] holding the group ID at index 0 and the character ID at
		// index 2; index 1 is not read here.
		object[] parameter = data.relayValue as object[];
		int charGroupID = (int)parameter[0];
		int charID = (int)parameter[2];
		
		nameLabel.text = Util.GetCurrencyName(charGroupID, charID);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, Util.GetCurrencyIconSpriteName(charGroupID, charID, ICON_SPRITE_SIZE.SMALL_SPRITE));
		
		LDCharacterProperty charData = new LDCharacterProperty(charID);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(attIconSprite, Util.GetAttributeIconName((ATTRIBUTE)charData.Attribute));
		attLabel.text = Util.GetAttriduteString((ATTRIBUTE)charData.Attribute);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(heroTypeIconSprite, Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)charData.Hero));
		heroTypeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE)charData.Hero);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(posTypeIconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)charData.Position));
		posTypeLabel.text = Util.GetPositionString((CHARACTER_POSITION)charData.Position);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(rangeTypeIconSprite, Util.GetCharacterRangeTypeSpriteName(charData.TypeID));
		rangeTypeLabel.text = Util.GetCharacterRangeTypeString(charData.TypeID);
		
		explainTitleLabel.text = TableManager.ParseUICode("Shop_UI_49");
		explainLabel.text = charData.Type_Explain;
		
		storyTitleLabel.text = TableManager.ParseUICode("Common_UI_16");
		storyLabel.text = charData.Character_Story;

		//gradestar
		WELVAVEX.Character gradeCharData = Util.GetDefaultCharacterInfo(charData.Evolution_Group_Index, Singleton<GameManager>.instance.NetdataManager.GetCharacter(charData.Evolution_Group_Index));
		
		int previewGrade = gradeCharData.grade;
		int nextGrade = gradeCharData.grade + 1;
		int maxSoulStone = 0;
		// Grade 0 shows the group's start grade with the soul stones needed to obtain it.
		// Otherwise the cost is the evolve cost of the next grade, so grade 3 reads the
		// EvolSoulStone of grade 4.
		if (previewGrade == 0)
		{
			previewGrade = TableManager.GetChar_ListByCharGroupIndex(gradeCharData.charGrp).Start_Grade;
			nextGrade = previewGrade;
			maxSoulStone = TableManager.GetEvolution_GradeByGrade(nextGrade).GetSoulStone;
		}
		else
		{
			maxSoulStone = TableManager.GetEvolution_GradeByGrade(nextGrade).EvolSoulStone;
		}
		
		grade.SetGrade(previewGrade);
		
		soulStoneProgressBar.value = (float)gradeCharData.soulStone / maxSoulStone;
		// At the group's maximum grade, the needed amount is replaced by a UI text.
		if (previewGrade == TableManager.GetCharMaxGrade(charData.Evolution_Group_Index))
		{
			soulStoneValue.text = gradeCharData.soulStone.ToString() + " / " + TableManager.ParseUICode("Hero_UI_82");
		}
		else
		{
			// The custom format " / 0" puts " / " before the number, so 12 held and 30 needed
			// gives "12 / 30".
			soulStoneValue.text = gradeCharData.soulStone + maxSoulStone.ToString(" / 0");
		}
	
		// event
		UIEventListener.Get(closeButton).onClick = delegate (GameObject go) 
		{
			CloseClick();
		};
		
		UIEventListener.Get(outlineButton).onClick = delegate (GameObject go) 
		{
			CloseClick();
		};
	}
	
	public override void OnEscape()
	{
		CloseClick();
	}
}
