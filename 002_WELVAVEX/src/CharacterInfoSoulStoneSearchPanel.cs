/*
 * Shows how far a character is toward its next grade in soul stones, and lists the places to
 * obtain more. SetData does all of the work: it resolves the live character, or else a new
 * Character holding only the group index, and works out the target stone count. It then fills the
 * progress bar and rebuilds the list from the drop table entries for that group. Stage and goods
 * entries each become a CharacterInfoMapSimple row, and reachable rows get a click delegate to
 * MapSimpleClicked. That method either stores a stage selection and opens team select, or opens
 * the lucky box panel.
 */
using WELVAVEX;
using UnityEngine;

public class CharacterInfoSoulStoneSearchPanel : BasePanel
{
    public UISprite SoulStoneEffect;
    public UISprite SoulStoneBG;
    public UILabel SoulStoneName;
    public UILabel SoulStoneValue;
    public UIProgressBar SoulStoneProgressBar;
    public UIScrollView MapScrollView;
    public UIGrid MapGrid;
    public GameObject MapSimplePrefab;
    public UILabel MapListEmptyLabel;
    
    /// <summary>
    /// Kept so the row-building and click code can read the character's Attribute after SetData
    /// returns.
    /// </summary>
    private LDCharacterProperty CharData;
    private WELVAVEX.Character CharInfo;
    
    public void SetData(LDCharacterProperty charData)
    {
        CharData = charData;
        // Characters that are not owned fall back to a new Character carrying only the group
        // index, so the lookups below still have a group to use.
        CharInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charData.Evolution_Group_Index);
        if (CharInfo == null)
        {
            CharInfo = new WELVAVEX.Character();
            CharInfo.charGrp = charData.Evolution_Group_Index;
        }

        SoulStoneEffect.color = Util.GetSoulStoneEffectColor((ATTRIBUTE)charData.Attribute);
        SoulStoneBG.color = Util.GetSoulStoneBGColor((ATTRIBUTE)charData.Attribute);
        SoulStoneName.text = Variable.GetColorString(Util.GetSoulStoneEffectColor((ATTRIBUTE)charData.Attribute)) + CharData.ClassName + "[FFFFFF]" + TableManager.ParseUICode("Hero_UI_59");

        int evolGrade = CharInfo.grade;
        int nextGrade = CharInfo.grade + 1;
        int nextNeedStone = 0;

        // Grade 0 means the start grade and its GetSoulStone count are used; otherwise the next
        // grade's EvolSoulStone is used, and 0 is used when no row exists for the next grade.
        if (evolGrade == 0)
        {
            evolGrade = TableManager.GetChar_ListByCharGroupIndex(CharInfo.charGrp).Start_Grade;
            nextGrade = evolGrade;
            nextNeedStone = TableManager.GetEvolution_GradeByGrade(nextGrade).GetSoulStone;
        }
        else
        {
            if (TableManager.GetEvolution_GradeByGrade(nextGrade) == null)
                nextNeedStone = 0;
            else
                nextNeedStone = TableManager.GetEvolution_GradeByGrade(nextGrade).EvolSoulStone;
        }

        // For example, 30 stones toward a need of 50 gives 0.6.
        SoulStoneProgressBar.value = (float)CharInfo.soulStone / nextNeedStone;

        // At the group's max grade, the label shows UI text in place of the needed count.
        if (evolGrade == TableManager.GetCharMaxGrade(charData.Evolution_Group_Index))
        {
            SoulStoneValue.text = CharInfo.soulStone + " / " + TableManager.ParseUICode("Hero_UI_82");
        }
        else
        {
            SoulStoneValue.text = CharInfo.soulStone + " / " + nextNeedStone.ToString("0");
        }

        bool isUnlockSoulStoneMap = false;

