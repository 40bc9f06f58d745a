/*
 * Fills one scrollable help popup with a title and description for whichever feature the caller
 * picks by calling a Set method after Init. Most setters look up UI code keys in TableManager and
 * either join several lines with newlines or pass one template through LDStringParser.Format. Each
 * setter finishes with SetDescLabel, which writes the text and scrolls back to the top. A few take
 * their text from passed data, or from static strings that the static setters must store
 * beforehand. The team-setting image group is hidden on Init and shown only by the team help.
 */
using UnityEngine;

#region UIHelpPopupPanel
public class UIHelpPopupPanel : BasePanel
{
    #region Public Variable
    public UILabel titleLabel;

    public UIScrollView descScrollView;
    public float scrollHeigh = 0f;
    public UILabel descLabel;

    public UISprite TitleIcon;
    public GameObject ImgTeamSetGroup;
    
    /// <summary>
    /// Static, so the text is shared by every instance and outlives the popup. SetStoryLabel must
    /// run before SetStageStoryPanel, or the panel shows whatever was stored last.
    /// </summary>
    [HideInInspector]
    public static string SoulStonStageStoryLabel;
    /// <summary>
    /// Filled by SetCollectionStoryLabel and SetCollectionFeatureLabel and read by the matching
    /// panel setters. An unset value is null and concatenates as empty text.
    /// </summary>
    [HideInInspector]
    public static string collectionStoryLabel;
    [HideInInspector]
    public static string collectionFeatureLabel;
    #endregion Public Variable

