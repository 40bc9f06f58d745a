/*
 * Shows a character's stats at its current item advance beside the stats it would have one advance
 * higher, plus the skill that the next advance unlocks. Awake builds the two character icons and
 * the skill icon under their root objects, so SetData must run after Awake. SetData fills every
 * label and stores in CharacterSkillData the object that the skill icon's click handler,
 * SelectSkillInfo, later passes to the skill info panel together with the character.
 */
using System;
using UnityEngine;

public class CharacterAdvenceInfoScript : MonoBehaviour
{
    public GameObject curCharIconRoot = null;
    public GameObject nextCharIconRoot = null;
    public UILabel atkNowLabel = null;
    public UILabel atkNextLabel = null;
    public UILabel defNowLabel = null;
    public UILabel defNextLabel = null;
    public UILabel hpNowLabel = null;
    public UILabel hpNextLabel = null;
    public UILabel mpNowLabel = null;
    public UILabel mpNextLabel = null;
    public UILabel hitNowLabel = null;
    public UILabel hitNextLabel = null;
    public UILabel advNowLabel = null;
    public UILabel advNextLabel = null;
    public GameObject nextSkillIconRoot = null;
    public UILabel nextSkillNameLabel = null;
    public UILabel nextSkillTypeLabel = null;
    public GameObject skillGroup;
    public GameObject skillEmptyGroup;

    public GameObject commmonIconPrefab = null;
    public GameObject commmonSkillPrefab = null;

    /// <summary>
    /// Icons created in Awake from commmonIconPrefab; the first shows the character as it is, the
    /// second after itemAdvance is raised by one.
    /// </summary>
    private Common_IconSimple curCharIcon = null;
    private Common_IconSimple nextCharIcon = null;

    private Common_SkillUI nextSkillIcon = null;

    /// <summary>
    /// The caller's character, kept so that the skill-level lookup and the skill info panel use the
    /// same object.
    /// </summary>
    private WELVAVEX.Character characterInfoData = null;

    /// <summary>
    /// Relayed to the skill info panel; it holds the property passed to SetData until a skill of
    /// type 1 or 2 replaces it.
    /// </summary>
    private object CharacterSkillData;

    public void Awake()
    {
        curCharIcon = NGUITools.AddChild(curCharIconRoot, commmonIconPrefab).GetComponent<Common_IconSimple>();
        nextCharIcon = NGUITools.AddChild(nextCharIconRoot, commmonIconPrefab).GetComponent<Common_IconSimple>();
        nextSkillIcon = NGUITools.AddChild(nextSkillIconRoot, commmonSkillPrefab).GetComponent<Common_SkillUI>();
        // Clicking the skill icon opens the skill info panel for the stored character and skill
        // data.
        UIEventListener.Get(nextSkillIcon.gameObject).onClick = SelectSkillInfo;
    }

