/*
 * Drives one skill row in a character's skill list, filled from either a regular skill property or
 * an aura skill property. Both Set overloads record the character group, skill type, skill index
 * and base level, then hand off to SetSkillUpgradeInfo, which renders everything that depends on
 * the level. That renderer adds the pending upgrade count (iAddSkillCount) to the base level, so
 * AddSkillCount and ResetSkillCount only change that count and redraw. Clicking the row opens the
 * skill info panel, and the plus button runs the buy check before the select callback.
 */
using System;
using WELVAVEX;
using TextInterpretor;
using UnityEngine;

public class CharacterInfoSkillListItem : BaseUIObject
{
    public UILabel skillNameLabel;
    public UISprite SkillIcon;
    public UILabel skillPointLabel;
    public UISprite priceIcon;
    public UILabel priceLabel;
    public GameObject LevelGroup;
    public UILabel LevelLabel;
    public GameObject UseGroup;
    public UILabel DescLabel;
    public GameObject PlusButton;
    public UISprite UpgradeSparkSprite;
    public UISprite SpecialSkillIcon;

    /// <summary>
    /// Copied from the character in Set; used for the skill table lookup and to fetch the live
    /// owned character on every redraw.
    /// </summary>
    private int CharGrp;
    /// <summary>
    /// Set to 1 by the skill overload and 2 by the aura overload; passed to the skill table lookup
    /// and compared with SKILL_TYPE to choose which max-level table applies.
    /// </summary>
    public int SkillType;
    public long SkillIdx;
    public int SkillLevel;

    /// <summary>
    /// Typed as object so both property kinds can be kept here and passed to the skill info panel;
    /// SetSkillUpgradeInfo declares a local of the same name that hides this field.
    /// </summary>
    private object skillData;
    private WELVAVEX.Character characterInfo;

    public Action<CharacterInfoSkillListItem> OnPlusClick;
    public _OnBuyCheck OnBuyCheck;
    /// <summary>
    /// Upgrades queued in the UI but not yet applied; every level check and the level label use
    /// SkillLevel plus this value, and both Set overloads reset it to 0.
    /// </summary>
    public int iAddSkillCount = 0;

    /// <summary>
    /// Returning false cancels the plus-button click before OnPlusClick runs.
    /// </summary>
    public delegate bool _OnBuyCheck(CharacterInfoSkillListItem SelectedItem);

    /// <summary>
    /// A level of 0 or below is shown as 1, so a level-0 skill displays "1" and is priced for level
    /// 2.
    /// </summary>
    public void Set(WELVAVEX.Character _characterInfo, LDSkillProperty property, Action<CharacterInfoSkillListItem> OnSelect, _OnBuyCheck BuyCheck)
    {
        iAddSkillCount = 0;
        skillData = property;
        characterInfo = _characterInfo;
        OnPlusClick = OnSelect;
        OnBuyCheck = BuyCheck;

        skillNameLabel.text = property.Name;
        Singleton<GameManager>.instance.UIManager.SetIcon(SkillIcon, property.Icon);
        SkillLevel = property.Level <= 0 ? 1 : property.Level;
        CharGrp = characterInfo.charGrp;
        // Awake hides this marker, and only this branch turns it on.
        if (property.Type == (int)SKILL_TYPE.INSIGHT)
        {
            SpecialSkillIcon.gameObject.SetActive(true);
        }
        SkillType = 1;
        SkillIdx = property.ID;

        // Must run last because it reads CharGrp, SkillIdx, SkillType and SkillLevel, which are
        // assigned above.
        SetSkillUpgradeInfo();
    }

    /// <summary>
    /// Same flow as the skill overload, but with type 2 and no insight marker; the level label is
    /// written again by SetSkillUpgradeInfo.
    /// </summary>
    public void Set(WELVAVEX.Character _characterInfo, LDAuraSkillProperty property, Action<CharacterInfoSkillListItem> OnSelect, _OnBuyCheck BuyCheck)
    {
        iAddSkillCount = 0;
        skillData = property;
        characterInfo = _characterInfo;
        OnPlusClick = OnSelect;
        OnBuyCheck = BuyCheck;
        skillNameLabel.text = property.Name;
        Singleton<GameManager>.instance.UIManager.SetIcon(SkillIcon, property.Icon);
        SkillLevel = property.Level <= 0 ? 1 : property.Level;
        CharGrp = characterInfo.charGrp;
        SkillType = 2;
        SkillIdx = property.ID;
        LevelLabel.text = SkillLevel.ToString();
        SetSkillUpgradeInfo();
    }