    #region Public Method

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // Hidden by default; only SetTeamSettingHelp turns it on.
        ImgTeamSetGroup.SetActive(false);
    }

    /// <summary>
    /// 训练所说明
    /// </summary>
    public void SetTrainingHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Training_Help_UI_1");

        // Four table lines are joined by single newlines, with no newline after the last.
        string help = string.Empty;

        help += TableManager.ParseUICode("Training_Help_UI_2");
        help += "\n";
        help += TableManager.ParseUICode("Training_Help_UI_3");
        help += "\n";
        help += TableManager.ParseUICode("Training_Help_UI_4");
        help += "\n";
        help += TableManager.ParseUICode("Training_Help_UI_5");

        SetDescLabel(help);
    }

    /// <summary>
    /// 小队说明
    /// </summary>
    public void SetTeamSettingHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Team_Help_UI_1");

        string help = string.Empty;

        help += TableManager.ParseUICode("Team_Help_UI_2");

        SetDescLabel(help);

        // Shown after the text is set, and it stays visible until the next Init.
        ImgTeamSetGroup.SetActive(true);
    }

    /// <summary>
    /// 金币幸运箱说明
    /// </summary>
    public void SetGoldLuckyBoxHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Lucky_Info_Gold_Title");

        // The table text goes through LDStringParser.Format with no extra arguments, unlike the
        // plain lookups above.
        string help = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Info_Gold_Desc", false));

        SetDescLabel(help);
    }

    /// <summary>
    /// 特别收集品幸运箱说明
    /// </summary>
    public void SetAttributeLuckyBoxHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Lucky_Info_Att_Title");

        string help = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Info_Att_Desc", false));

        SetDescLabel(help);
    }


    /// <summary>
    /// 钻石幸运箱说明
    /// </summary>
    public void SetDiaLuckyBoxHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Lucky_Info_Dia_Title");

        string help = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Lucky_Info_Dia_Desc", false));

        SetDescLabel(help);
    }

    /// <summary>
    /// 英雄进化说明
    /// </summary>
    public void SetCharacterEvolutionHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Evolution_Help_UI_1");

        string help = string.Empty;

        help += TableManager.ParseUICode("Evolution_Help_UI_2");
        help += "\n";
        help += TableManager.ParseUICode("Evolution_Help_UI_3");

        SetDescLabel(help);
    }

    /// <summary>
    /// 武器强化说明
    /// </summary>
    public void SetItemUpgradeHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Upgrade_Help_UI_1");

        string help = string.Empty;

        help += TableManager.ParseUICode("Upgrade_Help_UI_2");
        help += "\n";
        help += TableManager.ParseUICode("Upgrade_Help_UI_3");
        help += "\n";
        help += TableManager.ParseUICode("Upgrade_Help_UI_4");

        SetDescLabel(help);
    }

    /// <summary>
    /// 技能强化说明
    /// </summary>
    public void SetSkillUpgradeHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Skill_Upgrade_Help_UI_1");

        string help = string.Empty;

        help += TableManager.ParseUICode("Skill_Upgrade_Help_UI_2");
        help += "\n";
        help += TableManager.ParseUICode("Skill_Upgrade_Help_UI_3");

        SetDescLabel(help);
    }

    /// <summary>
    /// 武器制作说明
    /// </summary>
    public void SetItemProductionHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Production_Help_UI_1");

        string help = string.Empty;

        help += TableManager.ParseUICode("Production_Help_UI_2");
        help += "\n";
        help += TableManager.ParseUICode("Production_Help_UI_3");
        help += "\n";
        help += TableManager.ParseUICode("Production_Help_UI_4");

        SetDescLabel(help);
    }

    /// <summary>
    /// 灵魂武器强化 说明
    /// </summary>
    public void SetFailSpiritUpgradeHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Spirit_Help_UI_1");

        string help = string.Empty;

        help += TableManager.ParseUICode("Spirit_Help_UI_2");
        help += "\n";
        help += TableManager.ParseUICode("Spirit_Help_UI_3");

        SetDescLabel(help);
    }

    /// <summary>
    /// 灵魂武器觉醒 说明
    /// </summary>
    public void SetSpiritUpgradeHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Spirit_Help_01");

        string help = string.Empty;

        help += TableManager.ParseUICode("Spirit_Help_02");

        SetDescLabel(help);
    }

    /// <summary>
    /// 属性界面 说明
    /// </summary>
    public void SetStateInfoHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Stat_Help_UI_1");

        string help = string.Empty;
        help += TableManager.ParseUICode("Stat_Help_UI_2");

        SetDescLabel(help);
    }

    /// <summary>
    /// PVP界面 说明
    /// </summary>
    public void SetPVPHelp()
    {
        titleLabel.text = TableManager.ParseUICode("PVP_Help_UI_1");

        string help = string.Empty;
        // The template gets the time left until one day after the PvP end date, measured against
        // server time. Example: an end date at midnight and a server time of 22:30 that same day
        // give 1 hour 30 minutes, formatted by Util.ParseDateTimeHM.
        help += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("PVP_Help_UI_2", false),
                Util.ParseDateTimeHM(GameManager.instance.NetdataManager.GetPvP().endDate.AddDays(1) - GameManager.instance.NetdataManager.GetServerTime()));

        SetDescLabel(help);
    }

    /// <summary>
    /// MultiPVP界面 说明
    /// </summary>
    public void SetMultiPVPHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Hall_of_Victory_Help_Title");

        string help = string.Empty;
        // Uses the same PvP end-date countdown as SetPVPHelp, with the victory hall texts.
        help += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_Help_Desc", false),
                Util.ParseDateTimeHM(GameManager.instance.NetdataManager.GetPvP().endDate.AddDays(1) - GameManager.instance.NetdataManager.GetServerTime()));

        SetDescLabel(help);
    }

    /// <summary>
    /// 灵魂说明  说明
    /// </summary>
    public void SetSpiritHelp(RowDataContainer.Spirit.DataSegment spiritData)
    {
        // Title and text come straight from the spirit row, with no table lookup.
        titleLabel.text = spiritData.Name;

        string help = string.Empty;
        help += spiritData.Description;

        SetDescLabel(help);
    }


    /// <summary>
    /// 英雄信息界面 说明
    /// </summary>
    public void SetCharInfoHelp(LDCharacterProperty charData)
    {
        titleLabel.text = charData.ClassName;

        string help = string.Empty;
        help += charData.Type_Explain;
        // A blank line separates the type text from the story. The story is wrapped in NGUI color
        // tags, so it shows in red and the color is reset after it.
        help += "\n\n[FF0000]" + charData.Character_Story + "[-]";

        SetDescLabel(help);
    }

    /// <summary>
    /// 周常召唤界面 说明
    /// </summary>
    public void SetWeeklyGachaHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Weekly_Soulbox_UI_9");

        string help = string.Empty;
        // The countdown runs to one day after NetdataManager's reset date and is formatted by
        // Util.ParseDateTimeDH.
        help += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Weekly_Soulbox_UI_10", false), Util.ParseDateTimeDH(GameManager.instance.NetdataManager.GetResetDate().AddDays(1) - GameManager.instance.NetdataManager.GetServerTime()));

        SetDescLabel(help);
    }

    /// <summary>
    /// 每周地牢
    /// </summary>
    public void SetWeeklyDungeonHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Ancient_Dungeon_UI_5");

        string help = string.Empty;
        help += TableManager.ParseUICode("Ancient_Dungeon_UI_6");

        SetDescLabel(help);
    }

    /// <summary>
    /// 神器地牢 说明
    /// </summary>
    public void SetImmortalDungeonHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Immortal_Help_Title");

        string help = string.Empty;
        help += TableManager.ParseUICode("Immortal_Help_UI_01");

        SetDescLabel(help);
    }

    /// <summary>
    /// 挑战好友 说明
    /// </summary>
    public void SetFriendDungeonHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Friend_Help_Title");

        string help = string.Empty;
        help += TableManager.ParseUICode("Friend_Help_UI_01");

        SetDescLabel(help);
    }

    /// <summary>
    /// 公会 说明
    /// </summary>
    public void SetGuildHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Guild_Help_Title");

        string help = string.Empty;
        help += TableManager.ParseUICode("Guild_Help_Description");

        SetDescLabel(help);
    }

    /// <summary>
    /// 活动中 BINGO 说明
    /// </summary>
    public void SetBingoHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Bingo_Event_UI_13");

        string help = string.Empty;
        help += TableManager.ParseUICode("Bingo_Event_UI_14");

        SetDescLabel(help);
    }

    public void SetJewelHelp()
    {
        titleLabel.text = TableManager.ParseUICode("Jewel_Help_UI_01");

        string help = string.Empty;
        help += TableManager.ParseUICode("Jewel_Help_UI_02");

        SetDescLabel(help);
    }

    /// <summary>
    /// charGrp selects the character list row whose recommended jewel text is shown.
    /// </summary>
    public void SetJewelRecommendHelp(int charGrp)
    {
        titleLabel.text = TableManager.ParseUICode("Rcm_Jewel_Title_01");

        RowDataContainer.Char_List.DataSegment data = TableManager.GetChar_ListByCharGroupIndex(charGrp);
        string help = string.Empty;

        // With no row for the group, the description is set to empty text, which still clears any
        // earlier text.
        if (data != null)
            help += TextInterpretor.LDStringParser.Format(data.Rcm_Jewel_Text);

        SetDescLabel(help);
    }

    /// <summary>
    /// 영혼의 성소에서 사용
    /// </summary>
    public void SetSpiritSanctum()
    {
        titleLabel.text = TableManager.ParseUICode("Sanctum_Help_Title_01");

        string help = string.Empty;
        help += TableManager.ParseUICode("Sanctum_Help_Description_01");

        SetDescLabel(help);
    }

    // Soul Stone Suction Panel Guide Contents
    /// <summary>
    /// Sets the soul stone suction panel.
    /// </summary>
    public void SetSoulStoneSuctionPanel()
    {
        titleLabel.text = TableManager.ParseUICode("SoulStone_Absorb_07");

        string help = string.Empty;
        help += TableManager.ParseUICode("SoulStone_Absorb_06");

        SetDescLabel(help);
    }

    public void SetJewelTreeMileage()
    {
        titleLabel.text = TableManager.ParseUICode("Jewel_Forest_Help_Title_01");

        string help = string.Empty;
        help += TableManager.ParseUICode("Jewel_Forest_Help_Description_01");

        SetDescLabel(help);
    }

    /// <summary>
    /// Sets the stage story panel.
    /// </summary>
    public void SetStageStoryPanel()
    {
        titleLabel.text = TableManager.ParseUICode("StageInfo_Story_Title");
        // The story setters change descLabel's font size, color and line spacing. No setter
        // restores them, so this style stays for any later text in the same instance.
        descLabel.fontSize = 24;
        descLabel.GetComponent<UILabel>().color = Variable.GetColor(128, 145, 155);
        descLabel.spacingY = 10;

        string help = string.Empty;
        // Reads the static text stored by SetStoryLabel.
        help += TextInterpretor.LDStringParser.Format(SoulStonStageStoryLabel);

        SetDescLabel(help);
    }

    public void SetCollectionStoryPanel()
    {
        titleLabel.text = TableManager.ParseUICode("Info_UI_1");
        // Uses a larger font than the stage story (30 against 24), and the collection text is
        // shown without LDStringParser formatting.
        descLabel.fontSize = 30;
        descLabel.GetComponent<UILabel>().color = Variable.GetColor(128, 145, 155);
        descLabel.spacingY = 10;

        string help = string.Empty;
        help += collectionStoryLabel;

        SetDescLabel(help);
    }

    public void SetCollectionFreaturePanel()
    {
        titleLabel.text = TableManager.ParseUICode("Collection_UI_04");
        descLabel.fontSize = 30;
        descLabel.GetComponent<UILabel>().color = Variable.GetColor(128, 145, 155);
        descLabel.spacingY = 10;

        string help = string.Empty;
        help += collectionFeatureLabel;

        SetDescLabel(help);
    }

    /// <summary>
    /// Static, so it can be called before any popup exists; the value persists for later popups.
    /// </summary>
    public static void SetStoryLabel(string storyLabel)
    {
        SoulStonStageStoryLabel = storyLabel;
    }

    public static void SetCollectionStoryLabel(string storyLabel)
    {
        collectionStoryLabel = storyLabel;
    }

    public static void SetCollectionFeatureLabel(string storyLabel)
    {
        collectionFeatureLabel = storyLabel;
    }

    #endregion

    #region Private Method
    /// <summary>
    /// Every setter routes through here. Pivoting to Top and resetting puts the start of long text
    /// in view instead of the previous scroll offset.
    /// </summary>
    private void SetDescLabel(string text)
    {
        descLabel.text = text;
        descScrollView.contentPivot = UIWidget.Pivot.Top;
		descScrollView.ResetPosition();
    }

    #endregion Private Method

    #region Event Handle
    /// <summary>
    /// OnEscape
    /// </summary>
    public override void OnEscape()
    {
        // The back key closes the popup through CloseClick.
        CloseClick();
    }

    #endregion Event Handle
}
#endregion UIHelpPopupPanel
