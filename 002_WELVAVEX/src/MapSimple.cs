/*
 * Fills one list entry for a stage or a goods item. The stage overload looks up the dungeon and
 * shows its name, icon, difficulty, earned stars and a drop text, with separate handling for tower
 * dungeons, custom dungeons and all other types. The goods overload shows the goods name and icon
 * with the fallback drop text. Both read CharGrpIndex, and the stage overload also reads
 * MaterialItem, so callers must set these before calling SetData. With neither set, the drop label
 * shows the "Search_UI_2" text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapSimple : MonoBehaviour {

	public UISprite MapIcon ;
	public LDGrade Grade;
	public UILabel MapName;
    public GameObject MapDifficulty;
    public UISprite MapDifficultyBG;
    public UILabel MapDifficultyName;
    public GameObject SoulStoneIcon;
    public UILabel DropName;
    public GameObject Gray;

	/// <summary>
	/// -1 means no character. Any other value makes stage entries show a character drop rate, and
	/// goods entries show a class name and the soul stone icon.
	/// </summary>
	public int CharGrpIndex = -1;
	
	
	public RowDataContainer.StageInfo.DataSegment StageInfoData;
	public RowDataContainer.DungeonInfo.DataSegment DungeonInfoData;
	/// <summary>
	/// When set with a nonzero ID, stage entries show this item's drop rate, which replaces any
	/// character rate.
	/// </summary>
	public RowDataContainer.ItemList.DataSegment MaterialItem;
	public RowDataContainer.Goods.DataSegment GoodsData;
    public void SetData(RowDataContainer.StageInfo.DataSegment stageInfoData, ATTRIBUTE attribute, bool IsEnable = true)
    {
        StageInfoData = stageInfoData;
        DungeonInfoData = TableManager.GetDungeonInfoByDungeonID(stageInfoData.DungeonID);

        // Each call re-enables the collider; IsEnable false only switches on the Gray overlay.
        collider.enabled = true;
        Gray.SetActive(!IsEnable);
        SoulStoneIcon.gameObject.SetActive(false);


		MapName.text = TableManager.ParseUICode(stageInfoData.StageName);

        Singleton<GameManager>.instance.UIManager.SetIcon(MapIcon, DungeonInfoData.Icon);

		MapIcon.MakePixelPerfect();
       
        // Tower stars come from the account's tower data and are set only when both the dungeon
        // and the stage are present there; otherwise the grade keeps its previous value.
        if (DungeonInfoData.Type == (int)DungeonType.TOWER) {


            Dictionary<long, WELVAVEX.Tower> towerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
			if(towerDic.ContainsKey(stageInfoData.DungeonID))
	{
				if(towerDic[stageInfoData.DungeonID].stages.ContainsKey((long)stageInfoData.StageID))
				Grade.SetGrade(towerDic[stageInfoData.DungeonID].stages[stageInfoData.StageID].stars,1f,false);
			}

            MapDifficulty.SetActive(true);   
            MapDifficultyBG.gameObject.SetActive(false);
            // The difficulty text is the class name of the monster linked to this stage with grade
            // 5.
            RowDataContainer.LinkInfo.DataSegment linkInfo = TableManager.GetLinkInfosByStageID_MonsterGrade(stageInfoData.StageID, 5);
            LDCharacterProperty property = new LDCharacterProperty(linkInfo.MonsterGroupID, linkInfo.Monster_Rank, 0);
            MapDifficultyName.text = property.ClassName;


            SoulStoneIcon.gameObject.SetActive(true);
            MapIcon.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

                // Brown is the default colour; it changes to white only when an item drop rate is
                // shown.
                DropName.color = Variable.GetColor(104f / 255f, 62f / 255f, 25f / 255f);
            if (this.MaterialItem != null && this.MaterialItem.ID != 0)
            {
                DropName.color  = Color.white;
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, (int)DropType.Item, this.MaterialItem.ID));
            }
            else
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2");
            }

        }
       
        else if (DungeonInfoData.Type == (int)DungeonType.CUSTOM)
        {
            // Stars are shown only for cleared stages; StageOrder is 1-based, so order 1 reads
            // stages[0].
            if (Singleton<GameManager>.instance.NetdataManager.IsClearStage(StageInfoData)) {
				
				WELVAVEX.Dungeon dungeonData = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID((long)StageInfoData.DungeonID);
				Grade.SetGrade(dungeonData.stages[stageInfoData.StageOrder-1].stars, 1f, true);
            }

            MapDifficulty.SetActive(true);
            MapDifficultyBG.gameObject.SetActive(false);
            // Custom dungeons show the difficulty text and colour but hide the difficulty
            // background, unlike the branch below.
            MapDifficultyName.text = Util.GetMapSimpleDifficultyBGstring(DungeonInfoData.Difficulty);
            MapDifficultyName.color = Util.GetMapSimpleDifficultyLabelColor(DungeonInfoData.Difficulty);
            MapIcon.transform.localScale = new Vector3(0.9f, 0.9f, 1f);

            if (CharGrpIndex != -1)
            {
                // The rate uses the group index of CharacterInfoPanel.lastCharProperty, not
                // CharGrpIndex itself; CharGrpIndex only switches this path on.
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, (int)DropType.Char, CharacterInfoPanel.lastCharProperty.Evolution_Group_Index));
            }
            else {
                DropName.text = TableManager.ParseUICode("Search_UI_2");
            }
            // The item check overwrites the character drop text set just above when an item is set;
            // otherwise the character rate or the fallback text stays shown.
            if (this.MaterialItem != null && this.MaterialItem.ID != 0)
            {
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, (int)DropType.Item, this.MaterialItem.ID));
            }
            else if (CharGrpIndex == -1)
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2");
            }
        }
        else
        {
            if (Singleton<GameManager>.instance.NetdataManager.IsClearStage(StageInfoData))
			{
			
				WELVAVEX.Dungeon dungeonData = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID((long)StageInfoData.DungeonID);
				Grade.SetGrade(dungeonData.stages[stageInfoData.StageOrder-1].stars, 1f, true);
			}

            MapDifficulty.SetActive(true);
            MapDifficultyName.text = Util.GetMapSimpleDifficultyBGstring(DungeonInfoData.Difficulty);
            MapDifficultyName.color = Util.GetMapSimpleDifficultyLabelColor(DungeonInfoData.Difficulty);
            // Only this branch colours the difficulty background. It does not change the
            // background's active state, so the background keeps whatever visibility an earlier
            // call left.
            MapDifficultyBG.color = Util.GetMapSimpleDifficultyBGColor(DungeonInfoData.Difficulty);
            MapIcon.transform.localScale = new Vector3(0.9f, 0.9f, 1f);

            if (CharGrpIndex != -1)
            {
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, (int)DropType.Char, CharacterInfoPanel.lastCharProperty.Evolution_Group_Index));
            }
            else {
                DropName.text = TableManager.ParseUICode("Search_UI_2");
            }
            // This follows the same order as the custom branch: an item rate replaces the
            // character rate, and with neither set the fallback text stays.
            if (this.MaterialItem != null && this.MaterialItem.ID != 0)
            {
                DropName.text = Singleton<GameManager>.instance.UIManager.GetDropRateText(Util.GetDropRateByStage(stageInfoData.StageID, (int)DropType.Item, this.MaterialItem.ID));
            }
            else if (CharGrpIndex == -1)
            {
                DropName.text = TableManager.ParseUICode("Search_UI_2");
            }
        }

    }

    /// <summary>
    /// Goods entries never show a drop rate: the label always gets the brown fallback text, and the
    /// name is drawn in black.
    /// </summary>
    public void SetData(RowDataContainer.Goods.DataSegment _goodsData, bool IsEnable = true)
    {
        GoodsData = _goodsData; ;
        collider.enabled = true;

        Gray.SetActive(!IsEnable);
        SoulStoneIcon.gameObject.SetActive(false);
        MapName.text = TableManager.ParseUICode(GoodsData.Name);
        MapName.color = Color.black;

        Singleton<GameManager>.instance.UIManager.SetIcon(MapIcon, GoodsData.Icon);
        MapIcon.MakePixelPerfect();
        
        // Without a character group, the difficulty block and soul stone icon keep whatever state
        // they had.
        if (CharGrpIndex != -1)
        {
            MapDifficulty.SetActive(true);
            MapDifficultyBG.gameObject.SetActive(false);
            LDCharacterProperty property = new LDCharacterProperty(CharGrpIndex);
            MapDifficultyName.text = property.ClassName;

            SoulStoneIcon.gameObject.SetActive(true);
        }

        DropName.color = Variable.GetColor(104f / 255f, 62f / 255f, 25f / 255f);
        DropName.text = TableManager.ParseUICode("Search_UI_2");
    }
}
