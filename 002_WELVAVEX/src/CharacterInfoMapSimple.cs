/*
 * Fills one row of a list of places to obtain something, either a stage or a goods entry. A row
 * shows a name, an icon, a difficulty or class tag, a star grade and a drop text. The stage
 * overload branches on dungeon type into a heroes-tower layout, a weekly-dungeon layout and a
 * general one, each reading clear data from NetdataManager. Callers set MaterialItem and
 * CharGrpIndex before SetData, because both decide which drop rate, if any, replaces the fallback
 * drop text.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterInfoMapSimple : BaseUIObject
{
    public UISprite MapIcon = null;
    public LDGrade Grade = null;
    public UILabel MapName = null;
    public GameObject MapDifficulty = null;
    public UISprite MapDifficultyBG = null;
    public UILabel MapDifficultyName = null;
    public GameObject SoulStoneIcon = null;
    public UILabel DropName = null;
    public GameObject Gray = null;

    /// <summary>
    /// The stage, dungeon and goods fields keep the data of the last SetData call. The stage
    /// overload leaves GoodsData untouched, and the goods overload leaves the stage fields
    /// untouched.
    /// </summary>
    public RowDataContainer.StageInfo.DataSegment StageInfoData = null;
    public RowDataContainer.DungeonInfo.DataSegment DungeonInfoData = null;
    /// <summary>
    /// The item whose drop rate is shown; null or ID 0 means none.
    /// </summary>
    public RowDataContainer.ItemList.DataSegment MaterialItem = null;
    public RowDataContainer.Goods.DataSegment GoodsData = null;
    /// <summary>
    /// -1 means no hero; any other value enables soul stone text and class tags. The stage overload
    /// takes the hero from CharacterInfoPanel.lastCharProperty rather than from this value.
    /// </summary>
    public int CharGrpIndex = -1;

    public void SetData(RowDataContainer.StageInfo.DataSegment stageInfoData, ATTRIBUTE attribute, bool IsEnable = true)
    {
        StageInfoData = stageInfoData;
        DungeonInfoData = TableManager.GetDungeonInfoByDungeonID(stageInfoData.DungeonID);

        // The collider is switched on so the row receives NGUI clicks; IsEnable only toggles the
        // grey overlay.
        collider.enabled = true;

        Gray.SetActive(!IsEnable);

        SoulStoneIcon.gameObject.SetActive(false);

        MapName.text = TableManager.ParseUICode(stageInfoData.StageName, true);

        Singleton<GameManager>.instance.UIManager.SetIcon(MapIcon, DungeonInfoData.Icon);
        // MakePixelPerfect resizes the icon to its sprite, and each branch then applies its own
        // scale.
        MapIcon.MakePixelPerfect();

        if (DungeonInfoData.Type == DUNGEON_TYPE.HEROES_TOWER)
        {
            Dictionary<long, WELVAVEX.Tower> towers = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
            // Stars are set only when the tower record has both this dungeon and this stage.
            if (true == towers.ContainsKey(stageInfoData.DungeonID) && true == towers[stageInfoData.DungeonID].stages.ContainsKey(stageInfoData.StageID))
            {
                Grade.SetGrade(towers[stageInfoData.DungeonID].stages[stageInfoData.StageID].stars, 1f, false);
            }

            MapDifficulty.SetActive(true);
            MapDifficultyBG.gameObject.SetActive(false);
            // The boss link row of the stage gives the monster group and rank, whose class name
            // becomes the difficulty text.
            RowDataContainer.LinkInfo.DataSegment data = TableManager.GetLinkInfosByStageID_MonsterGrade(stageInfoData.StageID, (int)MONSTER_GRADE.BOSS);
            LDCharacterProperty charData = new LDCharacterProperty(data.MonsterGroupID, data.Monster_Rank, 0);
            MapDifficultyName.text = charData.ClassName;

            SoulStoneIcon.gameObject.SetActive(true);

            MapIcon.transform.localScale = new Vector3(0.8f, 0.8f, 1);

            // The drop text starts in a fixed RGB tone built from byte values and turns white only
            // when an item rate is shown. Tower rows never show a soul stone rate.
            DropName.color = new Color(104f / 255f, 62f / 255f, 25f / 255f);
            if (null != MaterialItem && 0 != MaterialItem.ID)
            {
                DropName.color = Color.white;
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, (int)DropType.ITEM, MaterialItem.ID));
            }
            else
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2", true);
            }
        }
        else if (DungeonInfoData.Type == DUNGEON_TYPE.WEEKLY_DUNGEON)
        {
            if (true == Singleton<GameManager>.instance.NetdataManager.IsClearStage(StageInfoData))
            {
                WELVAVEX.Dungeon dungeonInfo = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID((int)StageInfoData.DungeonID);
                // StageOrder is 1-based, so order 3 reads stages[2].
                Grade.SetGrade(dungeonInfo.stages[stageInfoData.StageOrder - 1].stars, 1f, true);
            }

            MapDifficulty.SetActive(true);
            MapDifficultyBG.gameObject.SetActive(false);
            MapDifficultyName.text = Util.GetMapSimpleDifficultyBGstring(DungeonInfoData.Difficulty);
            MapDifficultyName.color = Util.GetMapSimpleDifficultyLabelColor(DungeonInfoData.Difficulty);

            MapIcon.transform.localScale = new Vector3(0.9f, 0.9f, 1);

            // The soul stone rate is keyed by the last hero shown in CharacterInfoPanel;
            // CharGrpIndex only decides whether it is shown.
            if (-1 != CharGrpIndex)
            {
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, (int)DropType.SOUL_STONE, CharacterInfoPanel.lastCharProperty.Evolution_Group_Index));
            }
            else
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2", true);
            }

            // Runs after the soul-stone text; an item rate replaces it, and the fallback text is
            // used only when no hero is set.
            if (null != MaterialItem && 0 != MaterialItem.ID)
            {
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, (int)DropType.ITEM, MaterialItem.ID));
            }
            else if (-1 == CharGrpIndex)
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2", true);
            }
        }
        else
        {
            if (true == Singleton<GameManager>.instance.NetdataManager.IsClearStage(StageInfoData))
            {
                WELVAVEX.Dungeon dungeonInfo = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID((int)StageInfoData.DungeonID);
                Grade.SetGrade(dungeonInfo.stages[stageInfoData.StageOrder - 1].stars, 1f, true);
            }

            MapDifficulty.SetActive(true);
            MapDifficultyName.text = Util.GetMapSimpleDifficultyBGstring(DungeonInfoData.Difficulty);
            MapDifficultyName.color = Util.GetMapSimpleDifficultyLabelColor(DungeonInfoData.Difficulty);
            // Unlike the weekly branch, this branch keeps the difficulty background visible and
            // colours it by difficulty.
            MapDifficultyBG.color = Util.GetMapSimpleDifficultyBGColor(DungeonInfoData.Difficulty);

            MapIcon.transform.localScale = new Vector3(0.9f, 0.9f, 1);

            if (-1 != CharGrpIndex)
            {
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, (int)DropType.SOUL_STONE, CharacterInfoPanel.lastCharProperty.Evolution_Group_Index));
            }
            else
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2", true);
            }

            // Example: with a hero set and an item with ID 5, the item rate replaces the soul
            // stone rate; with neither set, the fallback text is written.
            if (null != MaterialItem && 0 != MaterialItem.ID)
            {
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, (int)DropType.ITEM, MaterialItem.ID));
            }
            else if (-1 == CharGrpIndex)
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2", true);
            }
        }
    }

    public void SetData(RowDataContainer.Goods.DataSegment _goodsData, bool IsEnable = true)
    {
        GoodsData = _goodsData;

        collider.enabled = true;

        Gray.SetActive(!IsEnable);

        SoulStoneIcon.gameObject.SetActive(false);

        MapName.text = TableManager.ParseUICode(GoodsData.Name, true);
        // Goods names are drawn in black.
        MapName.color = Color.black;

        Singleton<GameManager>.instance.UIManager.SetIcon(MapIcon, GoodsData.Icon);
        MapIcon.MakePixelPerfect();

        // With a hero set, the row shows that hero's class name and the soul stone icon. The drop
        // text below is always the fallback.
        if (-1 != CharGrpIndex)
        {
            MapDifficulty.SetActive(true);
            MapDifficultyBG.gameObject.SetActive(false);
            LDCharacterProperty charData = new LDCharacterProperty(CharGrpIndex);
            MapDifficultyName.text = charData.ClassName;
            SoulStoneIcon.gameObject.SetActive(true);
        }

        DropName.color = new Color(104f / 255f, 62f / 255f, 25f / 255f);
        DropName.text = TableManager.ParseUICode("Search_UI_2", true);
    }
}
