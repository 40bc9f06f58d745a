/*
 * Shows the entry screen for one selected stage: its title, difficulty, story text and image,
 * three collapsible sections (own team, rewards, enemies), previous/next stage navigation and the
 * enter, auto and skip buttons. Init caches the section grids, wires every button and then calls
 * ShowStageMapEnterPanel with the relay data. That method stores the stage and its dungeon in two
 * fields that almost every other method reads, and passes both to GamedataManager before the UI is
 * rebuilt. SetList expands one section and rebuilds the other two as one-item previews through
 * SetSingle. Update refreshes the button group about once per second, and the two events
 * registered in Start rebuild the title and buttons again.
 */
using System.Collections.Generic;
using WELVAVEX;
using System;
using UnityEngine;
using TextInterpretor;
using ICSharpCode.SharpZipLib.Zip;
using JsonFx.Json;
using System.Linq;

public class StageMapEnterPanel : BasePanel
{
    /// <summary>
    /// Integer constants used as indexes into singleArr, listArr, listScrollViewArr and
    /// listGridArr, so all four arrays must be filled in the inspector in the order team, reward,
    /// enemy.
    /// </summary>
    struct ListType
    {
        public const int MY_TEAM = 0;
        public const int REWARD = 1;
        public const int ENEMY = 2;
    }

    // 인스펙터 ==============
    public UILabel chapterLabel;
    public UILabel chapterBackLabel;
    public UILabel stageNameLabel;
    public UISprite stageNameBackground;
    public UILabel difficultyLabel;
    public UILabel stageStoryLabel;
    public UITexture stageStoryImage;
    /// <summary>
    /// Searched by texture name against the dungeon's Thumbnail in SetTitleGroup; dungeon type 3001
    /// takes element 2 directly, so that case needs at least three entries.
    /// </summary>
    public List<Texture> stageStoryImageList;
    public UISprite stageIcon;
    public UITable listGroupTable;
    /// <summary>
    /// Expanded section roots, parallel to singleArr; SetList indexes both with the same i up to
    /// singleArr.Length, so this array must be at least as long.
    /// </summary>
    public GameObject[] listArr;
    /// <summary>
    /// Collapsed preview roots; each must have a child named "SingleRoot", and for the reward
    /// preview that child must carry a UIGrid.
    /// </summary>
    public GameObject[] singleArr;
    public UIScrollView[] listScrollViewArr;
    /// <summary>
    /// Filled in Init from the first child of each scroll view, so each scroll view's child 0 must
    /// hold the UIGrid.
    /// </summary>
    private UIGrid[] listGridArr;
    public GameObject characterPref;
    public GameObject itemPref;
    public GameObject AchieveRewardGroup;
    public UISprite AchieveRewardIcon;
    public UILabel AchieveRewardLabel;
    public GameObject prevButton;
    public GameObject nextButton;
    public GameObject teamSelectButton;
    public UITable buttonGroup;
    public GameObject commonCurrencyButton;
    public GameObject storyLongButton;

    // 로컬 변수 ==============
    private RowDataContainer.StageInfo.DataSegment SelectStageData;
    private RowDataContainer.DungeonInfo.DataSegment SelectDungeonData;
    private string LongStoryString = string.Empty;

    /// <summary>
    /// The five team slots made by SetMyTeamList, cleared and rebuilt on every call; the second
    /// loop there indexes it by slot number.
    /// </summary>
    private List<GameObject> selectCharacterCardGOList = new List<GameObject>();
    /// <summary>
    /// Starts true; Update clears it once the day after the reset date has passed for the listed
    /// dungeon types, and from then on Update skips that date check.
    /// </summary>
    private bool bUpdate = true;
    /// <summary>
    /// Time.time of the last button refresh done by UpdateButton; it starts at 0, so the first
    /// refresh comes once game time exceeds one second.
    /// </summary>
    private float LastUpdateTime;

    /// <summary>
    /// Run once when the panel opens: caches the grids, hooks up the preview tabs and buttons, and
    /// shows the stage passed in data.relayValue, which must be a StageInfo data segment for the
    /// cast to succeed.
    /// </summary>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        List<UIGrid> gridList = new List<UIGrid>();
        for (int i = 0; i < listScrollViewArr.Length; i++)
        {
            // Takes child 0 of each scroll view, so a change in the prefab's child order breaks
            // every list rebuild.
            gridList.Add(listScrollViewArr[i].transform.GetChild(0).GetComponent<UIGrid>());
        }
        listGridArr = gridList.ToArray();

        // Clicking a collapsed preview expands that section; SetList hides the clicked preview
        // itself, so the section is then shown only in full.
        UIEventListener.Get(singleArr[0]).onClick = delegate (GameObject go) {
            SetList(ListType.MY_TEAM);
        };
        UIEventListener.Get(singleArr[1]).onClick = delegate (GameObject go) {
            SetList(ListType.REWARD);
        };
        UIEventListener.Get(singleArr[2]).onClick = delegate (GameObject go) {
            SetList(ListType.ENEMY);
        };

        UIEventListener.Get(nextButton).onClick = SelectNextStageButton;
        UIEventListener.Get(prevButton).onClick = SelectPrevStageButton;
        UIEventListener.Get(teamSelectButton).onClick = SelectTeamSelectPanel;
        UIEventListener.Get(storyLongButton).onClick = SelectLongStoryPopupPanel;