    public void SetData(LDCharacterProperty charProperty, WELVAVEX.Character charInfo)
    {
        characterInfoData = charInfo;
        CharacterSkillData = charProperty;

        // oriItemAdvance holds itemAdvance. It is raised temporarily to compute next
        // stats and restored afterwards, because charInfo is the caller's object.
        int oriItemAdvance = charInfo.itemAdvance;
        LDCharacterProperty oriCharProperty = new LDCharacterProperty(charInfo.charGrp, charInfo.grade, charInfo.costume.id);
        LDPawnStatInfo oriStat = CharacterGenerator.GenerateStatInfo(oriCharProperty, charInfo, 0);

        curCharIcon.Set(charInfo);
        // Current-stat labels carry a localized stat name prefix, for example "ATK : 120"; each
        // stat is cast to int, so any fraction is dropped.
        atkNowLabel.text = Util.GetStatValueString("ATK") + " : " + ((int)oriStat.GetBasicAttackDamage()).ToString();
        defNowLabel.text = Util.GetStatValueString("DEF") + " : " + ((int)oriStat.GetBasicDefence()).ToString();
        hpNowLabel.text = Util.GetStatValueString("HP") + " : " + ((int)oriStat.GetBasicMaxHP()).ToString();
        mpNowLabel.text = Util.GetStatValueString("MP") + " : " + ((int)oriStat.GetBasicMaxMP()).ToString();
        hitNowLabel.text = Util.GetStatValueString("HIT_VALUE") + " : " + ((int)oriStat.HitValue).ToString();
        advNowLabel.text = Util.GetStatValueString("AVOID_VALUE") + " : " + ((int)oriStat.DodgeValue).ToString();
    

        charInfo.itemAdvance++;
        LDCharacterProperty nextCharProperty = new LDCharacterProperty(charInfo.charGrp, charInfo.grade, charInfo.costume.id);
        LDPawnStatInfo nextStat = CharacterGenerator.GenerateStatInfo(nextCharProperty, charInfo, 0);


        nextCharIcon.Set(charInfo);
        // Next-stat labels show only the number, computed while itemAdvance is one higher.
        atkNextLabel.text = ((int)nextStat.GetBasicAttackDamage()).ToString();
        defNextLabel.text = ((int)nextStat.GetBasicDefence()).ToString();
        hpNextLabel.text = ((int)nextStat.GetBasicMaxHP()).ToString();
        mpNextLabel.text = ((int)nextStat.GetBasicMaxMP()).ToString();
        hitNextLabel.text = ((int)nextStat.HitValue).ToString();
        advNextLabel.text = ((int)nextStat.DodgeValue).ToString();
        charInfo.itemAdvance = oriItemAdvance;

        // itemAdvance has been restored at this point, so itemAdvance + 1 asks for skills tied to
        // the next advance; at advance 3 the lookup is for advance 4. Only the first row returned
        // is shown.
        RowDataContainer.Char_Skill.DataSegment[] skills = TableManager.GetCharSkills(charInfo.charGrp, charInfo.itemAdvance + 1);
        int skillLevel = 1;

        if (skills.Length > 0)
        {
            skillGroup.SetActive(true);
            skillEmptyGroup.SetActive(false);

            // SkillType 1 is looked up in the skill table and 2 in the aura table; any other type,
            // like an empty result, shows the empty group instead.
            if (skills[0].SkillType == 1)
            {
                RowDataContainer.Skills.DataSegment SkillBase = TableManager.GetSkillBySkillID(skills[0].skill_index);
                // The level comes from the character group's table entry for that advance; the
                // default of 1 stays only if neither branch runs.
                skillLevel = TableManager.GetCharStart_LevlBySkill_Index(characterInfoData.charGrp, charInfo.itemAdvance + 1);
                LDSkillProperty LDSkill = PropertyGenerator.GenerateSkillProperty(SkillBase.ID, skillLevel);
                nextSkillIcon.SetSkill(LDSkill, 0);
                nextSkillNameLabel.text = SkillBase.Name;
                nextSkillTypeLabel.text = Util.GetSkillTypeString(skills[0].SkillType, LDSkill.Type);

                CharacterSkillData = LDSkill;
            }
            else if (skills[0].SkillType == 2)
            {
                RowDataContainer.Skills_Aura.DataSegment SkillBase = TableManager.GetSkillAuraByAuraIndex(skills[0].skill_index);
                skillLevel = TableManager.GetCharStart_LevlBySkill_Index(characterInfoData.charGrp, charInfo.itemAdvance + 1);
                nextSkillIcon.SetSkill(new LDAuraSkillProperty(SkillBase.ID, skillLevel), 0);
                nextSkillNameLabel.text = SkillBase.Name;
                nextSkillTypeLabel.text = Util.GetSkillTypeString(skills[0].SkillType, 0);

                // A second aura property is built for the relay, separate from the one handed to
                // the icon.
                CharacterSkillData = new LDAuraSkillProperty(SkillBase.ID, skillLevel);
            }
            else
            {
                skillGroup.SetActive(false);
                skillEmptyGroup.SetActive(true);
            }
        }
        else
        {
            skillGroup.SetActive(false);
            skillEmptyGroup.SetActive(true);
        }
    }

    public void SelectSkillInfo(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKILL_INFO_PANEL, new BaseUIRelayData(UI_PANEL.SKILL_INFO_PANEL, new object[] { characterInfoData, CharacterSkillData }));
    }
}