        // The unlock stage ID comes from the "UNLOCK_SUMMON_STONE" FixC parameter; it gates the
        // soul stone shop goods rows below.
        RowDataContainer.StageInfo.DataSegment unlockStage = TableManager.GetStageInfoByStageID(TableManager.GetFixCByParameter("UNLOCK_SUMMON_STONE").Value);
        // StageOrder is 1-based: with StageOrder 3, the dungeon record must have at least 3
        // stages, and stages[2] needs at least one star.
        if (unlockStage != null &&
            Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(unlockStage.DungeonID) &&
            Singleton<GameManager>.instance.NetdataManager.GetDungeon()[unlockStage.DungeonID].stages.Count >= unlockStage.StageOrder &&
            Singleton<GameManager>.instance.NetdataManager.GetDungeon()[unlockStage.DungeonID].stages[unlockStage.StageOrder - 1].stars >= 1)
        {
            isUnlockSoulStoneMap = true;
        }

        // 실버박스
        bool isOpenSilverBox = false;

        // The silver box goods row is only made clickable when the VIP data flag equals 1.
        if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_RandomBox_View == 1)
        {
            isOpenSilverBox = true;
        }


        // Old rows are removed first because SetData rebuilds the whole list on each call.
        NGUITools.RemoveAllChild(MapGrid.gameObject);
        // Advances once per drop entry, including entries with no matching row, so row names run
        // 1000, 1001, … and can skip numbers.
        int addIdx = 0;

        // The drop table is keyed by the group index as a string.
        if (TableManager.CharacterGetTable.dropSoulStone.ContainsKey(CharInfo.charGrp.ToString()))
        {
            foreach (var item in TableManager.CharacterGetTable.dropSoulStone[CharInfo.charGrp.ToString()].items)
            {
                switch (item.loc)
                {
                    // 스테이지에서 획득 가능
                    case (int)EnumDef.DropSoulStoneItemKind.DUNGEON:

                        RowDataContainer.StageInfo.DataSegment stageInfo = TableManager.GetStageInfoByStageID(item.idx);
                        if (stageInfo != null)
                        {
                            GameObject curObj = NGUITools.AddChild(MapGrid.gameObject, MapSimplePrefab);
                            curObj.name = (1000 + addIdx).ToString();
                            CharacterInfoMapSimple mapSimple = curObj.GetComponent<CharacterInfoMapSimple>();
                            mapSimple.CharGrpIndex = CharInfo.charGrp;

                            // Only stages that pass EnterAbleStageCheck get a click handler; other
                            // stage rows are set up in the disabled state.
                            if (Util.EnterAbleStageCheck(stageInfo) == true)
                            {
                                mapSimple.SetData(stageInfo, (ATTRIBUTE)CharData.Attribute, true);
                                UIEventTrigger trigger = curObj.GetComponent<UIEventTrigger>();

                                if (null != trigger  &&  null != mapSimple)
                                {
                                    EventDelegate event_delegate = new EventDelegate();
                                    // The delegate binds to MapSimpleClicked by name, with the row
                                    // component as its single parameter; renaming that method
                                    // breaks the binding without a compile error.
                                    event_delegate.Set(this, "MapSimpleClicked");
                                    EventDelegate.Parameter param = new EventDelegate.Parameter(mapSimple, "");
                                    event_delegate.parameters[0] = param;

                                    trigger.onClick.Add(event_delegate);
                                }
                                else
                                {
                                    mapSimple.SetData(stageInfo, (ATTRIBUTE)CharData.Attribute, false);
                                }
                            }
                            else
                            {
                                mapSimple.SetData(stageInfo, (ATTRIBUTE)CharData.Attribute, false);
                            }
                        }

                        break;

                    // 조각 획득처는 구매가능(실버박스, 결정의신전)
                    case (int)EnumDef.DropSoulStoneItemKind.GOODS:

                        RowDataContainer.Goods.DataSegment goodsInfo = TableManager.GetGoodsByIndex((int)item.idx);
                        if (goodsInfo != null)
                        {
                            GameObject curObj = NGUITools.AddChild(MapGrid.gameObject, MapSimplePrefab);
                            curObj.name = (1000 + addIdx).ToString();
                            CharacterInfoMapSimple mapSimple = curObj.GetComponent<CharacterInfoMapSimple>();
                            mapSimple.CharGrpIndex = CharInfo.charGrp;

                            // 결정의신전
                            if (goodsInfo.Category == (int)EnumDef.GoodsCategory.SOULSTONE_SHOP_STIG ||
                                goodsInfo.Category == (int)EnumDef.GoodsCategory.SOULSTONE_SHOP_MOBIUS ||
                                goodsInfo.Category == (int)EnumDef.GoodsCategory.SOULSTONE_SHOP_GAIA ||
                                goodsInfo.Category == (int)EnumDef.GoodsCategory.SOULSTONE_SHOP_ARKA)
                            {
                                if (isUnlockSoulStoneMap == false)
                                {
                                    mapSimple.SetData(goodsInfo, false);
                                    break;
                                }
                            }
                            // 실버박스
                            if (goodsInfo.Category == (int)EnumDef.GoodsCategory.CHARACTER_LOTTO_SILVER)
                            {
                                if (isOpenSilverBox == false)
                                {
                                    mapSimple.SetData(goodsInfo, false);
                                    break;
                                }
                            }

                            mapSimple.SetData(goodsInfo, true);
                            UIEventTrigger trigger = curObj.GetComponent<UIEventTrigger>();

                            if (null != trigger && null != mapSimple)
                            {
                                EventDelegate event_delegate = new EventDelegate();
                                event_delegate.Set(this, "MapSimpleClicked");
                                EventDelegate.Parameter param = new EventDelegate.Parameter(mapSimple, "");
                                event_delegate.parameters[0] = param;

                                trigger.onClick.Add(event_delegate);
                            }
                            else
                            {
                                mapSimple.SetData(goodsInfo, false);
                            }
                        }

                        break;
                }

                addIdx++;
            }
        }

        // 획득처 없을 경우, 빈 Label 표시
        RowDataContainer.Char_List.DataSegment listData = TableManager.GetChar_ListByCharGroupIndex(CharInfo.charGrp);
        // The list's ObtainString is always assigned, but the label is shown only when the grid
        // has no rows.
        MapListEmptyLabel.text = listData.ObtainString;
        MapListEmptyLabel.gameObject.SetActive((MapGrid.transform.childCount <= 0));

        // Scroll position and grid layout are reset after all rows have been added.
        MapScrollView.ResetPosition();
        MapGrid.Reposition();
    }

    public override void OnEscape()
    {
        // The back/escape action closes the panel like the close button does.
        CloseClick();
    }


    // 획득처 클릭하면 이동하도록
    public void MapSimpleClicked(CharacterInfoMapSimple com)
    {
        // Only daily-type stages act here; a stage row of another type acts only if it also
        // carries GoodsData.
        if (com.DungeonInfoData != null && com.DungeonInfoData.Type == (int)EnumDef.StageInfoType.DAILY)
        {
            // 스테이지 진입 가능 체크(던전 오픈 요일, 레벨체크)
            if (ContentOpenManager.IsUseableContennt(2, true) == false)
                return;

            RowDataContainer.DailyStage.DataSegment seg = TableManager.GetDailyStageByValue(com.DungeonInfoData.DungeonID);
            // The tower attribute, dungeon and stage selections are stored before team select is
            // opened, so that panel can read them.
            Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(seg.Attribute);

            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(com.DungeonInfoData);
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(com.StageInfoData);
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);
        }
        else if (com.GoodsData != null)
        {
            // The goods category is passed so the lucky box panel knows which box to show.
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LUCKY_BOX_PANEL, new BaseUIRelayData(UI_PANEL.LUCKY_BOX_PANEL, com.GoodsData.Category));
        }
    }
}