        // Hidden until SetStoryLongButtonSetting enables it, which happens only for normal
        // dungeons and for daily stages with a rank-5 monster; no code in this class hides it
        // again afterwards.
        storyLongButton.SetActive(false);

        // Builds the whole panel for the relayed stage; later stages reach the same method through
        // the previous/next buttons.
        ShowStageMapEnterPanel((RowDataContainer.StageInfo.DataSegment)data.relayValue);
    }

    public override void Start()
    {
        base.Start();

        // Both handlers only rebuild the title and the buttons; they are removed in OnDestroy, and
        // the two lists must stay paired.
        EventListener.RegistEvent(UpdateEFTowerEnterBuy);
        EventListener.RegistEvent(SetEnterLabel);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        EventListener.RemoveEvent(UpdateEFTowerEnterBuy);
        EventListener.RemoveEvent(SetEnterLabel);
    }

    /// <summary>
    /// Rebuilds the title, which for towers holds the remaining ticket counts, and the currency
    /// buttons, since both depend on data this event can change.
    /// </summary>
    private void UpdateEFTowerEnterBuy()
    {
        SetTitleGroup();
        SetButtonGroup();
    }

    /// <summary>
    /// Same rebuild as UpdateEFTowerEnterBuy, run when the enter-count event fires.
    /// </summary>
    private void SetEnterLabel()
    {
        SetTitleGroup();
        SetButtonGroup();
    }

    /// <summary>
    /// Stores the stage and looks up its dungeon before anything else, because every setter below
    /// reads these two fields; GamedataManager gets the selection as well so that later team
    /// lookups and game starts use this stage. Navigation calls this again, so each call resets the
    /// lists to the team section.
    /// </summary>
    private void ShowStageMapEnterPanel(RowDataContainer.StageInfo.DataSegment selectStageInfo)
    {
        SelectStageData = selectStageInfo;
        SelectDungeonData = TableManager.GetDungeonInfoByDungeonID(SelectStageData.DungeonID);

        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(SelectDungeonData);
        Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(SelectStageData);

        SetTitleGroup();
        SetDifficutyLabel();
        SetList(ListType.MY_TEAM);

        SetPrevNextStageButton();
        SetButtonGroup();
    }

    /// <summary>
    /// Passes the long story text to the help popup through a static setter and makes the button
    /// visible; the popup itself opens only in SelectLongStoryPopupPanel.
    /// </summary>
    private void SetStoryLongButtonSetting()
    {
        UIHelpPopupPanel.SetStoryLabel(LongStoryString);
        storyLongButton.SetActive(true);
    }

    /// <summary>
    /// Chooses the header by dungeon type. A normal dungeon shows the chapter code plus DungeonID
    /// and "-StageOrder", so DungeonID 3 with StageOrder 5 gives the chapter code followed by "3",
    /// then "-5". Types 3001 and 3101 use fixed UI codes, and any other type, daily stages
    /// included, shows the tower ticket counts.
    /// </summary>
    private void SetTitleGroup()
    {
        if (SelectDungeonData.Type == (int)TableManager.DUNGEON_TYPE.NORMAL)
        {
            chapterLabel.text = TableManager.ParseUICode("Main_UI_21") + SelectStageData.DungeonID.ToString();
            chapterBackLabel.text = "-" + SelectStageData.StageOrder.ToString();
            stageNameLabel.text = SelectStageData.StageName;

            LongStoryString = LDStringParser.Format(SelectStageData.Explanation);
            SetStoryLongButtonSetting();
        }
        else if (SelectDungeonData.Type == 3001)
        {
            chapterLabel.text = TableManager.ParseUICode("Ancient_Dungeon_UI_1");
            chapterBackLabel.text = string.Empty;
            stageNameLabel.text = SelectStageData.StageName;
        }
        else if (SelectDungeonData.Type == 3101)
        {
            chapterLabel.text = TableManager.ParseUICode("Hero_Sparring_Dungeon_UI_1");
            chapterBackLabel.text = string.Empty;
            stageNameLabel.text = SelectStageData.StageName;
        }
        else
        {
            // Total and added remaining entry counts for this tower stage, filled into the two
            // placeholders of the Tower_Remain_Ticket text.
            int totalCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(SelectDungeonData.DungeonID, SelectStageData.StageID);
            int addCount = Singleton<GameManager>.instance.NetdataManager.GetTowerAddedRemainJoinCount(SelectDungeonData.DungeonID, SelectStageData.StageID);

            chapterLabel.text = LDStringParser.Format(TableManager.ParseUICode("Tower_Remain_Ticket", false), new object[] { totalCount.ToString(), addCount.ToString() });
            chapterBackLabel.text = string.Empty;
            stageNameLabel.text = SelectStageData.StageName;
        }

        // Daily stages format the story with the first rank-5 monster's class name and story. If
        // the stage has no rank-5 monster, stageStoryLabel keeps whatever text it held before.
        if (SelectDungeonData.Type != (int)TableManager.DUNGEON_TYPE.DAILY_STAGE)
        {
            stageStoryLabel.text = LDStringParser.Format(SelectStageData.Explanation);
        }
        else
        {
            RowDataContainer.LinkInfo.DataSegment[] appearInfos = TableManager.GetLikInfosByStageID_AppearInfo(SelectStageData.StageID);

            for (int i = 0; i < appearInfos.Length; i++)
            {
                if (appearInfos[i].Monster_Rank == 5)
                {
                    LDCharacterProperty property = new LDCharacterProperty(appearInfos[i].MonsterGroupID, appearInfos[i].Monster_Rank, 0);
                    // The short label and the long popup text are built from the same arguments,
                    // so the two stay the same.
                    stageStoryLabel.text = LDStringParser.Format(SelectStageData.Explanation, new object[] { property.ClassName, property.Character_Story });
                    LongStoryString = LDStringParser.Format(SelectStageData.Explanation, new object[] { property.ClassName, property.Character_Story });
                    SetStoryLongButtonSetting();
                    break;
                }
            }
        }

        // The loop does not stop at a match, so the last texture with the thumbnail's name wins;
        // with no match the texture from the previous stage stays.
        for (int i = 0; i < stageStoryImageList.Count; i++)
        {
            if (SelectDungeonData.Thumbnail == stageStoryImageList[i].name)
            {
                stageStoryImage.mainTexture = stageStoryImageList[i];
            }
        }

        // Type 3001 ignores the thumbnail match and always uses element 2.
        if (SelectDungeonData.Type == 3001)
        {
            stageStoryImage.mainTexture = stageStoryImageList[2];
        }

        // Type 1001 shows an attribute icon from its daily stage row; attribute 3 gives the sprite
        // name "tower_enter_03", because of the "00" format.
        if (SelectDungeonData.Type == 1001)
        {
            stageIcon.gameObject.SetActive(true);

            RowDataContainer.DailyStage.DataSegment dailyStage = TableManager.GetDailyStageByValue(SelectDungeonData.DungeonID);
            int attr = dailyStage.Attribute;
            stageIcon.spriteName = "tower_enter_" + attr.ToString("00");
        }
        else
        {
            stageIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The label text comes from the key "Difficulty_" plus the number, so difficulty 2 looks up
    /// "Difficulty_2". The three labels share one colour, and the name background gets a darker
    /// shade. A difficulty outside the four cases leaves the colours from the previous stage.
    /// </summary>
    private void SetDifficutyLabel()
    {
        difficultyLabel.text = TableManager.ParseUICode("Difficulty_" + SelectDungeonData.Difficulty);
        switch (SelectDungeonData.Difficulty)
        {
            case (int)TableManager.DUNGEON_DIFFICULTY.EASY:
                chapterLabel.color = Variable.GetColor(111, 188, 12);
                chapterBackLabel.color = Variable.GetColor(111, 188, 12);
                difficultyLabel.color = Variable.GetColor(111, 188, 12);
                stageNameBackground.color = Variable.GetColor(88, 188, 12);
                break;
            case (int)TableManager.DUNGEON_DIFFICULTY.MIDDLE:
                chapterLabel.color = Variable.GetColor(15, 167, 255);
                chapterBackLabel.color = Variable.GetColor(15, 167, 255);
                difficultyLabel.color = Variable.GetColor(15, 167, 255);
                stageNameBackground.color = Variable.GetColor(0, 105, 176);
                break;
            case (int)TableManager.DUNGEON_DIFFICULTY.HARD:
                chapterLabel.color = Variable.GetColor(255, 43, 15);
                chapterBackLabel.color = Variable.GetColor(255, 43, 15);
                difficultyLabel.color = Variable.GetColor(255, 43, 15);
                stageNameBackground.color = Variable.GetColor(175, 48, 0);
                break;
            case (int)TableManager.DUNGEON_DIFFICULTY.NIGHTMARE:
                chapterLabel.color = Variable.GetColor(161, 70, 209);
                chapterBackLabel.color = Variable.GetColor(161, 70, 209);
                difficultyLabel.color = Variable.GetColor(161, 70, 209);
                stageNameBackground.color = Variable.GetColor(111, 41, 134);
                break;
        }
        // This runs after the difficulty text is set, so for type 3001 the recommended level
        // replaces it.
        if (SelectDungeonData.Type == 3001)
        {
            difficultyLabel.text = TableManager.ParseUICode("Ancient_Dungeon_UI_0") + " " + SelectStageData.RecommLevel;
        }
    }

    /// <summary>
    /// First collapses every section, then expands the chosen one and rebuilds the other two as
    /// previews, so each call rebuilds all three. A value outside the three constants leaves
    /// everything collapsed and nothing rebuilt.
    /// </summary>
    private void SetList(int listType)
    {
        for (int i = 0; i < singleArr.Length; i++)
        {
            singleArr[i].SetActive(true);
            listArr[i].SetActive(false);
        }

        switch (listType)
        {
            case ListType.MY_TEAM:
                listArr[0].SetActive(true);
                singleArr[0].SetActive(false);
                SetMyTeamList();
                SetSingle(ListType.REWARD);
                SetSingle(ListType.ENEMY);
                break;
            case ListType.REWARD:
                listArr[1].SetActive(true);
                singleArr[1].SetActive(false);
                // The reward list is built into the expanded grid; SetSingle reuses the same
                // method with the preview root.
                SetRewardList(listGridArr[1].gameObject);
                SetSingle(ListType.MY_TEAM);
                SetSingle(ListType.ENEMY);
                break;
            case ListType.ENEMY:
                listArr[2].SetActive(true);
                singleArr[2].SetActive(false);
                SetMonsterList();
                SetSingle(ListType.MY_TEAM);
                SetSingle(ListType.REWARD);
                break;
        }

        // The table must be laid out again because the sections just changed size.
        listGroupTable.Reposition();
    }

    /// <summary>
    /// Creates five empty slots first and then fills them from the current team. Slots beyond the
    /// team size stay empty and open team selection on click, and team members past the fifth are
    /// not shown.
    /// </summary>
    private void SetMyTeamList()
    {
        Util.RemoveAllChild(listGridArr[ListType.MY_TEAM].gameObject, false);
        selectCharacterCardGOList.Clear();

        // Each slot starts as a touch-empty card at 0.65 scale with a click sound; filled slots
        // keep that click and also get the press handler for character info.
        for (int i = 0; i < 5; i++)
        {
            GameObject cardGo = NGUITools.AddChild(listGridArr[ListType.MY_TEAM].gameObject, characterPref);
            cardGo.GetComponent<Common_Character>().SetTouchEmpty(i);
            // 1.0 스케일 기준이여서 캐릭터 카드랑 크기가 안맞아서 이렇게 조절 해줌
            cardGo.GetComponent<Common_Character>().touchEmptyGroup.transform.FindChild("CharacterBackgroundSprite").localScale = Vector3.one * 1.15f;
            cardGo.GetComponent<Common_Character>().emptyGroup.transform.FindChild("CharacterBackgroundSprite").localScale = Vector3.one * 1.15f;

            selectCharacterCardGOList.Add(cardGo);
            cardGo.transform.localScale = Vector3.one * 0.65f;
            UIEventListener.Get(cardGo).onClick = SelectCharacterCard;
        }
        List<WELVAVEX.Character> selectCharacterDataList = Singleton<GameManager>.instance.GamedataManager.GetSelectCharaterTeam(SelectDungeonData, SelectStageData);
        StageAttributeInfo stageAttributeInfo = new StageAttributeInfo();
        // The stage attribute relations are read from the last selected dungeon stage and used to
        // mark every filled card's attribute advantage.
        stageAttributeInfo.multiAttribute = Util.IsMultiAttributeTankerDealer(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData());
        stageAttributeInfo.tankerAttribute = Util.GetAttributeRelationBit(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData(), CHARACTER_TYPE_CLASS.TANKER);
        stageAttributeInfo.dealerAttribute = Util.GetAttributeRelationBit(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData(), CHARACTER_TYPE_CLASS.DEALER);

        for (int i = 0; i < 5; i++)
        {
            if (selectCharacterDataList.Count > i)
            {
                GameObject cardGo = selectCharacterCardGOList[i];
                cardGo.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(selectCharacterDataList[i]);
                cardGo.GetComponent<Common_Character>().SetAttributeRelation(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData(), stageAttributeInfo);
                cardGo.GetComponent<Common_Character>().emptyGroup.SetActive(true);
                cardGo.GetComponent<ExtraObjectScript>().data = selectCharacterDataList[i];
                UIEventListener.Get(cardGo).onPress = cardGo.GetComponent<Common_Character>().CharInfoOnPress;
            }
            else
            {
                GameObject cardGo = selectCharacterCardGOList[i];
                cardGo.GetComponent<Common_Character>().SetTouchEmpty(i);
                cardGo.GetComponent<ExtraObjectScript>().data = null;
                UIEventListener.Get(cardGo).onClick = SelectTeamSelectPanel;
            }
        }

        // The battle point text totals the strength of the whole team list, including any members
        // beyond the five slots.
        listArr[0].transform.Find("BattlePointLabel").GetComponent<UILabel>().text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1", false), new object[] { Util.GetTeamStrength(selectCharacterDataList).ToString() });
        listGridArr[ListType.MY_TEAM].Reposition();
        listScrollViewArr[ListType.MY_TEAM].ResetPosition();
    }

    /// <summary>
    /// Appends reward cards to parentRoot in a fixed order: soul stones, gold, exp, training
    /// tickets, skip tickets, then items. The order matters, because the reward preview keeps only
    /// the first card. Entries with zero or an unknown item ID add no card.
    /// </summary>
    private void SetRewardList(GameObject parentRoot)
    {
        float scale = 0.9f;
        NGUITools.RemoveAllChild(parentRoot);

        RowDataContainer.StageItem.DataSegment stageItem = TableManager.GetStageItemByStageID(SelectStageData.StageID);

        for (int i = 0; i < stageItem.SoulStone.Length; i++)
        {
            if (stageItem.SoulStone[i] != 0)
            {
                LDCharacterProperty soulStoneData = new LDCharacterProperty(stageItem.SoulStone[i]);
                if (null != soulStoneData)
                {
                    GameObject itemGo = NGUITools.AddChild(parentRoot, itemPref);
                    itemGo.GetComponent<Common_Item>().SetSoulStoneData(soulStoneData);
                    UIEventListener.Get(itemGo).onPress = Common_Item.AssetInfoOnPress;
                    itemGo.transform.localScale = Vector3.one * scale;
                    // The name labels of soul stone, gold and item cards are set to white; exp and
                    // ticket cards keep the prefab colour.
                    itemGo.transform.FindChild("ItemRoot").FindChild("ItemBigNameGroup").FindChild("ItemBigNameLabel").GetComponent<UILabel>().color = Color.white;
                }
            }
        }
        if (stageItem.Gold != 0)
        {
            GameObject itemGo = NGUITools.AddChild(parentRoot, itemPref);
            itemGo.GetComponent<Common_Item>().SetGold(stageItem.Gold);
            itemGo.transform.localScale = Vector3.one * scale;
            UIEventListener.Get(itemGo).onPress = Common_Item.AssetInfoOnPress;
            itemGo.transform.FindChild("ItemRoot").FindChild("ItemBigNameGroup").FindChild("ItemBigNameLabel").GetComponent<UILabel>().color = Color.white;
        }
        if (stageItem.Exp != 0)
        {
            GameObject itemGo = NGUITools.AddChild(parentRoot, itemPref);
            itemGo.GetComponent<Common_Item>().SetExp(stageItem.Exp);
            itemGo.transform.localScale = Vector3.one * scale;
            UIEventListener.Get(itemGo).onPress = Common_Item.AssetInfoOnPress;
        }
        if (stageItem.TrainingTicket != 0)
        {
            GameObject itemGo = NGUITools.AddChild(parentRoot, itemPref);
            itemGo.GetComponent<Common_Item>().SetCurrency((int)TableManager.CURRENCY_INDEX.TRAINING_TICKET, (int)stageItem.TrainingTicket, 0, ICON_SPRITE_SIZE.SMALL_SPRITE);
            itemGo.transform.localScale = Vector3.one * scale;
            UIEventListener.Get(itemGo).onPress = Common_Item.AssetInfoOnPress;
        }
        if (stageItem.SkipTicket != 0)
        {
            GameObject itemGo = NGUITools.AddChild(parentRoot, itemPref);
            itemGo.GetComponent<Common_Item>().SetCurrency((int)TableManager.CURRENCY_INDEX.SKIP_TICKET, (int)stageItem.SkipTicket, 0, ICON_SPRITE_SIZE.SMALL_SPRITE);
            itemGo.transform.localScale = Vector3.one * scale;
            UIEventListener.Get(itemGo).onPress = Common_Item.AssetInfoOnPress;
        }

        for (int i = 0; i < stageItem.Item.Length; i++)
        {
            if (stageItem.Item[i] != 0)
            {
                RowDataContainer.ItemList.DataSegment items = TableManager.GetItemListByItemID(stageItem.Item[i]);
                if (items != null)
                {
                    GameObject itemGo = NGUITools.AddChild(parentRoot, itemPref);
                    itemGo.GetComponent<Common_Item>().SetItemData(items);
                    itemGo.transform.localScale = Vector3.one * scale;
                    UIEventListener.Get(itemGo).onPress = Common_Item.AssetInfoOnPress;
                    itemGo.transform.FindChild("ItemRoot").FindChild("ItemBigNameGroup").FindChild("ItemBigNameLabel").GetComponent<UILabel>().color = Color.white;
                }
            }
        }

        // The extra reward info is shown only when the player has no stage record for this dungeon
        // and order, and both icon and name are non-empty and not "0". It is hidden first so that
        // a stage without this info does not keep the previous one.
        AchieveRewardGroup.SetActive(false);
        WELVAVEX.Dungeon.Stage stage = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(SelectDungeonData.DungeonID, SelectStageData.StageOrder);
        // 보상받지 않은 경우
        if (stage == null
            && !string.IsNullOrEmpty(SelectStageData.Reward_Info_Icon) && SelectStageData.Reward_Info_Icon != "0"
            && !string.IsNullOrEmpty(SelectStageData.Reward_Info_Name) && SelectStageData.Reward_Info_Name != "0")
        {
            AchieveRewardGroup.SetActive(true);
            AchieveRewardLabel.text = LDStringParser.Format(SelectStageData.Reward_Info_Name);
            Singleton<GameManager>.instance.UIManager.SetIcon(AchieveRewardIcon, SelectStageData.Reward_Info_Icon);
        }

        // This always lays out the expanded reward grid, even when parentRoot is the preview root.
        listGridArr[ListType.REWARD].Reposition();
        listScrollViewArr[ListType.REWARD].ResetPosition();
    }

    /// <summary>
    /// One enemy card per appearance row, scaled to 0.7 of the prefab's own scale rather than to an
    /// absolute value.
    /// </summary>
    private void SetMonsterList()
    {
        Util.RemoveAllChild(listGridArr[ListType.ENEMY].gameObject, false);

        RowDataContainer.LinkInfo.DataSegment[] appearInfos = TableManager.GetLikInfosByStageID_AppearInfo(SelectStageData.StageID);

        for (int i = 0; i < appearInfos.Length; i++)
        {
            GameObject cardGo = NGUITools.AddChild(listGridArr[ListType.ENEMY].gameObject, characterPref);
            cardGo.GetComponent<Common_Character>().SetAppearInfo(appearInfos[i]);
            cardGo.transform.localScale = cardGo.transform.localScale * 0.7f;
            UIEventListener.Get(cardGo).onPress = cardGo.GetComponent<Common_Character>().CharInfoOnPress;
        }

        listGridArr[ListType.ENEMY].Reposition();
    }

    /// <summary>
    /// Builds a one-card preview under the section's "SingleRoot" child after clearing it.
    /// </summary>
    private void SetSingle(int type)
    {
        GameObject singleRoot = singleArr[type].transform.Find("SingleRoot").gameObject;
        Util.RemoveAllChild(singleRoot, false);

        switch (type)
        {
            case ListType.MY_TEAM:
                GameObject cardGo = NGUITools.AddChild(singleRoot, characterPref);
                cardGo.GetComponent<Common_Character>().SetTouchEmpty(0);
                cardGo.transform.localScale = Vector3.one * 0.65f;
                // 1.0 스케일 기준이여서 캐릭터 카드랑 크기가 안맞아서 이렇게 조절 해줌
                cardGo.GetComponent<Common_Character>().touchEmptyGroup.transform.FindChild("CharacterBackgroundSprite").localScale = Vector3.one * 1.15f;
                cardGo.GetComponent<Common_Character>().emptyGroup.transform.FindChild("CharacterBackgroundSprite").localScale = Vector3.one * 1.15f;
                UIEventListener.Get(cardGo).onClick = SelectCharacterCard;

                List<WELVAVEX.Character> selectCharacterDataList = Singleton<GameManager>.instance.GamedataManager.GetSelectCharaterTeam(SelectDungeonData, SelectStageData);
                // The comparator compares y's strength to x's, so the list ends up sorted
                // strongest first: strengths 100 and 250 put the 250 character at index 0.
                // Strength is computed again on every comparison.
                selectCharacterDataList.Sort((WELVAVEX.Character x, WELVAVEX.Character y) =>
                {
                    int opponentStrength = 0;
                    LDCharacterProperty opponentProperty = new LDCharacterProperty(x.charGrp, x.grade, x.costume.id);
                    LDPawnStatInfo opponentStatInfo = CharacterGenerator.GenerateStatInfo(opponentProperty, x, 0);
                    opponentStrength = Util.GetCharacterStatStrength(x, opponentProperty, opponentStatInfo);

                    LDCharacterProperty myProperty = new LDCharacterProperty(y.charGrp, y.grade, y.costume.id);
                    LDPawnStatInfo myStatInfo = CharacterGenerator.GenerateStatInfo(myProperty, y, 0);
                    int myStrength = Util.GetCharacterStatStrength(y, myProperty, myStatInfo);

                    return myStrength.CompareTo(opponentStrength);
                });

                // Only the strongest member is shown; with an empty team the card stays
                // touch-empty, and its click plays only the button sound.
                if (selectCharacterDataList.Count > 0)
                {
                    StageAttributeInfo stageAttributeInfo = new StageAttributeInfo();
                    stageAttributeInfo.multiAttribute = Util.IsMultiAttributeTankerDealer(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData());
                    stageAttributeInfo.tankerAttribute = Util.GetAttributeRelationBit(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData(), CHARACTER_TYPE_CLASS.TANKER);
                    stageAttributeInfo.dealerAttribute = Util.GetAttributeRelationBit(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData(), CHARACTER_TYPE_CLASS.DEALER);

                    cardGo.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(selectCharacterDataList[0]);
                    cardGo.GetComponent<Common_Character>().SetAttributeRelation(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData(), stageAttributeInfo);
                    cardGo.GetComponent<ExtraObjectScript>().data = selectCharacterDataList[0];
                    UIEventListener.Get(cardGo).onPress = cardGo.GetComponent<Common_Character>().CharInfoOnPress;
                }
                else
                {
                    cardGo.GetComponent<Common_Character>().SetTouchEmpty(0);
                    cardGo.GetComponent<ExtraObjectScript>().data = null;
                }
                break;
            case ListType.REWARD:
                // Builds the full reward list into the preview, then trims it to the first card,
                // which is the first soul stone if there is one, otherwise gold, and so on.
                SetRewardList(singleRoot);

                UIGrid grid = singleRoot.GetComponent<UIGrid>();
                // DestroyImmediate is needed here: Destroy waits until the end of the frame, so
                // the child count would not drop and this loop would never end.
                while (grid.GetChildList().Count > 1)
                {
                    GameObject.DestroyImmediate(grid.GetChild(1).gameObject);
                }

                break;
            case ListType.ENEMY:
                // Copied into a list so that sorting does not reorder the array returned by the
                // table lookup.
                List<RowDataContainer.LinkInfo.DataSegment> enemyList = new List<RowDataContainer.LinkInfo.DataSegment>(TableManager.GetLikInfosByStageID_AppearInfo(SelectStageData.StageID));

                // Sorted by rank, highest first, so ranks 3, 5 and 1 show the rank-5 monster; a
                // stage with no appearances leaves the preview empty.
                enemyList.Sort((RowDataContainer.LinkInfo.DataSegment x, RowDataContainer.LinkInfo.DataSegment y) =>
                {
                    return y.Monster_Rank.CompareTo(x.Monster_Rank);
                });

                if (enemyList.Count > 0)
                {
                    GameObject enemyCharGo = NGUITools.AddChild(singleRoot, characterPref);
                    enemyCharGo.GetComponent<Common_Character>().SetAppearInfo(enemyList[0]);
                    enemyCharGo.transform.localScale = enemyCharGo.transform.localScale * 0.7f;
                    UIEventListener.Get(enemyCharGo).onPress = enemyCharGo.GetComponent<Common_Character>().CharInfoOnPress;
                }
                break;
        }
    }

    /// <summary>
    /// The escape key closes the panel the same way the close button does.
    /// </summary>
    public override void OnEscape()
    {
        CloseClick();
    }

    /// <summary>
    /// Refreshes the buttons on a one-second throttle every frame, and for daily, ancient, sparring
    /// and world boss dungeons clears bUpdate once server time passes the reset date plus one day.
    /// </summary>
    void Update()
    {
        UpdateButton();
        if (bUpdate == true)
        {
            if (SelectDungeonData.Type == (long)TableManager.DUNGEON_TYPE.DAILY_STAGE ||
            SelectDungeonData.Type == (long)TableManager.DUNGEON_TYPE.ANCIENT_DUNGEON ||
            SelectDungeonData.Type == (long)TableManager.DUNGEON_TYPE.HERO_SPARE_RING ||
            SelectDungeonData.Type == (long)TableManager.DUNGEON_TYPE.WORLD_BOSS)
            {
                if (Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) < Singleton<GameManager>.instance.NetdataManager.GetServerTime())
                {
                    bUpdate = false;
                }
            }
        }
    }

    /// <summary>
    /// Time.time 3.2 with a last refresh at 2.1 gives 1.1, which is more than 1.0, so the buttons
    /// are rebuilt and the timer restarts.
    /// </summary>
    private void UpdateButton()
    {
        if (Time.time - LastUpdateTime > 1.0f)
        {
            LastUpdateTime = Time.time;
            SetButtonGroup();
        }
    }

    /// <summary>
    /// Only plays the button sound; filled cards get their info behaviour from the onPress handler
    /// instead.
    /// </summary>
    private void SelectCharacterCard(GameObject go)
    {
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
    }

    /// <summary>
    /// Shows each arrow only if the neighbouring stage exists and Util.EnterAbleStageCheck accepts
    /// it. At the first stage of a normal dungeon, the previous target is the last stage of dungeon
    /// DungeonID - 1: from dungeon 4, stage 1 that is dungeon 3, stage MaxStageCount(3). If that
    /// dungeon is missing, the result of the lookup in the same dungeon stands.
    /// </summary>
    private void SetPrevNextStageButton()
    {
        // Check Prev Stage
        RowDataContainer.StageInfo.DataSegment prevStage = TableManager.GetStageInfoByDungeonIDStageOrder(SelectStageData.DungeonID, SelectStageData.StageOrder - 1);
        // True means the stage exists and is enterable, and that is when the
        // button is shown.
        bool prevStageEnterable = (prevStage != null) && Util.EnterAbleStageCheck(prevStage);
        if (SelectDungeonData.Type == (int)TableManager.DUNGEON_TYPE.NORMAL
            && SelectStageData.StageOrder == (long)TableManager.NORMAL_DUNGEON_FIX_VALUE.STAGE_FIRST)
        {
            // 이전 던전이 존재하는지 체크하자
            RowDataContainer.DungeonInfo.DataSegment prevDungeon = TableManager.GetDungeonInfoByDungeonID(SelectStageData.DungeonID - 1);
            if (prevDungeon != null)
            {
                prevStage = TableManager.GetStageInfoByDungeonIDStageOrder(SelectStageData.DungeonID - 1, Util.MaxStageCount(SelectStageData.DungeonID - 1));
                prevStageEnterable = (prevStage != null) && Util.EnterAbleStageCheck(prevStage);
            }
        }
        prevButton.SetActive(prevStageEnterable);

        // Check Next Stage
        RowDataContainer.StageInfo.DataSegment nextStage = TableManager.GetStageInfoByDungeonIDStageOrder(SelectStageData.DungeonID, SelectStageData.StageOrder + 1);
        bool nextStageEnterable = (nextStage != null) && Util.EnterAbleStageCheck(nextStage);

        // At the last stage of a normal dungeon that has a next dungeon, the target becomes stage
        // 1 of DungeonID + 1.
        if (SelectDungeonData.Type == (long)TableManager.DUNGEON_TYPE.NORMAL
            && Util.MaxStageCount(SelectStageData.DungeonID) == SelectStageData.StageOrder
            && Util.GetNextDungeonID(SelectStageData.DungeonID) != long.MinValue)
        {
            nextStage = TableManager.GetStageInfoByDungeonIDStageOrder(SelectStageData.DungeonID + 1, 1);
            nextStageEnterable = (nextStage != null) && Util.EnterAbleStageCheck(nextStage);
        }
        nextButton.SetActive(nextStageEnterable);
    }

    /// <summary>
    /// Clears the button group before rebuilding, since ShowStageMapEnterPanel creates the buttons
    /// again. The target is found the same way as in SetPrevNextStageButton, but without the
    /// enterable check; that check only decides whether the button is visible.
    /// </summary>
    private void SelectPrevStageButton(GameObject go)
    {
        Util.RemoveAllChild(buttonGroup.gameObject, false);

        RowDataContainer.StageInfo.DataSegment prevStage = TableManager.GetStageInfoByDungeonIDStageOrder(SelectStageData.DungeonID, SelectStageData.StageOrder - 1);
        if (prevStage != null)
        {
            ShowStageMapEnterPanel(prevStage);
        }
        else
        {
            if (SelectDungeonData.Type == (long)TableManager.DUNGEON_TYPE.NORMAL
            && SelectStageData.StageOrder == (long)TableManager.NORMAL_DUNGEON_FIX_VALUE.STAGE_FIRST)
            {
                // 이전 던전이 존재하는지 체크하자
                prevStage = TableManager.GetStageInfoByDungeonIDStageOrder(SelectStageData.DungeonID - 1, Util.MaxStageCount(SelectStageData.DungeonID - 1));
                if (prevStage != null)
                {
                    ShowStageMapEnterPanel(prevStage);

                    // Keeps the stage map panel's selection in step when the move crosses into
                    // another dungeon, but only if that panel is open.
                    if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.STAGE_MAP_PANEL) != null)
                        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.STAGE_MAP_PANEL).GetComponent<StagePanel>().SelectPreStage();
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as the previous-stage handler: order + 1 in the same dungeon first, then stage
    /// 1 of the next dungeon ID from the last stage of a normal dungeon.
    /// </summary>
    private void SelectNextStageButton(GameObject go)
    {
        Util.RemoveAllChild(buttonGroup.gameObject, false);

        RowDataContainer.StageInfo.DataSegment nextStage = TableManager.GetStageInfoByDungeonIDStageOrder(SelectStageData.DungeonID, SelectStageData.StageOrder + 1);
        if (nextStage != null)
        {
            ShowStageMapEnterPanel(nextStage);
        }
        else
        {
            if (SelectDungeonData.Type == (long)TableManager.DUNGEON_TYPE.NORMAL
                && Util.MaxStageCount(SelectStageData.DungeonID) == SelectStageData.StageOrder)
            {
                nextStage = TableManager.GetStageInfoByDungeonIDStageOrder(SelectStageData.DungeonID + 1, 1);
                if (nextStage != null)
                {
                    ShowStageMapEnterPanel(nextStage);

                    if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.STAGE_MAP_PANEL) != null)
                        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.STAGE_MAP_PANEL).GetComponent<StagePanel>().SelectNextStage();
                }
            }
        }
    }

    /// <summary>
    /// Creates the auto, enter and skip buttons from the commonCurrencyButton template with their
    /// callbacks, and scales the template by 1.15. Update calls this about once per second, and the
    /// navigation handlers clear the group before it runs.
    /// </summary>
    private void SetButtonGroup()
    {
        Util.CreateStageAutoButton(buttonGroup.gameObject, commonCurrencyButton, SelectStageData, SelectAutoPlay);
        Util.CreateStageEnterButton(buttonGroup.gameObject, commonCurrencyButton, SelectStageData, SelectEnter);
        Util.CreateStageSkipButton(buttonGroup.gameObject, commonCurrencyButton, SelectStageData, SelectSkip, SelectMultiSkip);
        commonCurrencyButton.transform.localScale = Vector2.one * 1.15f;
        buttonGroup.Reposition();
    }

    /// <summary>
    /// Sets the selection again before opening team selection, so auto play starts with this
    /// panel's stage even after navigation.
    /// </summary>
    private void SelectAutoPlay(GameObject go)
    {
        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(SelectDungeonData);
        Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(SelectStageData);

        GameObject teamSelectPanel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);
        teamSelectPanel.GetComponent<TeamSelectPanel>().SelectAutoPlay(null);
    }

    /// <summary>
    /// The team is read when the button is clicked, and GameStart runs only through the callback
    /// that CheckStart receives.
    /// </summary>
    public void SelectEnter(GameObject go)
    {
        List<WELVAVEX.Character> SelectCharacterDataList = Singleton<GameManager>.instance.GamedataManager.GetSelectCharaterTeam(SelectDungeonData, SelectStageData);
        Singleton<GameManager>.instance.GamedataManager.CheckStart(delegate () {
            Singleton<GameManager>.instance.GamedataManager.GameStart(SelectCharacterDataList);
        }, SelectCharacterDataList);
    }

    /// <summary>
    /// Type 4001 skips CheckStart; it shows a message when the team is empty and otherwise starts
    /// directly. Every other type goes through CheckStart, like SelectEnter.
    /// </summary>
    private void SelectStraight(GameObject go)
    {
        List<WELVAVEX.Character> SelectCharacterDataList = Singleton<GameManager>.instance.GamedataManager.GetSelectCharaterTeam(SelectDungeonData, SelectStageData);
        if (SelectDungeonData.Type == 4001)
        {
            if (SelectCharacterDataList.Count == 0)
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Addable_Character_2");
            }
            else
            {
                Singleton<GameManager>.instance.GamedataManager.StraightGameStart(SelectCharacterDataList);
            }
        }
        else
        {
            Singleton<GameManager>.instance.GamedataManager.CheckStart(delegate () {
                Singleton<GameManager>.instance.GamedataManager.StraightGameStart(SelectCharacterDataList);
            }, SelectCharacterDataList);
        }
    }

    /// <summary>
    /// The purchase sound plays right after StartSkip is called, whatever that call does.
    /// </summary>
    private void SelectSkip(GameObject go)
    {
        List<WELVAVEX.Character> SelectCharacterDataList = Singleton<GameManager>.instance.GamedataManager.GetSelectCharaterTeam(SelectDungeonData, SelectStageData);
        Singleton<GameManager>.instance.GamedataManager.StartSkip(SelectCharacterDataList);
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Buy_Reward]);
    }

    /// <summary>
    /// Same as SelectSkip, but starts several skips through StartMultiSkip.
    /// </summary>
    private void SelectMultiSkip(GameObject go)
    {
        List<WELVAVEX.Character> SelectCharacterDataList = Singleton<GameManager>.instance.GamedataManager.GetSelectCharaterTeam(SelectDungeonData, SelectStageData);
        Singleton<GameManager>.instance.GamedataManager.StartMultiSkip(SelectCharacterDataList);
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Buy_Reward]);
    }

    /// <summary>
    /// Sets the selection first, so the team select panel works on the stage shown now and not on
    /// the one the panel opened with.
    /// </summary>
    private void SelectTeamSelectPanel(GameObject go)
    {
        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(SelectDungeonData);
        Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(SelectStageData);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);
    }

    /// <summary>
    /// Opens the help popup whose story text SetStoryLongButtonSetting set last.
    /// </summary>
    private void SelectLongStoryPopupPanel(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowHelpPopup(29);
    }
}
