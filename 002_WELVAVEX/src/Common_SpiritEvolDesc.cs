/*
 * Shows a spirit's evolution preview: the current grade's icon and the next grade's icon, the stat
 * changes between them, and the slots for the spirits to be consumed. SetDesc loads both grades'
 * table rows into fields and then runs SetSpiritSmall, SetLabel and SetUseSpiritList, which all
 * read those fields, so a refresh should go through SetDesc. At the top grade no next row exists,
 * and the next icon and the stat arrows are dropped. Icons are created on first use and reused on
 * later calls.
 */
using WELVAVEX;
using RowDataContainer;
using Spirit = WELVAVEX.Spirit;
using System.Collections.Generic;
using UnityEngine;

public class Common_SpiritEvolDesc : BaseUIObject
{
    public UnityEngine.GameObject PrevSpiritSmallRoot;
    public UnityEngine.GameObject NextSpiritSmallRoot;
    public UnityEngine.GameObject CommonSpiritSmallPref;
    private Common_SpiritSmall PrevCommonSpiritSmall;
    private Common_SpiritSmall NextCommonSpiritSmall;
    public UILabel SpiritNameLabel;
    public UILabel LTLabel;
    public UIGrid UseSpiritGrid;

    /// <summary>
    /// Table rows and level filled by SetDesc; nextSpiritData stays null at the maximum grade, and
    /// each helper tests it before use.
    /// </summary>
    RowDataContainer.Spirit.DataSegment prevSpiritData;
    int prevSpiritLevel;
    RowDataContainer.Spirit.DataSegment nextSpiritData;
    /// <summary>
    /// GIDs of the spirits chosen as evolution material; SetUseSpiritList reads its Count, so
    /// SetDesc needs a non-null list.
    /// </summary>
    List<long> UseSpiritInfoGIDList;

    /// <summary>
    /// Each inner panel gets the depth of the nearest panel above LTLabel's panel plus one, so it
    /// draws over that panel.
    /// </summary>
    public override void Start()
    {
        base.Start();

        UIPanel InfoPanel = LTLabel.transform.parent.GetComponent<UIPanel>();
        UIPanel ParentPanel = InfoPanel.transform.parent.GetComponentInParent<UIPanel>();
        InfoPanel.depth = ParentPanel.depth + 1;

        PrevSpiritSmallRoot.GetComponentInParent<UIPanel>().depth = ParentPanel.depth + 1;
        NextSpiritSmallRoot.GetComponentInParent<UIPanel>().depth = ParentPanel.depth + 1;

        LTLabel.gameObject.SetActive(true); // LTLabel은 따로 Set함수로 제어하지 않고 항시 보이도록 합니다
    }

    private void InitLabel()
    {
        LTLabel.text = string.Empty;
    }

    /// <summary>
    /// The next grade is looked up only below SPIRIT_MAX_GRADE. With a max of 5, grade 3 loads the
    /// grade-4 row, and grade 5 leaves nextSpiritData null.
    /// </summary>
    public void SetDesc(int group, int grade, int level, List<long> _UseSpiritInfoGIDList)
    {
        InitLabel();
        prevSpiritData = TableManager.GetSpiritByGroup_Grade(group, grade);
        prevSpiritLevel = level;
        nextSpiritData = null;
        if (grade < (int)TableManager.GetFixCByParameter("SPIRIT_MAX_GRADE").Value)
        {
            nextSpiritData = TableManager.GetSpiritByGroup_Grade(group, grade + 1);
        }
        UseSpiritInfoGIDList = _UseSpiritInfoGIDList;

        SpiritNameLabel.text = prevSpiritData.Name;

        SetSpiritSmall();
        SetLabel();
        SetUseSpiritList();
    }

    /// <summary>
    /// The previous icon shows the current grade at the given level, and the next icon shows the
    /// next grade at level 1. When no next grade exists, the next icon is destroyed and its
    /// reference cleared so that a later call recreates it.
    /// </summary>
    private void SetSpiritSmall()
    {
        if (PrevCommonSpiritSmall == null)
            PrevCommonSpiritSmall = NGUITools.AddChild(PrevSpiritSmallRoot, CommonSpiritSmallPref).GetComponent<Common_SpiritSmall>();

        PrevCommonSpiritSmall.SetData(prevSpiritData.Spirit_Group, prevSpiritData.Grade, prevSpiritLevel);
        if (nextSpiritData != null)
        {
            if (NextCommonSpiritSmall == null)
                NextCommonSpiritSmall = NGUITools.AddChild(NextSpiritSmallRoot, CommonSpiritSmallPref).GetComponent<Common_SpiritSmall>();
            NextCommonSpiritSmall.SetData(nextSpiritData.Spirit_Group, nextSpiritData.Grade, 1);
        }
        else
        {
            if (NextCommonSpiritSmall != null)
            {
                Util.RemoveAllChild(NextSpiritSmallRoot);
                NextCommonSpiritSmall = null;
            }
        }
    }

