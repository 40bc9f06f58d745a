/*
 * Fills a skill tooltip for one character's skill from relay data and closes on a background click
 * or escape. Init expects relayValue to be an object array whose first element is the character
 * and whose second is either an active skill (LDSkillProperty) or an aura skill
 * (LDAuraSkillProperty); any other second element leaves the labels untouched. Both branches
 * rebuild the character's stats and add passive bonuses, so that the detail description is worked
 * out from this character's own numbers.
 */
using System.Text;
using UnityEngine;
using WELVAVEX;
using TextInterpretor;

public class SkillInfoPanel : BasePanel
{
	public UILabel TitleLabel;
	public UILabel LevelLabel;
	public UILabel TypeLabel;
	public UILabel UseLabel;
	public UILabel DescLabel;
	public UILabel DetailDescLabel;
	public GameObject BackGround;
    public GameObject BackPanel;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		UIEventListener.Get(BackGround).onClick = BackColliderClick;
        // With no relay data there is nothing to show, so the panel closes at once.
        if( data.relayValue == null )
        {
            CloseClick();
            return;
        }
        object [] relayValues = data.relayValue as object [];
        Character charInfo = relayValues[0] as Character;
		if( relayValues[1] is LDSkillProperty)
		{
			LDSkillProperty skill = relayValues[1] as LDSkillProperty;
			
			TitleLabel.text = skill.Name;
			LevelLabel.text = "Lv." + skill.Level.ToString();
			// Types 3 and 4 each get their own type text; every other active skill type shares the
			// third one.
			if(skill.Type == 3)
			{
				TypeLabel.text = TableManager.ParseUICode("N_D_UI_45");
			}
            else if (skill.Type == 4)
            {
                TypeLabel.text = TableManager.ParseUICode("N_D_UI_46");
            }
			else
			{
				TypeLabel.text = TableManager.ParseUICode("N_D_UI_22");
			}
			DescLabel.text = skill.ActionDescription;

            // Stats are rebuilt from the character's group, grade and costume, passive effects are
            // added, and the result is handed to the description parser so that values in the text
            // match this character.
            LDCharacterProperty characterInfo = new LDCharacterProperty(charInfo.charGrp, charInfo.grade, charInfo.costume.id);
            LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(characterInfo, charInfo, 0);
            Util.AddStatInfoByPassive(statInfo, charInfo.passive, characterInfo.Evolution_Group_Index, charInfo.itemAdvance, charInfo.level);
            DetailDescLabel.text = LDStringWrapper.ParseSkillSimpleDescription(null,skill, statInfo, (int)STRING_WRAPPER.SKILL_DESC);

			// The text uses NGUI markup, where [RRGGBB] starts a color and [-] ends it, giving a
			// colored caption followed by the cooldown and its time unit.
			StringBuilder useBuilder = new StringBuilder();
			useBuilder.Append("[AA6EE6]");
			useBuilder.Append(TableManager.ParseUICode("Skill_Description_Added_02"));
			useBuilder.Append(":[-] [BEBEBE]");
			useBuilder.Append(skill.Cooltime);
			useBuilder.Append(TableManager.ParseUICode("Time_UI_01")); 
			useBuilder.Append("[-]");
            // A second line appears only when Cooltime exceeds PreCooltime; for example, 12 and 10
            // append 2 followed by the time unit.
            float addCool = skill.Cooltime - skill.PreCooltime;
            if (addCool > 0)
            {
                useBuilder.Append("\n[AA6EE6]");
                useBuilder.Append(TableManager.ParseUICode("Skill_Description_Added_10"));
                useBuilder.Append(":[-] [BEBEBE]");
                useBuilder.Append(skill.Cooltime - skill.PreCooltime);
                useBuilder.Append(TableManager.ParseUICode("Time_UI_01"));
                useBuilder.Append("[-]");
            }
			
			// Heights are compared in lines, as printed height divided by font size; with UseLabel
			// at 60/20 = 3 lines and DetailDescLabel at 40/20 = 2, the background's bottom anchor
			// follows UseLabel.
			Vector2 vSize = UseLabel.printedSize;
			if(vSize.y / UseLabel.fontSize >= DetailDescLabel.printedSize.y / DetailDescLabel.fontSize)
				BackPanel.GetComponent<UISprite>().bottomAnchor.target = UseLabel.transform;
			// Only these two skill types get a cost line. Its caption depends on the sign of
			// Cost_Value, and the value is shown without sign: count costs are floored first (-2.7
			// gives -3, shown as 3), and damage costs are shown as a percent (-0.15 shows 15). Any
			// other Cost_Type2 value leaves only the caption.
			if(skill.Type == (int)SKILL_TYPE.UNDERLING || skill.Type == (int)SKILL_TYPE.AGGRESSIVE_CHARGING)
			{
				useBuilder.Append("\n[6EAFE6]");
                if(skill.Cost_Value >= 0)
                {
                    useBuilder.Append(TableManager.ParseUICode("Skill_Description_Added_03"));
                }
                else
                {
                    useBuilder.Append(TableManager.ParseUICode("Skill_Description_Added_11"));
                }
				useBuilder.Append(":[-] [BEBEBE]");
				switch(skill.Cost_Type2)
				{
				case (int)SKILL_COST_TYPE.COST_COUNT:
					useBuilder.Append(Mathf.Abs(Mathf.FloorToInt(skill.Cost_Value)));
					break;
				case (int)SKILL_COST_TYPE.COST_DAMAGE:
					useBuilder.Append(Mathf.Abs(skill.Cost_Value*100));
					break;
				}
			}
			UseLabel.text = useBuilder.ToString();
		}
		else if(relayValues[1] is LDAuraSkillProperty)
		{
			LDAuraSkillProperty skill = relayValues[1] as LDAuraSkillProperty;
			
			TitleLabel.text = skill.Name;
			LevelLabel.text = "Lv." + skill.Level.ToString();
			// Aura skills always use this one type text, and their use label is emptied below.
			TypeLabel.text = TableManager.ParseUICode("N_D_UI_23");
			DescLabel.text = skill.ActionDescription;
            LDCharacterProperty characterInfo = new LDCharacterProperty(charInfo.charGrp, charInfo.grade, charInfo.costume.id);
            LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(characterInfo, charInfo, 0);
            
            Util.AddStatInfoByPassive(statInfo, charInfo.passive, characterInfo.Evolution_Group_Index, charInfo.itemAdvance, charInfo.level);
            DetailDescLabel.text = LDStringWrapper.ParseAuraSimpleDescription(null,skill,skill.Level, statInfo, null,null);
			// A parsed description of "0" hides the detail label instead of showing the zero.
			if(DetailDescLabel.text == "0")
			{
				DetailDescLabel.gameObject.SetActive(false);
			}
			UseLabel.text = string.Empty;
		}
	}

	void BackColliderClick(GameObject go)
	{
		CloseClick();
	}

    public override void OnEscape()
    {
        base.OnEscape();

        CloseClick();
    }
}
