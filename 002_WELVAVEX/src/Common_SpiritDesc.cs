/*
 * Fills a spirit description panel from a Spirit record and the spirit tables. SetSpiritInfo
 * builds the header (icon, name, level and experience) and stores the spirit. SetDesc then shows
 * one content group for the chosen DescType and reads that stored spirit, so SetSpiritInfo must
 * run first. Both methods start by hiding the content groups, so calling SetSpiritInfo after
 * SetDesc hides whatever SetDesc showed. SetShape resizes the background for the host screen, and
 * Start raises the inner panels above their parent panel.
 */
using WELVAVEX;
using RowDataContainer;
using Spirit = WELVAVEX.Spirit;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Common_SpiritDesc : BaseUIObject
{
    public UnityEngine.GameObject SpiritSmallRoot;
    public UnityEngine.GameObject CommonSpiritSmallPref;
    private Common_SpiritSmall CommonSpiritSmall;

    public UILabel SpiritNameLabel;
    public UILabel SpiritLevelLabel;
    public UILabel ExpLabel;
    public UIProgressBar ExpBar;

    public UnityEngine.GameObject InfoGroup;
    public UILabel MainStatTitleLabel;
    public UILabel MainStatLabel;
    public UILabel SubStatTitleLabel;
    public UILabel SubStatLabel;
    public UILabel AbilityStatTitleLabel;
    public UIGrid AbilityStatGrid;
    public UnityEngine.GameObject CommonAbilityStatSmallPref;

    public UnityEngine.GameObject TextGroup;

    public UnityEngine.GameObject ReforgeGroup;

    public UnityEngine.GameObject DescGroup;
    public UISprite SpiritDescBg;

    /// <summary>
    /// Set by SetSpiritInfo and may be null. The BREAK, INFO and CHARACTER_INFO cases of SetDesc
    /// branch on it, and REFORGE skips its stat text when it is null.
    /// </summary>
    private Spirit spiritInfo;

    /// <summary>
    /// Selects which content group SetDesc shows; EVOLUTION has no case there, so it leaves every
    /// group hidden.
    /// </summary>
    public enum DescType
    {
        CHARACTER_INFO,

        INFO,

        REFORGE,

        EVOLUTION,
        BREAK,
    }

    /// <summary>
    /// Layout codes for SetShape, which switches on the same literal values 1 to 4.
    /// </summary>
    public struct ShapeType
    {
        public const int CHARINFO_TAB_SPIRIT = 1; 
        public const int SPIRIT_ADMIN_PANEL = 2; 
        public const int SPIRIT_INFO_PANEL = 3; 
        public const int SPIRIT_BREAK_PANEL = 4; 
    }

    /// <summary>
    /// GetComponentInParent also matches a component on the object itself, so the search starts at
    /// the parent's transform to find the enclosing panel. Each inner panel then gets that panel's
    /// depth plus one so it draws above it.
    /// </summary>
    public override void Start()
    {
        UIPanel InfoPanel = InfoGroup.transform.parent.GetComponent<UIPanel>();
        UIPanel ParentPanel = InfoPanel.transform.parent.GetComponentInParent<UIPanel>();
        InfoPanel.depth = ParentPanel.depth + 1;
        SpiritSmallRoot.GetComponentInParent<UIPanel>().depth =  ParentPanel.depth + 1;

    }

    /// <summary>
    /// Hides all three content groups; only SetDesc turns them back on, so any description shown
    /// earlier disappears here.
    /// </summary>
    private void InitLabel()
    {
        InfoGroup.SetActive(false);
        TextGroup.SetActive(false);

        ReforgeGroup.SetActive(false);
    }

    public void SetSpiritInfo(Spirit _spiritInfo, List<long> UseSpiritInfoGIDList = null)
    {
        InitLabel();
        spiritInfo = _spiritInfo;

        // The previous icon is removed before either branch, so the empty case shows no icon.
        Util.RemoveAllChild(SpiritSmallRoot);

        // A null spirit shows the placeholder name code with a grey bottom gradient, blank level
        // and experience text and an empty bar.
        if (spiritInfo == null)
        {
            SpiritNameLabel.text = TableManager.ParseUICode("Enchant_UI_11");
            SpiritNameLabel.gradientBottom = Variable.GetColor(200, 200, 200);
            SpiritLevelLabel.text = string.Empty;
            ExpLabel.text = string.Empty;
            ExpBar.value = 0;
            return;
        }

        // A fresh icon is instantiated under SpiritSmallRoot on each call with a non-null spirit.
        CommonSpiritSmall = NGUITools.AddChild(SpiritSmallRoot, CommonSpiritSmallPref).GetComponent<Common_SpiritSmall>();
        CommonSpiritSmall.SetData(spiritInfo);

        RowDataContainer.Spirit.DataSegment data = TableManager.GetSpiritByGroup_Grade(spiritInfo.group, spiritInfo.grade);

        SpiritNameLabel.text = data.Name;
        SpiritNameLabel.gradientBottom = Util.GetSpiritNameColor(data.Grade);

        // The table value is rounded to four decimal places through decimal and converted back to
        // float. Its integer part is used as the level, and the whole value goes to the experience
        // helpers; for example 12.345678 becomes 12.3457.
        float level = (float)decimal.Round(System.Convert.ToDecimal(TableManager.GetSpiritLevelPercent(spiritInfo, UseSpiritInfoGIDList)), 4);
        
        // The header level label is cleared and the level is written onto the icon's own label
        // instead, capped at SPIRIT_MAX_LEVEL. With a max of 30, a value of 31.2 shows 30 and
        // 12.3457 shows 12.
        SpiritLevelLabel.text = string.Empty;
        CommonSpiritSmall.levelLabel.text = ((int)level <= (int)TableManager.GetFixCByParameter("SPIRIT_MAX_LEVEL").Value) ? ((int)level).ToString() : ((int)TableManager.GetFixCByParameter("SPIRIT_MAX_LEVEL").Value).ToString();


        ExpLabel.text = Util.GetSpiritExpString(level);
        ExpBar.value = Util.GetSpiritExpSliderValue(level);
    }

    /// <summary>
    /// Creates four stat entries only when the grid is empty, so later calls reuse them, then sets
    /// entry i from the stored spirit for i from 0 to 3. The grid must therefore hold either zero
    /// or at least four children, and spiritInfo must be non-null.
    /// </summary>
    private void SetAbilityGrid(UIGrid abilityGrid, List<int> spiritInfoOption)
    {
        RowDataContainer.Spirit.DataSegment data = TableManager.GetSpiritByGroup_Grade(spiritInfo.group, spiritInfo.grade);


        if (abilityGrid.GetChildList().Count == 0)
        {
            for (int i = 0; i < 4; i++)
            {
                NGUITools.AddChild(abilityGrid.gameObject, CommonAbilityStatSmallPref);
            }
        }
        
        for (int i = 0; i < 4; i++)
        {
            abilityGrid.GetChild(i).GetComponent<Common_SpiritAbilityStatSmall>().Set(spiritInfo, i);
        }
    }

    /// <summary>
    /// Hides all groups, then shows the group for the given type; the spirit comes from the last
    /// SetSpiritInfo, and the GID list is used only by REFORGE.
    /// </summary>
    public void SetDesc(DescType type, List<long> UseSpiritInfoGIDList = null)
    {
        InitLabel();

        // Shows InfoGroup with the main stat at the spirit's current level, the sub stat for its
        // group and grade, and the four ability entries. It reads spiritInfo without a null check,
        // so each case calls it only after testing spiritInfo.
        Action SetInfoInfo = () =>
        {
            InfoGroup.SetActive(true);

            RowDataContainer.Spirit.DataSegment data = TableManager.GetSpiritByGroup_Grade(spiritInfo.group, spiritInfo.grade);

            MainStatTitleLabel.text = "[9BB5C6]" + TableManager.ParseUICode("Spirit_UI_24") + "[-]";
            MainStatLabel.text = "[EDDBA4]" + Util.GetSpiritDataMainString(data.Main_Status, spiritInfo.group, spiritInfo.grade, spiritInfo.level) + "[-]";

            SubStatTitleLabel.text = "[9BB5C6]" + TableManager.ParseUICode("Spirit_UI_25") + "[-]";
            SubStatLabel.text = "[EDDBA4]" + Util.GetSpiritDataSubString(data.Sub_Status, spiritInfo.group, spiritInfo.grade) + "[-]";

            AbilityStatTitleLabel.text = "[9BB5C6]" + TableManager.ParseUICode("Spirit_UI_26") + "[-]";
            SetAbilityGrid(AbilityStatGrid, spiritInfo.option);
        };

        switch (type)
        {
            // BREAK, INFO and CHARACTER_INFO differ only in the UI code shown in TextGroup's child
            // "Label" when no spirit is set. CHARACTER_INFO also centres that label, greys it and
            // moves it to (0, 90, 0).
            case DescType.BREAK:
                if (spiritInfo != null)
                {
                    SetInfoInfo();
                }
                else
                {
                    TextGroup.SetActive(true);
                    TextGroup.transform.Find("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Spirit_UI_34");
                }
                break;
            case DescType.INFO:
                if (spiritInfo != null)
                {
                    SetInfoInfo();
                }
                else
                {
                    TextGroup.SetActive(true);
                    TextGroup.transform.Find("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Spirit_UI_22");
                }
                break;
            case DescType.CHARACTER_INFO:
                if (spiritInfo != null)
                {
                    SetInfoInfo();
                }
                else
                {
                    TextGroup.SetActive(true);
                    TextGroup.transform.Find("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Spirit_UI_41");
                    TextGroup.transform.Find("Label").GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;
                    TextGroup.transform.Find("Label").GetComponent<UILabel>().color = Variable.GetColor(195, 195, 195);
                    TextGroup.transform.Find("Label").localPosition = Variable.GetVector3(0, 90, 0);
                }
                break;
            case DescType.REFORGE:
                // The max-state label is hidden first and shown again only when the previewed
                // level reaches JEWEL_MAX_LEVEL.
                ReforgeGroup.SetActive(true);

                UILabel ReforgeTitleLabel = ReforgeGroup.transform.Find("TitleLabel").GetComponent<UILabel>();
                UILabel ReforgeValueLabel = ReforgeGroup.transform.Find("ValueLabel").GetComponent<UILabel>();
                UILabel ReforgeMaxStateLabel = ReforgeGroup.transform.Find("MaxStateLabel").GetComponent<UILabel>();
                ReforgeMaxStateLabel.gameObject.SetActive(false);

                if (spiritInfo != null)
                {
                    ReforgeTitleLabel.text = "[9BB5C6]" + TableManager.ParseUICode("Enchant_UI_7") + "[-]";

                    // The previewed level counts the spirits in UseSpiritInfoGIDList. The
                    // bracketed gain is the main stat at the preview's integer part minus the main
                    // stat at the stored level. For example, stored level 5 with a preview of 7.4
                    // shows the level-7 main stat followed by the level-7 minus level-5
                    // difference.
                    float level = TableManager.GetSpiritLevelPercent(spiritInfo, UseSpiritInfoGIDList);
                    RowDataContainer.Spirit.DataSegment data = TableManager.GetSpiritByGroup_Grade(spiritInfo.group, spiritInfo.grade);

                    float BaseLevel = Util.GetSpiritDataMainResultValue(spiritInfo.group, spiritInfo.grade, spiritInfo.level);
                    float NowLevel = Util.GetSpiritDataMainResultValue(spiritInfo.group, spiritInfo.grade, (int)level);

                    string upText = TypeConverter.GetValToTypeString(data.Main_Status, (NowLevel - BaseLevel), false);

                    ReforgeValueLabel.text = Util.GetSpiritDataMainString(data.Main_Status, spiritInfo.group, spiritInfo.grade, (int)level)
                                           + "[FFE400]" + "(+" + upText + ")[-]";

                    if ((int)level >= (int)TableManager.GetFixCByParameter("JEWEL_MAX_LEVEL").Value)
                    {
                        ReforgeMaxStateLabel.gameObject.SetActive(true);
                    }
                }

                // When the text measures 360 or wider, the label is fixed at width 360, moved to
                // (-25, 15, 0) and set to shrink its content to fit.
                if (ReforgeValueLabel.localSize.x >= 360)
                {
                    ReforgeValueLabel.GetComponent<UILabel>().width = 360;
                    ReforgeValueLabel.transform.localPosition = Variable.GetVector3(-25, 15, 0);
                    ReforgeValueLabel.GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
                }
                break;
        }
    }

    /// <summary>
    /// Values other than 1 to 4 change nothing. Cases 1 and 2 resize only the background and leave
    /// DescGroup wherever an earlier call placed it.
    /// </summary>
    public void SetShape(int shapeType)
    {
        switch (shapeType)
        {
            case 1: // 캐릭터 정보>신령탭
                SpiritDescBg.SetDimensions(512, 350);
                break;
            case 2: // 영적정비실 UI
                SpiritDescBg.SetDimensions(475, 405);
                break;
            case 3: // 내 신령 상세정보 UI
                DescGroup.transform.localPosition = Variable.GetVector3(0, -85, 0);
                SpiritDescBg.SetDimensions(475, 424);
                break;
            case 4: // 영적정비실 신령 각인 UI
                DescGroup.transform.localPosition = Variable.GetVector3(0, -8, 0);
                SpiritDescBg.SetDimensions(459, 409);
                break;
        }
    }
}
