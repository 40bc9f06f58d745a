/*
 * Serves as the shared base for the spirit info cards. It holds the name, level and experience
 * labels and two groups: BasicGroup for normal display and LevelGroup for level-up display. Each
 * Set method shows one group and hides the other. Subclasses override Init to create their icon
 * and extend SetData to fill it.
 */
using InfiniteLoopScrollviewSample;
using WELVAVEX;
using  RowDataContainer;
using Spirit = WELVAVEX.Spirit;
using System.Collections.Generic;
using UnityEngine;

public class Common_SpiritInfo : BaseUIObject
{
    public UnityEngine.GameObject CommonSmallRoot;
    public UnityEngine.GameObject CommonSpiritPrefab;

    public UILabel NameLabel;

    public UILabel LevelLabel;

    public UILabel ExpLabel;
    public UIProgressBar ExpProgressBar;

    public UnityEngine.GameObject BasicGroup;

    public UILabel BasicSkillTitleLabel;
    public UILabel BasicSkillDescLabel;

    public UnityEngine.GameObject LevelGroup;

    public UILabel UseSpiritCountLable;
    public UILabel LevelBeforeDesc;
    public UILabel LevelAfterDesc;

    [HideInInspector]
    public Spirit spiritInfo;
    [HideInInspector]
    public RowDataContainer.Spirit.DataSegment spiritData;

    /// <summary>
    /// Hides both groups; the subclasses override this to create their icon instead and do not call
    /// it.
    /// </summary>
    public virtual void Init()
    {
        BasicGroup.SetActive(false);
        LevelGroup.SetActive(false);
    }

    /// <summary>
    /// Sets the placeholder state: both groups hidden, the empty-name code, level 0 and an empty
    /// bar.
    /// </summary>
    public virtual void SetEmptySpirit()
    {
        BasicGroup.SetActive(false);
        LevelGroup.SetActive(false);

        NameLabel.text = TableManager.ParseUICode("Enchant_UI_11");

        LevelLabel.text = "Lv.0";

        ExpProgressBar.value = 0;
        ExpLabel.text = "0%";

        BasicSkillTitleLabel.text = string.Empty;
        BasicSkillDescLabel.text = string.Empty;
    }

    /// <summary>
    /// spiritInfo must be non-null. When the table has no row for its group and grade, the level
    /// and name keep their earlier text.
    /// </summary>
    public virtual void SetData(Spirit spiritInfo)
    {
        BasicGroup.SetActive(true);
        LevelGroup.SetActive(false);

        this.spiritInfo = spiritInfo;
        spiritData = TableManager.GetSpiritByGroup_Grade(spiritInfo.group, spiritInfo.grade);

        if (spiritData != null)
        {
            LevelLabel.text = "Lv." + spiritInfo.level.ToString();

            NameLabel.text = spiritData.Name;
            NameLabel.color = Util.GetSpiritNameColor(spiritData.Grade);
        }
    }

    /// <summary>
    /// Switches to LevelGroup and shows the level returned by GetSpiritLevel.
    /// </summary>
    public void SetLevelUpSpirit(Spirit spiritInfo, List<long> UseSpiritInfoGIDList)
    {
        BasicGroup.SetActive(false);
        LevelGroup.SetActive(true);

        int beforeLevel = GetSpiritLevel(spiritInfo, UseSpiritInfoGIDList);
        LevelLabel.text = "Lv." + beforeLevel.ToString();
    }

    public int GetSpiritGiveExp(Spirit spiritInfo, List<long> UseSpiritInfoGIDList)
    {
        int ExpSum = 0;

        return ExpSum;
    }

    public int GetSpiritLevel(Spirit spiritInfo, List<long> UseSpiritInfoGIDList)
    {
        int level = spiritInfo.level;

        return level;
    }
}
