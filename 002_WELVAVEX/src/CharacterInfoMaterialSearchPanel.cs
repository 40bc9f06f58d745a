/*
 * Lists the stages where a material can be obtained, under an icon that shows how many of it the
 * player owns against how many are needed. Util gathers the stage list and sorts it, and each
 * stage becomes a map entry. Only enterable stages get a click handler. A click on dungeon type 1,
 * 1001 or 3001 saves the material and need count in game data, selects the dungeon and stage, and
 * opens team selection; type 1001 first requires the hero tower content to be usable.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterInfoMaterialSearchPanel : BasePanel 
{
    public GameObject MaterialItemParent;
    public GameObject MaterialItemPrefab;
    public UILabel MaterialName;
    public UILabel MaterialCount;
    public UIScrollView MapScrollView;
    public UIGrid MapGrid;
    public GameObject MapSimplePrefab;

    Common_Item MaterialItem = null;
    RowDataContainer.ItemList.DataSegment ItemListData = null;
    /// <summary>
    /// Need count from the caller, kept for MapSimpleClicked.
    /// </summary>
    int NeedCount = 0;

    public void SetData(LDCharacterProperty charData, WELVAVEX.Character.Equip equipInfo, RowDataContainer.ItemList.DataSegment itemListData, int needCount)
    {
        // Draws the scroll view's panel one depth above this panel, so the entries render on top.
        MapScrollView.gameObject.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 1;

        ItemListData = itemListData;
        NeedCount = needCount;
        WELVAVEX.Item item = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(itemListData.ID);
        int haveItemCount = item != null ? item.count : 0;

        // 재료 아이템
        if (null == MaterialItem)
        {
            GameObject go = NGUITools.AddChild(MaterialItemParent, MaterialItemPrefab);
            MaterialItem = go.GetComponent<Common_Item>();
        }
        MaterialItem.SetItemDataNoNameAndColorBG(itemListData, string.Empty, false);

        // The name is used raw here, while the make panel passes it through
        // TableManager.ParseUICode.
        MaterialName.text = itemListData.Name;
        // Plain text when the player has enough, red color tag on the owned count when short.
        if (haveItemCount >= NeedCount)
            MaterialCount.text = haveItemCount + " / " + NeedCount;
        else
            MaterialCount.text = "[FF2626]" + haveItemCount + " [FFFFFF]/ " + NeedCount;


        // 현재 아이템을 만들 수 있는 곳 리스트
        List<RowDataContainer.StageInfo.DataSegment> stageList = Util.SortStageInfo(Util.GetNonOverlapDungeonIDStageInfos(itemListData.ID), true, ItemListData.ID);
        
        
    
        // Clears earlier entries so repeated SetData calls do not stack them.
        NGUITools.RemoveAllChild(MapGrid.gameObject);
        int index = 0;
        
        foreach(RowDataContainer.StageInfo.DataSegment stageData in stageList)
            {                
                GameObject go = NGUITools.AddChild(MapGrid.gameObject, MapSimplePrefab);
                // Names 1000, 1001 and so on all have four digits, so name order matches list
                // order up to index 8999.
                go.name = (1000 + index).ToString();
                CharacterInfoMapSimple com = go.GetComponent<CharacterInfoMapSimple>();
                com.MaterialItem = ItemListData;

                // Only enterable stages get a click handler; the others are drawn with the false
                // flag and cannot be clicked.
                if (Util.EnterAbleStageCheck(stageData))
                {
                    com.SetData(stageData, ATTRIBUTE.NONE, true);
                    UIEventTrigger eventTrigger = go.GetComponent<UIEventTrigger>();
                    if (null != eventTrigger && null != com)
                    {
                        EventDelegate del = new EventDelegate();
                        // The delegate finds MapSimpleClicked by name on this component. Parameter
                        // 0 is bound to this entry's CharacterInfoMapSimple so the click knows its
                        // stage.
                        del.Set(this.gameObject.GetComponent<CharacterInfoMaterialSearchPanel>(), "MapSimpleClicked");
                        EventDelegate.Parameter param = new EventDelegate.Parameter(com, string.Empty);
                        del.parameters[0] = param;
                        eventTrigger.onClick.Add(del);
                    }
                }
                else
                {
                    com.SetData(stageData, ATTRIBUTE.NONE, false);
                }
                index++;
            }

            MapGrid.Reposition();
            // Springs the scroll view to (0, -5, 0), resetting the scroll position after the list
            // is rebuilt.
            SpringPanel.Begin(MapScrollView.gameObject, new Vector3(0.0f, -5.0f, 0.0f), 13.0f).strength = 8.0f;
        
    }


    // 스테이지 간단 UI 클릭
    public void MapSimpleClicked(CharacterInfoMapSimple com)
    {
        // Dungeon types other than 1, 1001 and 3001 do nothing on click.
        if ((int)com.DungeonInfoData.Type == 1)
        {
            // 정보 저장
            MakeDataClass  makeData = new MakeDataClass();
            // The item row is read again by ID and saved with the need count in game data before
            // the panel switch.
            makeData.itemListData = TableManager.GetItemListByItemID(ItemListData.ID);
            makeData.needCount = NeedCount;
            Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData = makeData;
            
            // 클릭한 던전과 스테이지로 바로 이동 
            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(com.DungeonInfoData);
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(com.StageInfoData);
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);  // 팀 선택 창 바로 전환
        }
        else if ((int)com.DungeonInfoData.Type == 1001)     // 시련의 탑
        {
            // If the content is not usable, returns before anything is saved or selected.
            if (ContentOpenManager.IsUseableContennt(ContentOpenManager.ConentType.CONTENT_HERO_TOWER, true) == false)
            {
                return; 
            }

            // The daily stage row for this dungeon supplies the tower attribute set below.
            RowDataContainer.DailyStage.DataSegment dailyStageData = TableManager.GetDailyStageByValue(com.DungeonInfoData.DungeonID);

            MakeDataClass  makeData = new MakeDataClass();
            makeData.itemListData = TableManager.GetItemListByItemID(ItemListData.ID);
            makeData.needCount = NeedCount;
            Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData = makeData;
            
            Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(dailyStageData.Attribute);
            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(com.DungeonInfoData);
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(com.StageInfoData);
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);
        }
        else if ((int)com.DungeonInfoData.Type == 3001)     // 도전의 탑
        {
            // Same steps as type 1001, but without the content check.
            RowDataContainer.DailyStage.DataSegment dailyStageData = TableManager.GetDailyStageByValue(com.DungeonInfoData.DungeonID);

            MakeDataClass  makeData = new MakeDataClass();
            makeData.itemListData = TableManager.GetItemListByItemID(ItemListData.ID);
            makeData.needCount = NeedCount;
            Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData = makeData;
            
            Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(dailyStageData.Attribute);
            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(com.DungeonInfoData);
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(com.StageInfoData);
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);
        }
    }
}