    void Awake()
    {
        SpecialSkillIcon.gameObject.SetActive(false);
        // Clicks anywhere on the row go to SelectSkill, separately from the plus button.
        UIEventListener.Get(gameObject).onClick = SelectSkill;
    }

    public void SelectSkill(GameObject go)
    {
        // 클릭시 스킬 설명창 팝업
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKILL_INFO_PANEL, new BaseUIRelayData(UI_PANEL.SKILL_INFO_PANEL, characterInfo, skillData));
    }

    public void SelectPlusButton()
    {
        // OnBuyCheck is called without a null check, while OnPlusClick below is checked.
        if (OnBuyCheck(this) == false)
        {
            return;
        }

        if (OnPlusClick != null)
            OnPlusClick(this);
    }

    /// <summary>
    /// With effective level e = SkillLevel + iAddSkillCount, the cost row is fetched for e + 1; for
    /// example, base level 3 with two queued adds shows "5" and prices level 6.
    /// </summary>
    private void SetSkillUpgradeInfo()
    {
        RowDataContainer.Skills_Upgrade.DataSegment upgradeData = TableManager.GetSkillsUpgradeBySkillsLevel(SkillLevel + iAddSkillCount + 1);
        RowDataContainer.Char_Skill.DataSegment skillData = TableManager.GetCharSkillByGroupID_SkillID(CharGrp, SkillIdx, SkillType);

        LevelLabel.text = (SkillLevel + iAddSkillCount).ToString();

        bool useable = true;
        // The upgrade is blocked if the character is not owned, its itemAdvance is below the
        // skill's Grade, its level is not above e (level 10 with e = 10 blocks), or e has reached
        // the max level for the skill's type.
        if (Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharGrp) == null ||
            Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharGrp).itemAdvance < skillData.Grade ||
            Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharGrp).level <= SkillLevel + iAddSkillCount ||
            ((SkillType == (int)SKILL_TYPE.NORMAL && TableManager.GetSkillMaxLevel(SkillIdx) <= SkillLevel + iAddSkillCount) ||
            (SkillType == (int)SKILL_TYPE.REACTION && TableManager.GetAuraMaxLevel(SkillIdx) <= SkillLevel + iAddSkillCount)))
        {
            PlusButton.SetActive(false);
            UseGroup.SetActive(false);
            DescLabel.text = string.Empty;
            // Messages are picked in this order: not owned, grade too low, max level, character
            // level; only the first two clear useable and hide the level group.
            if (Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharGrp) == null)
            {
                useable = false;
                LevelGroup.SetActive(false);
                DescLabel.text = TableManager.ParseUICode("Hero_UI_90");
            }
            else if (Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharGrp).itemAdvance < skillData.Grade)
            {
                useable = false;
                LevelGroup.SetActive(false);
                DescLabel.text = LDStringParser.Format(TableManager.ParseUICode("Hero_UI_89"), Util.GetItemAdvanceFullString(skillData.Grade));
            }
            else if ((SkillType == (int)SKILL_TYPE.NORMAL && TableManager.GetSkillMaxLevel(SkillIdx) <= SkillLevel + iAddSkillCount) ||
                    (SkillType == (int)SKILL_TYPE.REACTION && TableManager.GetAuraMaxLevel(SkillIdx) <= SkillLevel + iAddSkillCount))
            {
                DescLabel.text = TableManager.ParseUICode("Hero_UI_87");
            }
            else if (Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharGrp).level <= SkillLevel + iAddSkillCount)
            {
                DescLabel.text = TableManager.ParseUICode("Hero_UI_88");
            }
        }
        else
        {
            LevelGroup.SetActive(true);
            PlusButton.SetActive(true);
            UseGroup.SetActive(true);
            // The "###,###" format groups thousands (12500 becomes "12,500"), and a value of 0
            // formats as an empty string.
            skillPointLabel.text = upgradeData.Upgrade_SkillPoint.ToString("###,###");
            priceLabel.text = upgradeData.Upgrade_Point.ToString("###,###");
            DescLabel.text = string.Empty;
        }
        // The row is grayed out only when useable is false, that is, in the not-owned and
        // grade-too-low cases.
        Singleton<GameManager>.instance.UIManager.SetGrayScale(transform, !useable);
    }

    public void AddSkillCount()
    {
        // There is no cap here; once the next redraw reaches a limit, the plus button is hidden,
        // which stops further clicks.
        iAddSkillCount++;

        SetSkillUpgradeInfo();
    }

    public void ResetSkillCount()
    {
        // Drops every queued upgrade, so the label and the price go back to the base level.
        iAddSkillCount = 0;
        SetSkillUpgradeInfo();
    }
}
