/*
 * Fills a skill tooltip with a skill or aura's icon, name, and descriptions at level 1 and at its
 * maximum level. SetData expects Params[0] to be the skill or aura property, Params[1] the
 * character property, and an optional Params[2] int for the character level. For skills,
 * GetSkillDescription builds a character record with equipment at the given level so the
 * description reflects computed stats; auras use stats from a character without equipment at
 * charLevel.
 */
using UnityEngine;



public class SkillTooltipPanel : LDBaseTooltip
{
	public GameObject skillRoot;
	public GameObject skillPref;

	public UILabel	skillNameLabel;
	
	public UILabel	minLevelLabel;
	public UILabel	minLevelDescLabel;

	public UILabel	maxLevelLabel;
	public UILabel	maxLevelDescLabel;

	/// <summary>
	/// Keeps its last value when SetData gets fewer than three parameters.
	/// </summary>
	private int charLevel = 1;

    public override void SetData(object[] Params)
    {
        base.SetData(Params);

            if (Params.Length >= 3)
            {
               charLevel = (int)Params[2];
            }

            // Only an exact LDSkillProperty type takes this branch; anything else is cast to
            // LDAuraSkillProperty.
            if (Params[0].GetType() == typeof( LDSkillProperty ))
            {
               LDSkillProperty skillData = (LDSkillProperty)Params[0];

               LDSkillProperty minLvSkillData = PropertyGenerator.GenerateSkillProperty( skillData.ID, 1); 
               LDSkillProperty maxLvSkillData = PropertyGenerator.GenerateSkillProperty( skillData.ID, TableManager.GetSkillMaxLevel(skillData.ID));

               LDCharacterProperty charData = (LDCharacterProperty)Params[1];

               // The level 1 text uses a level 1 character and the max level text uses charLevel,
               // so both stats and skill level differ between the two.
               minLevelDescLabel.text = GetSkillDescription( minLvSkillData, charData, 1 );
               maxLevelDescLabel.text = GetSkillDescription( maxLvSkillData, charData, charLevel );

               // A new skill icon is added under skillRoot at 1.3 scale.
               GameObject skillGO = NGUITools.AddChild(skillRoot, skillPref);
               Common_SkillUI skillUI = skillGO.GetComponent<Common_SkillUI>();
               skillUI.transform.localScale = Vector3.one * 1.3f;
               skillUI.SetSkill(skillData, 0);

               skillNameLabel.text = skillData.Name;

               minLevelLabel.text = "1" + TableManager.ParseUICode("Info_UI_7", true );
               // The max level text is the skill's max level, the level suffix, a space and a
               // second UI text.
               maxLevelLabel.text = TableManager.GetSkillMaxLevel(skillData.ID).ToString() + TableManager.ParseUICode("Info_UI_7", true ) +" " + TableManager.ParseUICode("Info_UI_4", true ) ;
            }
            else
            {
               LDAuraSkillProperty auraData = (LDAuraSkillProperty)Params[0];
               LDAuraSkillProperty minLvAuraData = new LDAuraSkillProperty(auraData.ID, 1);
               LDAuraSkillProperty maxLvAuraData = new LDAuraSkillProperty(auraData.ID, TableManager.GetAuraMaxLevel(auraData.ID));

               LDCharacterProperty charData = (LDCharacterProperty)Params[1];

               // Both aura descriptions share one stat set from this character at charLevel with
               // no equipment; only the aura level differs.
               WELVAVEX.Character characterDataForEval = new WELVAVEX.Character();
               characterDataForEval.charGrp = charData.Evolution_Group_Index;
               characterDataForEval.grade   = charData.Evolution_Grade;
               characterDataForEval.level   = charLevel;
               characterDataForEval.itemAdvance = 1;

               LDPawnStatInfo pawnStatInfo = CharacterGenerator.GenerateStatInfo(charData, characterDataForEval, 0 );

               minLevelDescLabel.text = LDStringWrapper.ParseAuraSimpleDescription( null, minLvAuraData, minLvAuraData.Level, pawnStatInfo, null, null );
               maxLevelDescLabel.text = LDStringWrapper.ParseAuraSimpleDescription( null, maxLvAuraData, maxLvAuraData.Level, pawnStatInfo, null, null );

               GameObject auraGO = NGUITools.AddChild(skillRoot, skillPref);
               Common_SkillUI auraUI = auraGO.GetComponent<Common_SkillUI>();
               auraUI.transform.localScale = Vector3.one * 1.3f;
               auraUI.SetAura(auraData, 0);
		
		skillNameLabel.text = auraData.Name;
		
		minLevelLabel.text = "1" + TableManager.ParseUICode("Info_UI_7", true );
		maxLevelLabel.text = TableManager.GetAuraMaxLevel(auraData.ID).ToString() + TableManager.ParseUICode("Info_UI_7", true ) +" " + TableManager.ParseUICode("Info_UI_4", true ) ;

            }
    }


    private string GetSkillDescription( LDSkillProperty skill, LDCharacterProperty charData, int _charLevel )
    {
        WELVAVEX.Character characterDataForEval = new WELVAVEX.Character();
        characterDataForEval.charGrp = charData.Evolution_Group_Index;
        characterDataForEval.grade   = charData.Evolution_Grade;
        characterDataForEval.level   = _charLevel;
        characterDataForEval.itemAdvance = 1;
        // Six slots keyed "1" to "6": at character level 1 each is grade 1, otherwise each takes
        // the length of the equipment grade array, and every slot's level equals the character
        // level.
        for( int i=1; i<=6; i++ )
        {
           WELVAVEX.Character.Equip equipment = new WELVAVEX.Character.Equip();
           equipment.grade = (_charLevel != 1) ? TableManager.GetEquipmentGradeArray().Length : 1;
           equipment.level = _charLevel;
           characterDataForEval.items.Add( i.ToString(), equipment );
        }

        // Stats come from the character and its equipment, passive bonuses are added, and the
        // description is formatted from the result.
        LDPawnStatInfo pawnStatInfo = CharacterGenerator.GenerateStatInfo(charData, characterDataForEval, 0 );
        Util.AddStatInfoByPassive(pawnStatInfo, characterDataForEval.passive, charData.Evolution_Group_Index, characterDataForEval.itemAdvance, _charLevel);

        return LDStringWrapper.ParseSkillSimpleDescription(null, skill, pawnStatInfo, 0);
    }
}
