/*
 * Fills one skill row of a collection view, for either an active skill or an aura, with icon,
 * name, type badge and the grade at which the character gets the skill. Both setters store the
 * character and the skill object so EventListner can open the skill info panel with them. The
 * grade text comes from the Char_Skill row found by character group, skill ID and a type number.
 */
using UnityEngine;

public class CollectionSkillItem : MonoBehaviour 
{
	public UILabel SkillNameLabel;
	public UILabel SkillGetGradeLabel;

	public UISprite SkillIcon;

	public UISprite ActiveSkillSprite;
	public UISprite PassiveSkillSprite;
	public UISprite SpecialSkillSprite;

	private object skillData;
	private WELVAVEX.Character charactreInfo;

	/// <summary>
	/// Active skills look up their row with skill type 1; a property Type of 4 also shows the
	/// special badge.
	/// </summary>
	public void SetActiveSkillIconAndInfo(WELVAVEX.Character charInfo, LDSkillProperty property)
	{
		charactreInfo = charInfo;
		skillData = property;

		SpecialSkillSprite.gameObject.SetActive(false);

		ActiveSkillSprite.gameObject.SetActive(true);
		PassiveSkillSprite.gameObject.SetActive(false);

		Singleton<GameManager>.instance.UIManager.SetIcon(SkillIcon, property.Icon);
		
		SkillNameLabel.text = property.Name;

	RowDataContainer.Char_Skill.DataSegment activeSkillRow = GetCharSkillData(charInfo.charGrp, property.ID, 1 );
	// No row leaves the grade empty, grade 1 uses a fixed UI text, and any higher grade fills the
	// Collection_UI_15 pattern with that grade's advance string.
	if(activeSkillRow == null)
	    SkillGetGradeLabel.text = string.Empty;
	else if(activeSkillRow.Grade == 1)
	    SkillGetGradeLabel.text = TableManager.ParseUICode("Collection_UI_10");
        else
		SkillGetGradeLabel.text =
			   TextInterpretor.LDStringParser.Format
			  (
                               	     TableManager.ParseUICode("Collection_UI_15", true),
				
					     Util.GetItemAdvanceFullString(GetCharSkillData(charInfo.charGrp, property.ID, 1).Grade)
			  );
			
		if (property.Type == 4 )
		{
			SpecialSkillSprite.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Auras show the passive badge and look up their row with skill type 2.
	/// </summary>
	public void SetAuraSkillIconAndInfo(WELVAVEX.Character charInfo, LDAuraSkillProperty property)
	{
		charactreInfo = charInfo;
		skillData = property;

		SpecialSkillSprite.gameObject.SetActive(false);

		ActiveSkillSprite.gameObject.SetActive(false);

		PassiveSkillSprite.gameObject.SetActive(true);

		Singleton<GameManager>.instance.UIManager.SetIcon(SkillIcon, property.Icon);

		SkillNameLabel.text = property.Name;

	        RowDataContainer.Char_Skill.DataSegment auraSkillRow = GetCharSkillData(charInfo.charGrp, property.ID, 2 );
	        if(auraSkillRow == null)
		   SkillGetGradeLabel.text = string.Empty;
	        else if(auraSkillRow.Grade == 1)
		   SkillGetGradeLabel.text = TableManager.ParseUICode("Collection_UI_10");
		else
		   SkillGetGradeLabel.text =  
					    TextInterpretor.LDStringParser.Format
					   (
						TableManager.ParseUICode("Collection_UI_15", true),
						
						Util.GetItemAdvanceFullString(GetCharSkillData(charInfo.charGrp, property.ID, 2).Grade)
					    );
	}

	/// <summary>
	/// May return null when no row exists; the callers check for it before reading Grade.
	/// </summary>
	RowDataContainer.Char_Skill.DataSegment GetCharSkillData(int CharGrp,long SkillIndex, int SkillType)
	{
		RowDataContainer.Char_Skill.DataSegment rowData = TableManager.GetCharSkillByGroupID_SkillID(CharGrp, SkillIndex, SkillType);
		
		if(rowData == null)
			return null;

		return rowData;
	}


	/// <summary>
	/// Opens the skill info panel with the character and skill stored by the last setter call.
	/// </summary>
	public void EventListner( GameObject go)
	{

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKILL_INFO_PANEL, new BaseUIRelayData(UI_PANEL.SKILL_INFO_PANEL, charactreInfo, skillData));

	}

}