    /// <summary>
    /// Builds two lines for the current grade: the main stat, then the sub stat. When a next grade
    /// exists and its value differs, an arrow and the next grade's value are appended. The main
    /// stat of both grades is compared at the same current level; the sub stat is compared by grade
    /// alone.
    /// </summary>
    private void SetLabel()
    {
        string prevMainStr = string.Empty;
        string prevSubStr = string.Empty;

        prevMainStr = Util.GetSpiritDataMainString(prevSpiritData.Main_Status, 
                                                            prevSpiritData.Spirit_Group, 
                                                            prevSpiritData.Grade, 
                                                            prevSpiritLevel);
        prevSubStr = Util.GetSpiritDataSubString(prevSpiritData.Sub_Status, 
                                                            prevSpiritData.Spirit_Group, 
                                                            prevSpiritData.Grade);

        if(nextSpiritData != null)
        {
            if (Util.GetSpiritDataMainResultValue(prevSpiritData.Spirit_Group,
                                                            prevSpiritData.Grade,
                                                            prevSpiritLevel) != Util.GetSpiritDataMainResultValue(nextSpiritData.Spirit_Group, 
                                                                                            nextSpiritData.Grade,
                                                                                            prevSpiritLevel))
            {
                prevMainStr += "[FFF612] ▶ " + TypeConverter.GetValToTypeString(nextSpiritData.Main_Status, Util.GetSpiritDataMainResultValue(nextSpiritData.Spirit_Group,
                                                                                            nextSpiritData.Grade,
                                                                                            prevSpiritLevel), true) + "[-]";
            }

            if (Util.GetSpiritDataSubResultValue(prevSpiritData.Spirit_Group, prevSpiritData.Grade) !=
                Util.GetSpiritDataSubResultValue(nextSpiritData.Spirit_Group, nextSpiritData.Grade))
            {
                prevSubStr += "[FFF612] ▶ " + TypeConverter.GetValToTypeString(nextSpiritData.Sub_Status, 
                                                            Util.GetSpiritDataSubResultValue(nextSpiritData.Spirit_Group, 
                                                                                            nextSpiritData.Grade), true) + "[-]"; ;
            }
        }

        LTLabel.text = prevMainStr + "\n" + prevSubStr;
    }

    /// <summary>
    /// Walks every slot child of UseSpiritGrid. Slot i is enabled when i is below the grade's
    /// NeedSpirit, and it shows a spirit icon only when the GID list has an entry at i. For
    /// example, with four slots, NeedSpirit 2 and one GID, slots 0 and 1 are enabled, only slot 0
    /// shows an icon, and slots 2 and 3 show the unable background.
    /// </summary>
    private void SetUseSpiritList()
    {
        SpiritEvolution.DataSegment evolData = TableManager.GetSpiritEvolutionByGrade(prevSpiritData.Grade);

        for (int i = 0; i < UseSpiritGrid.GetChildList().Count; i++)
        {
            Transform useSpiritObj = UseSpiritGrid.GetChildList()[i];
            bool isBool = i < evolData.NeedSpirit;
            useSpiritObj.Find("EnableBg").gameObject.SetActive(isBool);
            useSpiritObj.Find("GradeLabel").gameObject.SetActive(isBool);
            useSpiritObj.Find("LevelLabel").gameObject.SetActive(isBool);
            useSpiritObj.Find("UnableBg").gameObject.SetActive(!isBool);
            useSpiritObj.Find("GradeLabel").GetComponent<UILabel>().text = GetSpiritEvolGradeLabel(prevSpiritData.Grade);
            useSpiritObj.Find("LevelLabel").GetComponent<UILabel>().text = "Lv." + ((int)TableManager.GetFixCByParameter("SPIRIT_MAX_LEVEL").Value).ToString();

            // The icon is named "spiritSmall" so that the Find below and later calls locate it
            // instead of adding another.
            if (useSpiritObj.Find("spiritSmall") == null)
            {
                GameObject smallObj = NGUITools.AddChild(useSpiritObj.gameObject, CommonSpiritSmallPref);
                smallObj.transform.localScale = Vector3.one * 0.9f;
                smallObj.name = "spiritSmall";
            }

            Common_SpiritSmall useSpiritObjSmall = useSpiritObj.Find("spiritSmall").GetComponent<Common_SpiritSmall>();
            if (UseSpiritInfoGIDList.Count < i + 1)
            {
                useSpiritObjSmall.gameObject.SetActive(false);
            }
            else
            {
                useSpiritObjSmall.gameObject.SetActive(true);
                // The material spirit is looked up by GID in the account data held by the
                // GameManager singleton.
                Spirit _spiritInfo = Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(UseSpiritInfoGIDList[i]);
                useSpiritObjSmall.SetData(_spiritInfo);
            }
        }
    }

    /// <summary>
    /// Maps grades 1 to 5 to the letter labels C, B, A, S and SS; any other grade gives an empty
    /// string.
    /// </summary>
    private string GetSpiritEvolGradeLabel(int grade)
    {
        switch (grade)
        {
            case 1:
                return "C";
            case 2:
                return "B";
            case 3:
                return "A";
            case 4:
                return "S";
            case 5:
                return "SS";
        }

        return string.Empty;
    }
}
