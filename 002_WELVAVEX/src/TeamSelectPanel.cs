/*
 * Drives the team-selection screen shown before entering a dungeon or stage, and switches
 * behaviour on the type of the last selected dungeon. The panel keeps the chosen team in
 * TeamCharInfoList and mirrors it three ways: into a fixed row of team slots, into 3D models
 * parented under per-position roots, and into a scrollable, recycled list of all characters with
 * team members moved to the front. For multi-team PvP, TempMultiPvPTeam holds every team as lists
 * of character group ids; the active team is copied back into it before switching teams, saving or
 * entering. Buttons for auto play, enter, skip and defence saving are rebuilt through Util
 * helpers, refreshed once a second and again on registered events. Init must run first, because it
 * resolves the dungeon data and the multi-team dictionary that every later method reads.
 */
using System.Collections.Generic;
using WELVAVEX;
using System;
using TextInterpretor;
using System.Linq;
using UnityEngine;

/// <summary>
/// Panel component that owns the chosen team and the UI that edits it; its state lives only in its
/// own fields plus calls into GameManager's data managers.
/// </summary>
public class TeamSelectPanel : BasePanel
{
    // 팀 속성 정보
    public GameObject AttributeGroup;

    // 팀 정보 Group
    public GameObject InfoMyTeamBPGroup;
    public GameObject InfoEnemyTeamBPGroup;
    public GameObject InfoTeamNumberGroup;

    // 팀 정보
    public UIGrid TeamCharacterGrid;
    public GameObject CommonCharacterPref;

    // PopupList
    public UIPanel PopupListPanel;
    public UIPopupList AttributePopupList;
    public UIPopupList PositionPopupList;
    public UIPopupList Sort4PopupList;

    // 캐릭터 리스트 정보
    private ATTRIBUTE SortTypeAttribute;
    private CHARACTER_POSITION SortTypePosition;
    private SortOptionType4 SortType4;
    public UIScrollView CharacterScrollView;
    public EFUIWrapContent CharacterWrapContent;
    private List<WELVAVEX.Character> WrapCharacterInfoList;

    // 선택한 팀 캐릭터가 넣어지는 곳
    public GameObject[] Character3DRoot;

    public GameObject Common3DCharacterPref;

    // 캐릭터 리스트 버튼
    public GameObject CharacterListButton;

    // 팀 초기화 버튼
    public GameObject ClearTeamButton;

    // 버튼 그룹 부모
    public UITable buttonGroup;

    public GameObject commonCurrencyButton;

    // 불멸의 격전 단계 버튼
    public GameObject StepPopupButton;

    [HideInInspector]
    public RowDataContainer.StageInfo.DataSegment SelectStageData;
    [HideInInspector]
    public RowDataContainer.DungeonInfo.DataSegment SelectDungeonData;

    /// <summary>
    /// Current team in slot order, at most five characters; every view on this panel is rebuilt
    /// from this list.
    /// </summary>
    private List<WELVAVEX.Character> TeamCharInfoList = new List<WELVAVEX.Character>();
    StageAttributeInfo stageAttributeInfo = new StageAttributeInfo();

    /// <summary>
    /// Cleared once the daily-reset check in Update has fired, so later frames skip that check.
    /// </summary>
    bool bUpdate = true;

    /// <summary>
    /// Scratch counts of team members per position, rebuilt on each add in SelectCharacterByList.
    /// </summary>
    Dictionary<int, int> posSumDic = new Dictionary<int, int>();

    /// <summary>
    /// Team index (1 to 3) mapped to the character group ids in that team; set only for multi PvP,
    /// otherwise left null.
    /// </summary>
    private Dictionary<int, List<int>> TempMultiPvPTeam;

    /// <summary>
    /// Scratch lists reused by Set3DCharacter: models to destroy and models that currently exist
    /// under the 3D roots.
    /// </summary>
    private List<GameObject> destroyObjList = new List<GameObject>();
    private List<Common_3dCharacter> common3DList = new List<Common_3dCharacter>();

    /// <summary>
    /// Chosen jump step for the boss-challenge dungeon: -1 means not computed yet, 0 means no jump,
    /// any other value is a goods ID picked as the step.
    /// </summary>
    private int changeImmortalJumpStep = -1;

    /// <summary>
    /// Reads the last selected dungeon and stage once and caches them; every later type check in
    /// this panel depends on these two fields.
    /// </summary>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // Both fields come from the same last-selected record, so dungeon and stage always match.
        SelectDungeonData = GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
        SelectStageData = GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

        // 참가 캐릭터 리스트
        UIEventListener.Get(CharacterListButton).onClick = (GameObject go) =>
        {
            CharacterListPanel.InitIsOnSortList();

            if(ContentOpenManager.IsUseableContennt(1004, true))
                GameManager.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL);
        };

        UIEventListener.Get(ClearTeamButton).onClick = SelectClearTeam;
        // The clear-team button is shown only for the stage and gold-currency dungeon types.
        ClearTeamButton.SetActive(SelectDungeonData.Type == (int)DUNGEON_TYPE.STAGE || SelectDungeonData.Type == (int)DUNGEON_TYPE.CURRENCY_GOLD);

        // 팀 속성 정보
        AttributeGroup.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 3;
        // Precomputes the stage's attribute relations for tankers and dealers once; every slot and
        // list item reuses this object to show advantage marks.
        stageAttributeInfo.multiAttribute = Util.IsMultiAttributeTankerDealer(GameManager.instance.GamedataManager.GetLastSelectDungeonStageData());
        stageAttributeInfo.tankerAttribute = Util.GetAttributeRelationBit(GameManager.instance.GamedataManager.GetLastSelectDungeonStageData(), CHARACTER_TYPE_CLASS.TANKER);
        stageAttributeInfo.dealerAttribute = Util.GetAttributeRelationBit(GameManager.instance.GamedataManager.GetLastSelectDungeonStageData(), CHARACTER_TYPE_CLASS.DEALER);

        // Labels the three team tabs; only the Off tab gets a click handler, since the On tab
        // marks the team already selected.
        for (int i = 1; i <= 3; i++)
        {
            InfoTeamNumberGroup.transform.Find(i + "_On").Find("TeamLabel").GetComponent<UILabel>().text = i + TableManager.ParseUICode("Hall_of_Victory_UI_01");
            InfoTeamNumberGroup.transform.Find(i + "_Off").Find("TeamLabel").GetComponent<UILabel>().text = i + TableManager.ParseUICode("Hall_of_Victory_UI_01");

            UIEventListener.Get(InfoTeamNumberGroup.transform.Find(i + "_Off").gameObject).onClick = SelectTeamChange;
        }

        // Defence team is edited when no opponent is chosen in the multi PvP ready panel,
        // otherwise the attack team; the dictionary returned is then edited in place by this
        // panel.
        if (GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.MULTI_PVP)
        {
            if (MultiPVPReadyPanel.selectPVPMember == null)
                TempMultiPvPTeam = GameManager.instance.NetdataManager.GetMultiPvPDefenceTeamDic();
            else
                TempMultiPvPTeam = GameManager.instance.NetdataManager.GetMultiPvPAttackTeamDic();
        }

        ShowTeamSelectPanel();
    }

    /// <summary>
    /// Rebuilds everything from scratch; also used after a multi PvP team switch, so
    /// TeamCharInfoList is cleared before it is refilled.
    /// </summary>
    void ShowTeamSelectPanel()
    {
        TeamCharInfoList.Clear();

        // 팀 정보
        if (GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.MULTI_PVP)
        {
            // In multi PvP the team comes from the temp dictionary, turning each stored group id
            // into a character object; the selected team index must be a key of the dictionary.
            int TeamNum = GameManager.instance.GamedataManager.GetSelectMultiPVPTeamIndex();
            for (int i = 0; i < TempMultiPvPTeam[TeamNum].Count; i++)
            {
                TeamCharInfoList.Add(GameManager.instance.NetdataManager.GetCharacter(TempMultiPvPTeam[TeamNum][i]));
            }
        }
        else
        {
            // Other dungeon types load the team saved for this dungeon and stage.
            TeamCharInfoList.AddRange(GameManager.instance.GamedataManager.GetSelectCharaterTeam(SelectDungeonData, SelectStageData).ToArray());
        }

        // Order matters: the team list must be filled before the 3D models, slots and character
        // list read it.
        SetAttributeGroup();

        Set3DCharacter(TeamCharInfoList);
        SetButtonGroup();
        UpdateTeamChracterList();

        // 캐릭터 리스트
        InitPopupList();
        UpdateCharacterList();

    }

    /// <summary>
    /// Event handlers are registered here and removed in Destroy, so the pair must stay in sync.
    /// </summary>
    public override void Start()
    {
        base.Start();
        EventListener.RegistEvent(ChangeStepValue);
        EventListener.RegistEvent(UpdateEFTowerEnterBuy);
        EventListener.RegistEvent(SetEnterLabel);
    }

    public override void Destroy()
    {
        base.Destroy();
        EventListener.RemoveEvent(ChangeStepValue);
        EventListener.RemoveEvent(UpdateEFTowerEnterBuy);
        EventListener.RemoveEvent(SetEnterLabel);
    }

    /// <summary>
    /// UpdateButton runs every frame before the early return, so the one-second button refresh
    /// keeps going even after bUpdate is cleared.
    /// </summary>
    void Update()
    {
        UpdateButton();

        if (!bUpdate)
            return;

        // Only the four currency dungeon types check the reset date; once server time passes the
        // reset date plus one day, the check is switched off for later frames.
        if (SelectDungeonData.Type == (int)DUNGEON_TYPE.CURRENCY_GOLD ||
            SelectDungeonData.Type == (int)DUNGEON_TYPE.CURRENCY_JEWELRY ||
            SelectDungeonData.Type == (int)DUNGEON_TYPE.CURRENCY_ORB ||
            SelectDungeonData.Type == (int)DUNGEON_TYPE.CURRENCY_SOULSTONE)
        {
            if (GameManager.instance.NetdataManager.GetResetDate().AddDays(1) < GameManager.instance.NetdataManager.GetServerTime())
            {
                bUpdate = false;
                return;
            }
        }
    }

    #region UpdateButton

    /// <summary>
    /// Time of the last button refresh, in Unity's Time.time seconds.
    /// </summary>
    float LastUpdateTime = 0.0f;
    /// <summary>
    /// Throttles button refresh to once per second: with LastUpdateTime 10.2, a frame at 11.0 skips
    /// and a frame at 11.3 refreshes and stores 11.3.
    /// </summary>
    void UpdateButton()
    {
        if (Time.time - LastUpdateTime > 1.0f)
        {
            LastUpdateTime = Time.time;

            // 시간제 버튼 업데이트
            UpdateCreateStageButton();
        }

    }

    #endregion

    #region Character List

    /// <summary>
    /// Fills the three sort dropdowns; the first item of each is the "all" choice, so an item's
    /// index equals the enum value it selects.
    /// </summary>
    void InitPopupList()
    {
        PopupListPanel.depth += 10;
        AttributePopupList.onSelectionChange = ChangeSortOptionByAttribute;
        PositionPopupList.onSelectionChange = ChangeSortOptionByPostion;
        Sort4PopupList.onSelectionChange = ChangeSortOptionBySort4;

        AttributePopupList.Clear();
        AttributePopupList.AddItem(TableManager.ParseUICode("Hall_of_Victory_UI_14"));
        // Indices 1 to 6 add one entry per attribute value, after the "all" entry at index 0.
        for (int i = 1; i < 7; i++)
        {
            AttributePopupList.AddItem(Util.GetAttriduteString((ATTRIBUTE)i));
        }

        PositionPopupList.Clear();
        PositionPopupList.AddItem(TableManager.ParseUICode("Battle_Enter_UI_05"));
        // Positions 1 to 3 follow the "all" entry at index 0.
        for (int i = 1; i < 4; i++)
        {
            PositionPopupList.AddItem(Util.GetPositionString((CHARACTER_POSITION)i));
        }

        Sort4PopupList.Clear();
        Sort4PopupList.AddItem(TableManager.ParseUICode("Battle_Enter_UI_09"));
        Sort4PopupList.AddItem(TableManager.ParseUICode("Battle_Enter_UI_10"));
        Sort4PopupList.AddItem(TableManager.ParseUICode("Battle_Enter_UI_11"));
        Sort4PopupList.AddItem(TableManager.ParseUICode("Battle_Enter_UI_12"));
        Sort4PopupList.AddItem(TableManager.ParseUICode("Battle_Enter_UI_13"));
        Sort4PopupList.AddItem(TableManager.ParseUICode("Battle_Enter_UI_14"));

        UpdatePopupList();
    }

    /// <summary>
    /// Shows the chosen filter as an icon on each dropdown; the NONE attribute and ALL position use
    /// fixed default sprites.
    /// </summary>
    void UpdatePopupList()
    {
        string attributeString = string.Empty;
        if (SortTypeAttribute == ATTRIBUTE.NONE)
            attributeString = "array_icon_01";
        else
            attributeString = Util.GetAttributeIconName(SortTypeAttribute);
        GameManager.instance.UIManager.SetIcon(AttributePopupList.transform.Find("Icon").GetComponent<UISprite>(), attributeString);

        string positionString = string.Empty;
        if (SortTypePosition == CHARACTER_POSITION.ALL)
            positionString = "array_icon_02";
        else
            positionString = Util.GetPositionIconSpriteName(SortTypePosition);
        GameManager.instance.UIManager.SetIcon(PositionPopupList.transform.Find("Icon").GetComponent<UISprite>(), positionString);
    }

    void ChangeSortOptionByAttribute(string val)
    {
        // The item's list index is cast straight to the enum, relying on the order built in
        // InitPopupList; passing true resets the scroll so the sorted list starts from its first
        // item.
        SortTypeAttribute = (ATTRIBUTE)AttributePopupList.items.IndexOf(val);
        UpdatePopupList();
        UpdateCharacterList(true);
    }

    void ChangeSortOptionByPostion(string val)
    {
        SortTypePosition = (CHARACTER_POSITION)PositionPopupList.items.IndexOf(val);
        UpdatePopupList();
        UpdateCharacterList(true);
    }

    void ChangeSortOptionBySort4(string val)
    {
        SortType4 = (SortOptionType4)Sort4PopupList.items.IndexOf(val);
        UpdatePopupList();
        UpdateCharacterList(true);
    }
    #endregion

    #region Team Character List

    /// <summary>
    /// Creates the team slot objects on the first call only, then fills slot i with team member i
    /// or marks it empty, and finally refreshes the 3D models and info labels.
    /// </summary>
    void UpdateTeamChracterList()
    {
        // Position.Count slots are created once; later calls reuse them through GetChild.
        if (TeamCharacterGrid.GetChildList().Count == 0)
        {
            for (int i = 0; i < (int)Position.Count; i++)
            {
                GameObject t = NGUITools.AddChild(TeamCharacterGrid.gameObject, CommonCharacterPref);
                t.transform.localScale = Vector3.one * 0.72f;
                t.GetComponent<Common_Character>().SetEmpty(i);
                UIEventListener.Get(t).onClick = SelectCharacterByTeam;
            }
        }

        // Filled slots get a press handler for character info and carry the character in
        // ExtraObjectScript; empty slots carry null, which SelectCharacterByTeam uses to ignore
        // clicks.
        for (int i = 0; i < (int)Position.Count; i++)
        {
            if (TeamCharInfoList.Count > i)
            {
                GameObject t = TeamCharacterGrid.GetChild(i).gameObject;
                t.GetComponent<Common_Character>().SetAttribute_Pos_Grade_BotInfo(TeamCharInfoList[i]);
                t.GetComponent<Common_Character>().SetAttributeRelation(GameManager.instance.GamedataManager.GetLastSelectDungeonStageData(), stageAttributeInfo);
                t.GetComponent<Common_Character>().emptyGroup.SetActive(true);
                t.GetComponent<ExtraObjectScript>().data = TeamCharInfoList[i];
                UIEventListener.Get(t).onPress = t.GetComponent<Common_Character>().CharInfoOnPress;
            }
            else
            {
                GameObject t = TeamCharacterGrid.GetChild(i).gameObject;
                t.GetComponent<Common_Character>().SetTouchEmpty(i);
                t.GetComponent<ExtraObjectScript>().data = null;
                UIEventListener.Get(t).onPress = null;
            }
            
        }

        Set3DCharacter(TeamCharInfoList);
        SetInfoGroup();
    }

    /// <summary>
    /// Shows team strength for the current team, then type-specific extras: team tabs for multi PvP
    /// and the enemy point label for PvP.
    /// </summary>
    void SetInfoGroup()
    {
        InfoMyTeamBPGroup.SetActive(false);
        InfoTeamNumberGroup.SetActive(false);

        InfoMyTeamBPGroup.SetActive(true);
        InfoMyTeamBPGroup.transform.Find("PointLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Battle_Point_2") + ": " + Util.GetTeamStrength(TeamCharInfoList).ToString() ;

        InfoEnemyTeamBPGroup.transform.Find("PointLabel").gameObject.SetActive(false);
        InfoEnemyTeamBPGroup.transform.Find("PointLabelBg").gameObject.SetActive(false);

        // In multi PvP only the selected team's On tab is active and the other teams show their
        // Off tab, whose click switches teams.
        switch (SelectDungeonData.Type)
        {
            case (int)DUNGEON_TYPE.MULTI_PVP:
                InfoTeamNumberGroup.SetActive(true);
                int TeamNum = GameManager.instance.GamedataManager.GetSelectMultiPVPTeamIndex();
                for (int i = 1; i <= 3; i++)
                {
                    InfoTeamNumberGroup.transform.Find(i + "_On").gameObject.SetActive(i == TeamNum);
                    InfoTeamNumberGroup.transform.Find(i + "_Off").gameObject.SetActive(!(i == TeamNum));
                }
                InfoTeamNumberGroup.GetComponent<UITable>().Reposition();
                break;
            case (int)DUNGEON_TYPE.PVP:
                InfoEnemyTeamBPGroup.transform.Find("PointLabel").gameObject.SetActive(true);
                InfoEnemyTeamBPGroup.transform.Find("PointLabelBg").gameObject.SetActive(true);
                break;
        }


    }

    /// <summary>
    /// Builds the list data and, on first use, the pool of recycled list items; isReposition
    /// scrolls back to the top after a sort change.
    /// </summary>
    void UpdateCharacterList(bool isReposition = false)
    {
        // -1 passes no attribute restriction; in multi PvP the attribute comes from a per-team
        // table key, for example team 2 reads "TEAMPVP_TEAM2_ATTRIBUTE".
        int PVPAttributeIndex = -1;

        if (SelectDungeonData.Type == (int)DUNGEON_TYPE.MULTI_PVP)
            PVPAttributeIndex = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM"
                + GameManager.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString() + "_ATTRIBUTE").Value;

        WrapCharacterInfoList = Util.SortCharacterInfo(SortTypeAttribute, SortTypePosition, SortType4, PVPAttributeIndex);
        
        // Team members are removed from the sorted list and reinserted at the front in team order,
        // so each character appears once and the team comes first.
        foreach (WELVAVEX.Character character in TeamCharInfoList)
        {
            WrapCharacterInfoList.Remove(character);
        }
        WrapCharacterInfoList.InsertRange(0, TeamCharInfoList);

        // No children yet means first use: the item callback is hooked and 30 pooled items are
        // created, which the wrap content reuses for any list length.
        int currentchildnum = CharacterWrapContent.transform.childCount;
        if (currentchildnum <= 0)
        {
            CharacterWrapContent.onInitializeItem = OnInitializeCharacterItem;

            for (int i = 0; i < 30; i++)
            {
                GameObject t = NGUITools.AddChild(CharacterWrapContent.gameObject, CommonCharacterPref);
                t.transform.localScale = Vector3.one * 0.6f;
                t.GetComponent<BoxCollider>().size = Variable.GetVector3(170f, 220f, 1f);
            }

            CharacterWrapContent.SetMinMaxIndex(WrapCharacterInfoList.Count);
            CharacterWrapContent.SortBasedOnScrollMovement();
        }
        // Runs on every call so the scroll bounds follow the list length, and visible items are
        // redrawn for the new data.
        CharacterWrapContent.SetMinMaxIndex(WrapCharacterInfoList.Count);
        CharacterWrapContent.UpdateChildren();

        // 리스트 정렬시 1번부터 보여지도록..
        if (isReposition)
        {
            CharacterWrapContent.SortBasedOnScrollMovement();
            CharacterWrapContent.ResetClipping();
        }
    }

    /// <summary>
    /// Called by the wrap content whenever a pooled item is bound to list position realIndex;
    /// positions past the end hide the item.
    /// </summary>
    public void OnInitializeCharacterItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (WrapCharacterInfoList.Count > realIndex)
        {
            go.SetActive(true);

            Common_Character t = go.GetComponent<Common_Character>();
            // The object is renamed to its list position.
            t.gameObject.name = realIndex.ToString();
            t.SetAttribute_Grade_BotInfo(WrapCharacterInfoList[realIndex]);
            t.SetAttributeRelation(GameManager.instance.GamedataManager.GetLastSelectDungeonStageData(), stageAttributeInfo);
            t.GetComponent<ExtraObjectScript>().data = WrapCharacterInfoList[realIndex];
            // Team members are marked selected in the list.
            if (TeamCharInfoList.Contains(WrapCharacterInfoList[realIndex]))
                t.SelectItem(true);

            RowDataContainer.Char_List.DataSegment charlist = TableManager.GetChar_ListByCharGroupIndex(WrapCharacterInfoList[realIndex].charGrp);
            // An unrecruited character with enough soul stones for its starting grade shows a
            // summon button, and a click on it sends the first-evolution request instead of
            // picking the character.
            if (WrapCharacterInfoList[realIndex].grade == (int)RECRUIT_STATE.NO_RECRUIT
                && WrapCharacterInfoList[realIndex].soulStone >= TableManager.GetEvolution_GradeByGrade(charlist.Start_Grade).GetSoulStone)
            {
                t.SetSpwanButton();

                UIEventListener.Get(t.gameObject).onClick = SelectCharacterSpwan;
            }
            else if (GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.MULTI_PVP)
            {
                // In multi PvP a character already in another team shows that team's number;
                // picking it moves it into the current team, because SelectCharacterByList removes
                // it from the other team.
                UIEventListener.Get(t.gameObject).onClick = SelectCharacterByList;
                int TeamNum = GetMultiPVPTeamIndexByTemp(WrapCharacterInfoList[realIndex].charGrp);
                if (TeamNum == -1 || TeamNum == GameManager.instance.GamedataManager.GetSelectMultiPVPTeamIndex())
                {
                }
                else
                {
                    UIEventListener.Get(t.gameObject).onClick = SelectCharacterByList;
                    t.OtherTeamGroup.SetActive(true);
                    t.OtherTeamLabel.text = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_18"),TeamNum.ToString());
                }
            }
            else
            {
                UIEventListener.Get(t.gameObject).onClick = SelectCharacterByList;
            }

            // Press and drag go to the item so it can show character info and still let the list
            // scroll.
            UIEventListener.Get(t.gameObject).onPress = t.CharInfoOnPress;
            UIEventListener.Get(t.gameObject).onDrag = t.CharInfoOnDrag;
        }
        else
        {
            go.SetActive(false);
        }
    }


    /// <summary>
    /// Finds the first team in the temp dictionary that holds the group id, or -1 when none does or
    /// when the dictionary is null outside multi PvP.
    /// </summary>
    int GetMultiPVPTeamIndexByTemp(int CharGrp)
    {
        if (TempMultiPvPTeam != null)
        {
            foreach (int Team in TempMultiPvPTeam.Keys)
            {
                for (int i = 0; i < TempMultiPvPTeam[Team].Count; i++)
                {
                    if (TempMultiPvPTeam[Team][i] == CharGrp)
                    {
                        return Team;
                    }
                }
            }
        }

        return -1;
    }

    #region 초월 정령 보스에서 1회 진급
    /// <summary>
    /// Sends the first-evolution request for the character bound to the clicked list item.
    /// </summary>
    void SelectCharacterSpwan(GameObject go)
    {
        NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[(int)SOUND_TYPE.SELECT_SOUND]);
        WELVAVEX.Character character = (WELVAVEX.Character)go.GetComponent<ExtraObjectScript>().data;

        // The request carries only the character group; the server's reply is handled in
        // FirstEvolutionCallback.
        var req = new EFCharacterEvol.Req();
        req.charGrp = character.charGrp;
        req.SetCallBack(FirstEvolutionCallback);
        GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    /// <summary>
    /// Stores the evolved character, queues it for the evolution effect, opens the character-get
    /// direction panel in summon mode, and rebuilds the list so the item leaves the summon state.
    /// </summary>
    void FirstEvolutionCallback(string data)
    {
        EFCharacterEvol.Ack ack = NJson.Decode<EFCharacterEvol.Ack>(data);
        GameManager.instance.NetdataManager.SetCharacter(ack.character);
        GameManager.instance.UIManager.AddEvolutionCharacter(ack.character);
        GameManager.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL,
                                                                                                                     new object[] { ack.character.charGrp, 0, CharacterGetDirectionPanel.TYPE.SUMMON}));
        UpdateCharacterList();
    }

    #endregion

    /// <summary>
    /// Clicking a filled team slot removes that character; empty slots carry null data and do
    /// nothing.
    /// </summary>
    public void SelectCharacterByTeam(GameObject go)
    {
        Character data = (Character)go.GetComponent<ExtraObjectScript>().data;
        // Empty slots return before any redraw.
        if (data == null)
        {
            return;
        }

        // In multi PvP the shrunken team is copied straight back into the temp dictionary before
        // the views are rebuilt.
        if (TeamCharInfoList.Contains(data))
        {
            NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[(int)SOUND_TYPE.SELECT_SOUND]);
            TeamCharInfoList.Remove(data);
            if (GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.MULTI_PVP)
            {
                SetTempMultiPvP();
            }

           
            UpdateTeamChracterList();
        }
        // Redraws visible list items so the removed character loses its selected mark.
        CharacterWrapContent.UpdateChildren();
    }

    //팀 리스트에 넣기
    void SelectCharacterByList(GameObject go)
    {
        // Adds or removes a character from the team. The team holds at most five, and at most
        // three of any one position, and stays grouped by position.
        Character data = (Character)go.GetComponent<ExtraObjectScript>().data;
        int Position = TableManager.GetChar_ListByCharGroupIndex(data.charGrp).Position;

        // A full team ignores new characters, but a click on a character already in it still
        // removes it.
        if (TeamCharInfoList.Count == 5 && !TeamCharInfoList.Contains(data))
        {
            return;
        }
        else if (TeamCharInfoList.Contains(data))
        {
            NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[(int)SOUND_TYPE.SELECT_SOUND]);
            TeamCharInfoList.Remove(data);
            UpdateTeamChracterList();
        }
        else
        {
            // The count here is always below five, since full teams returned above.
            if (TeamCharInfoList.Count != 5)
                NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[(int)SOUND_TYPE.SELECT_SOUND]);

            // 1. 빈곳에 넣기
            // posSumDic 초기화
            posSumDic.Clear();
            posSumDic.Add((int)CHARACTER_POSITION.THIRD, 0);
            posSumDic.Add((int)CHARACTER_POSITION.SECOND, 0);
            posSumDic.Add((int)CHARACTER_POSITION.FIRST, 0);

            // posSumDic에 추가
            for (int i = 0; i < TeamCharInfoList.Count; i++)
            {
                // Counts how many team members hold each position; the group's Position must be
                // one of the three keys added above.
                posSumDic[TableManager.GetChar_ListByCharGroupIndex(TeamCharInfoList[i].charGrp).Position] += 1;
            }

            // A fourth character of the same position is refused with a message, and the team is
            // left unchanged.
            if(posSumDic[Position] >= 3)
            {
                GameManager.instance.PopupManager.ShowMessageByCode("Position_Limit");
            }
            else
            {
                // The insert index is the running total of counts up to and including the new
                // character's key in the order the keys were added (third, second, first).
                // Example: one third and two first members, adding a second gives 1 + 0 = 1, so it
                // goes in at index 1 between them.
                int SumOfPos = 0;
                foreach (var pos in posSumDic.Keys)
                {
                    SumOfPos += posSumDic[pos];
                    if (pos == Position)
                    {
                        TeamCharInfoList.Insert(SumOfPos, data);

                        // In multi PvP the character is first taken out of any team that holds it,
                        // so it is never in two teams.
                        if (GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.MULTI_PVP)
                        {
                            foreach (int Team in TempMultiPvPTeam.Keys)
                            {
                                if (TempMultiPvPTeam[Team].Contains(data.charGrp))
                                {
                                    TempMultiPvPTeam[Team].Remove(data.charGrp);
                                }
                            }
                        }
                    }
                }

                UpdateTeamChracterList();
            }
        }

        // Runs after any change, so the temp dictionary matches the current team.
        if (GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.MULTI_PVP)
        {
            SetTempMultiPvP();
        }

        // Redraws visible list items so selected marks and other-team labels match the new team.
        CharacterWrapContent.UpdateChildren();
    }

    /// <summary>
    /// Overwrites the selected team's entry with the current team's group ids in slot order; it
    /// must run before the selected team index changes, or the edits would land in the wrong team.
    /// </summary>
    void SetTempMultiPvP()
    {
        if (GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.MULTI_PVP)
        {
            int TeamNum = GameManager.instance.GamedataManager.GetSelectMultiPVPTeamIndex();
            TempMultiPvPTeam[TeamNum].Clear();
            for (int i = 0; i < TeamCharInfoList.Count; i++)
            {
                TempMultiPvPTeam[TeamNum].Add(TeamCharInfoList[i].charGrp);
            }
        }
    }

    #endregion

    /// <summary>
    /// The attribute group is hidden when editing a PvP or multi PvP defence team, meaning no
    /// opponent is selected.
    /// </summary>
    void SetAttributeGroup()
    {
        AttributeGroup.SetActive(true);
        AttributeGroup.GetComponent<TeamSet_AttributeGroup>().ReSet();

        switch (SelectDungeonData.Type)
        {
            case (int)DUNGEON_TYPE.PVP:
                if (PVPReadyPanel.selectPVPMember == null)
                    AttributeGroup.SetActive(false);
                break;
            case (int)DUNGEON_TYPE.MULTI_PVP:
                if (MultiPVPReadyPanel.selectPVPMember == null)
                    AttributeGroup.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Syncs the 3D models with the team: models of characters no longer in the list are destroyed,
    /// existing ones are kept, and missing ones are created.
    /// </summary>
    void Set3DCharacter(List<WELVAVEX.Character> list)
    {
        // Both scratch lists are cleared first, because they persist between calls.
        destroyObjList.Clear();
        common3DList.Clear();

        // Gathers every existing model across all position roots.
        for (int i = 0; i < Character3DRoot.Length; i++)
        {
            UIGrid grid = Character3DRoot[i].GetComponent<UIGrid>();
            for (int j = 0; j < grid.GetChildList().Count; j++)
            {
                common3DList.Add(grid.GetChild(j).GetComponent<Common_3dCharacter>());
            }
        }

        // A model stays when its stored character is still in the list; all others are queued for
        // removal.
        for (int i = 0; i < common3DList.Count; i++)
        {
            if (list.Contains(common3DList[i].GetComponent<ExtraObjectScript>().data as Character))
                continue;

            destroyObjList.Add(common3DList[i].gameObject);
        }

        // Models are removed from common3DList before destruction, so the creation step below only
        // matches living models.
        for (int i = 0; i < destroyObjList.Count; i++)
        {
            common3DList.Remove(destroyObjList[i].GetComponent<Common_3dCharacter>());
            DestroyImmediate(destroyObjList[i]);
        }

        // Only the first Position.Count team members get models; any member already shown is
        // skipped.
        for (int i = 0; i < (int)Position.Count; i++)
        {
            if (list.Count > i)
            {
                bool isContains = false;
                for (int j = 0; j < common3DList.Count; j++)
                {
                    if (list[i] == common3DList[j].GetComponent<ExtraObjectScript>().data as Character)
                    {
                        isContains = true;
                        break;
                    }
                }

                if (!isContains)
                {
                    GameObject t = ResourceManager.LoadPrefap(Common3DCharacterPref);
                    t.GetComponent<Common_3dCharacter>().Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE_ANGLES_BACK, list[i].charGrp,
                                                                        list[i].grade, list[i].costume.id, list[i].level, list[i].spirit, null);
                    // The model's root is picked by the character property's position; Position is
                    // 1-based, so position 1 goes under Character3DRoot[0].
                    var req = new LDCharacterProperty(list[i].charGrp, list[i].grade, list[i].costume.id);
                    
                    Util.AttatchChild(t, Character3DRoot[req.Position - 1], Vector3.one * 0.5f);
                    t.GetComponent<ExtraObjectScript>().data = list[i];

                    UIEventListener.Get(t).onClick = Select3DCharacter;
                }
            }
        }

        // Each root grid is repositioned after adds and removals, so models sit in order.
        foreach (GameObject target in Character3DRoot)
        {
            target.GetComponent<UIGrid>().Reposition();
        }

    }

    /// <summary>
    /// Clicking a 3D model flashes the highlight on the team slot with the same character group.
    /// </summary>
    public void Select3DCharacter(GameObject go)
    {
        Character targetCharacter = (Character)go.GetComponent<ExtraObjectScript>().data;

        for (int i = 0; i < TeamCharacterGrid.GetChildList().Count; i++)
        {
            Character TeamCharacter = TeamCharacterGrid.GetChild(i).GetComponent<ExtraObjectScript>().data as Character;
            if (TeamCharacter != null && TeamCharacter.charGrp == targetCharacter.charGrp)
            {
                UIDirectionManager.SetAnimation(TeamCharacterGrid.GetChild(i).transform.FindChild("CharacterGroup/HighlightSprite").gameObject,
                                                UIDirectionManager.ANIMAIONTYPE.HIGHLIGHT_TWINKLE);
            }
        }
    }

    #region Button

    /// <summary>
    /// Called once per second from UpdateButton to refresh the time-dependent stage buttons through
    /// the Util helpers.
    /// </summary>
    private void UpdateCreateStageButton()
    {
        Util.CreateStageAutoButton(buttonGroup.gameObject, commonCurrencyButton, SelectStageData, SelectAutoPlay);
        Util.CreateStageEnterButton(buttonGroup.gameObject, commonCurrencyButton, SelectStageData, SelectEnter);
        Util.CreateStageSkipButton(buttonGroup.gameObject, commonCurrencyButton, SelectStageData, SelectSkip, SelectMultiSkip);
    }

    /// <summary>
    /// Builds the stage buttons, the defence-save button and the step button, then repositions the
    /// group; also refreshes the new-label badge on the character list button.
    /// </summary>
    public void SetButtonGroup()
    {
        Util.CreateStageAutoButton(buttonGroup.gameObject, commonCurrencyButton, SelectStageData, SelectAutoPlay);
        Util.CreateStageEnterButton(buttonGroup.gameObject, commonCurrencyButton, SelectStageData, SelectEnter);
        Util.CreateStageSkipButton(buttonGroup.gameObject, commonCurrencyButton, SelectStageData, SelectSkip, SelectMultiSkip);
        CreateStageSaveDefenseTeamButton();
        SetImmortalStepChangeButton();

        buttonGroup.Reposition();


        // The badge is added only when Util reports new characters for any position, and otherwise
        // removed.
        if (Util.CheckNewLabel(CHARACTER_POSITION.ALL))
            GameManager.instance.UIManager.AddNewObj(CharacterListButton, 0.8f, -70.0f, 35.0f);
        else
            GameManager.instance.UIManager.RemoveNewObj(CharacterListButton);
    }

    /// <summary>
    /// Only the boss-challenge dungeon shows the step button; it opens the jump panel placed at the
    /// button's position.
    /// </summary>
    void SetImmortalStepChangeButton()
    {
        StepPopupButton.SetActive(false);
        if (SelectDungeonData.Type == (int)DUNGEON_TYPE.BOSS_CHALLENGE)
        {
            StepPopupButton.SetActive(true);

            UIEventListener.Get(StepPopupButton).onClick = (GameObject go) =>
            {
                GameManager.instance.UIManager.ShowPanel(UI_PANEL.IMMORTAL_JUMP_PANEL, new BaseUIRelayData(UI_PANEL.IMMORTAL_JUMP_PANEL, StepPopupButton.transform.position));
            };

            StepPopupButton.transform.FindChild("CheckMark").gameObject.SetActive(true);
            // The step is worked out once: goods of category 23 are sorted by ID, and the highest
            // ID not above the player's best level for this stage is taken.
            if (changeImmortalJumpStep == -1)
            {
                changeImmortalJumpStep = 0;
                var comparelist = new List<RowDataContainer.Goods.DataSegment>();
                comparelist.AddRange(TableManager.GetGoodsByCategory(23));
                comparelist.Sort((x, y) => { return x.ID.CompareTo(y.ID); });
                for (int i = 0; i < comparelist.Count; i++)
                {
                    // Example: IDs 10, 20, 30 and a best level of 25 give 20; the loop stops at
                    // 30. A best level below 10 leaves the step at 0.
                    if (GameManager.instance.NetdataManager.GetImmortalMaxLevel(SelectStageData.StageOrder) >= comparelist[i].ID)
                    {
                        changeImmortalJumpStep = (int)comparelist[i].ID;
                    }
                    else
                        break;
                }
            }

            // Step 0 shows the no-jump label; any other step is written into the jump label.
            if (changeImmortalJumpStep == 0)
            {
                StepPopupButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_21");
            }
            else
            {
                StepPopupButton.transform.FindChild("Label").GetComponent<UILabel>().text = LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_34", false),changeImmortalJumpStep.ToString());
            }
        }
    }

    /// <summary>
    /// Event handler for a new step from the jump panel; param is a goods index cast to int.
    /// </summary>
    void ChangeStepValue(System.Object param)
    {
        StepPopupButton.transform.FindChild("CheckMark").gameObject.SetActive(false);
        StepPopupButton.transform.FindChild("currencyIcon").gameObject.SetActive(false);
        StepPopupButton.transform.FindChild("currencyCount").gameObject.SetActive(false);
        // An unknown index, or goods outside category 23, resets to step 0; otherwise the goods ID
        // becomes the step.
        if (TableManager.GetGoodsByIndex((int)param) == null
            || TableManager.GetGoodsByIndex((int)param).Category != 23)
        {
            StepPopupButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_21");
            StepPopupButton.transform.FindChild("CheckMark").gameObject.SetActive(true);
            StepPopupButton.transform.FindChild("currencyIcon").gameObject.SetActive(false);
            StepPopupButton.transform.FindChild("currencyCount").gameObject.SetActive(false);
            changeImmortalJumpStep = 0;
        }
        else
        {
            var data = TableManager.GetGoodsByIndex((int)param);
            StepPopupButton.transform.FindChild("Label").GetComponent<UILabel>().text = LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_34", false),data.ID.ToString());
            StepPopupButton.transform.FindChild("CheckMark").gameObject.SetActive(true);
            changeImmortalJumpStep = (int)data.ID;
            
        }
    }

    /// <summary>
    /// Adds the defence-save button only once, found by its object name, and only when a PvP or
    /// multi PvP defence team is being edited.
    /// </summary>
    void CreateStageSaveDefenseTeamButton()
    {
        if (buttonGroup.transform.Find("SaveDefenseTeamButton") != null)
            return;

        switch (SelectDungeonData.Type)
        {
            case (int)DUNGEON_TYPE.PVP:
            case (int)DUNGEON_TYPE.MULTI_PVP:
                // The PvP and multi PvP checks each read their own ready panel's opponent field.
                if (SelectDungeonData.Type == (int)DUNGEON_TYPE.PVP && PVPReadyPanel.selectPVPMember == null)
                {
                    var t = NGUITools.AddChild(buttonGroup.gameObject, commonCurrencyButton);
                    t.name = "SaveDefenseTeamButton";
                    t.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("PVP_UI_46"),
                                                                          SelectSaveDefenseTeam, (int)SPRITE_COLOR.NAVY, true);
                }

                if (SelectDungeonData.Type == (int)DUNGEON_TYPE.MULTI_PVP && MultiPVPReadyPanel.selectPVPMember == null)
                {
                    var t = NGUITools.AddChild(buttonGroup.gameObject, commonCurrencyButton);
                    t.name = "SaveDefenseTeamButton";
                    t.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("PVP_UI_46"),
                                                                          SelectSaveDefenseTeam, (int)SPRITE_COLOR.NAVY, true);
                }
                break;
        }

    }

    /// <summary>
    /// Stores the team for this dungeon, then toggles the auto play panel: it opens when absent and
    /// hides when already present.
    /// </summary>
    public void SelectAutoPlay(GameObject go)
    {
        GameManager.instance.GamedataManager.SetSelectCharacterList(TeamCharInfoList, SelectDungeonData.DungeonID.ToString(), true);

        if (GameManager.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL) == null)
            GameManager.instance.UIManager.ShowPanel(UI_PANEL.AUTO_PLAY_PANEL);
        else
            GameManager.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);
    }

    /// <summary>
    /// Toggle guard for SelectEnter: after a start attempt sets it, the next call only clears it
    /// and returns.
    /// </summary>
    bool isSelectEnterButtonPress = false;
    public void SelectEnter(GameObject go)
    {
        if (isSelectEnterButtonPress)
        {
            isSelectEnterButtonPress = false;
            return;
        }

        // Multi PvP needs every team non-empty and saves the whole temp dictionary; other types
        // save the current team.
        if(SelectDungeonData.Type == (int)DUNGEON_TYPE.MULTI_PVP)
        {
            if (!CheckUseAbleTeamCountByMultiPvP())
            {
                return;
            }
            else
                GameManager.instance.GamedataManager.SetSelectCharacterList(TempMultiPvPTeam, SelectDungeonData.DungeonID.ToString());
        }
        else
            GameManager.instance.GamedataManager.SetSelectCharacterList(TeamCharInfoList, SelectDungeonData.DungeonID.ToString(), true);


        isSelectEnterButtonPress = true;
        // CheckStart receives the start action as a callback together with the team; the action
        // passes the chosen jump step to GameStart.
        GameManager.instance.GamedataManager.CheckStart(() =>
            { GameManager.instance.GamedataManager.GameStart(TeamCharInfoList, changeImmortalJumpStep); },
                                                               TeamCharInfoList);
    }

    /// <summary>
    /// Stores the team, then starts directly: the infinity tower needs a non-empty team, while
    /// other types go through CheckStart.
    /// </summary>
    void SelectStraight(GameObject go)
    {
        GameManager.instance.GamedataManager.SetSelectCharacterList(TeamCharInfoList, SelectDungeonData.DungeonID.ToString(), true);

        if (SelectDungeonData.Type == (int)DUNGEON_TYPE.INFINITY_TOWER)
        {
            if (TeamCharInfoList.Count == 0)
                GameManager.instance.PopupManager.ShowMessageByCode("Team_Not_Select");
            else
                GameManager.instance.GamedataManager.StraightGameStart(TeamCharInfoList);
        }
        else
        {
            GameManager.instance.GamedataManager.CheckStart(() => { GameManager.instance.GamedataManager.StraightGameStart(TeamCharInfoList); }, TeamCharInfoList);
        }
    }

    // 스킵 시작
    void SelectSkip(GameObject go)
    {
        // The team is stored for this dungeon before the skip starts.
        GameManager.instance.GamedataManager.SetSelectCharacterList(TeamCharInfoList, SelectDungeonData.DungeonID.ToString(), true);
        GameManager.instance.GamedataManager.StartSkip(TeamCharInfoList);
    }

    // 멀티스킵 시작
    void SelectMultiSkip(GameObject go)
    {
        // The team is stored for this dungeon before the multi-skip starts.
        GameManager.instance.GamedataManager.SetSelectCharacterList(TeamCharInfoList, SelectDungeonData.DungeonID.ToString(), true);
        GameManager.instance.GamedataManager.StartMultiSkip(TeamCharInfoList);
    }

    /// <summary>
    /// Sends the defence team to the server: for PvP the current team, for multi PvP every team in
    /// the temp dictionary.
    /// </summary>
    void SelectSaveDefenseTeam(GameObject go)
    {
        if (SelectDungeonData.Type == (int)DUNGEON_TYPE.PVP)
        {
            // Each slot gets the evolution group, grade and costume, plus stats worked out on the
            // client for the server to verify.
            EFPvPDefendTeamSet.Req req = new EFPvPDefendTeamSet.Req();
            req.stageIdx = SelectStageData.StageID;
            List<int> charIdx = new List<int>();
            foreach (var item in TeamCharInfoList)
            {
                GameStart.Req.Team.Character c = new GameStart.Req.Team.Character();
                LDCharacterProperty characterData = new LDCharacterProperty(item.charGrp, item.grade, item.costume.id);
                c.charGrp = characterData.Evolution_Group_Index;
                c.grade = characterData.Evolution_Grade;
                c.costume = item.costume;
                charIdx.Add(item.charGrp);
                LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(characterData, item);
                c.stats.AddRange(Util.GetCharacterVerifyStat(item, characterData, statInfo));
                req.team.slots.Add(c);
            }
            // The reply's team is stored locally before the success message is shown.
            req.SetCallBack((string obj) =>
            {
                EFPvPDefendTeamSet.Ack ack = NJson.Decode<EFPvPDefendTeamSet.Ack>(obj);
                GameManager.instance.NetdataManager.SetPVPTeamInfo(ack.team);

                GameManager.instance.PopupManager.ShowMessageByCode("PvP_Team_Setting");
            });
            GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }

        else if (SelectDungeonData.Type == (int)DUNGEON_TYPE.MULTI_PVP)
        {
            // Multi PvP saves only when editing the defence team and only when no team is empty;
            // the temp teams are stored locally first, then sent in the game-start request format.
            if (MultiPVPReadyPanel.selectPVPMember == null)
            {
                if (!CheckUseAbleTeamCountByMultiPvP())
                {
                    return;
                }
                else
                {
                    GameManager.instance.NetdataManager.SetMultiPVPTeamInfo(TempMultiPvPTeam);
                    EFMultiPvPDefendTeamSet.Req buf = new EFMultiPvPDefendTeamSet.Req();
                    buf.teams = GameManager.instance.NetdataManager.GetMultiPVPTeamInfoByGameStartReq();

                    buf.SetCallBack((string obj) =>
                    {
                        EFMultiPvPDefendTeamSet.Ack ack = NJson.Decode<EFMultiPvPDefendTeamSet.Ack>(obj);

                        GameManager.instance.PopupManager.ShowMessageByCode("PvP_Team_Setting");
                    });
                    GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, buf);
                }
                
            
            }
        }
    }

    /// <summary>
    /// Returns false and names the first empty team in the error message; with every team holding
    /// at least one character it returns true.
    /// </summary>
    bool CheckUseAbleTeamCountByMultiPvP()
    {
        foreach (int Team in TempMultiPvPTeam.Keys)
        {
            if (TempMultiPvPTeam[Team].Count == 0)
            {
                GameManager.instance.PopupManager.ShowMessageByCode("TeamPvP_Error", new object[] { Team.ToString() });
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Switches the multi PvP team being edited, picking the target from the clicked tab's name
    /// prefix.
    /// </summary>
    void SelectTeamChange(GameObject go)
    {
        int TeamNum = 0;
        for (int i = 1; i <= 3; i++)
        {
            if (InfoTeamNumberGroup.transform.Find(i + "_On").gameObject.activeSelf)
            {
                TeamNum = i;
                break;
            }
        }

        // The current edits are saved into the temp dictionary under the old index before it
        // changes.
        if (GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.MULTI_PVP)
        {
            SetTempMultiPvP();
        }

        // The tab name prefix "1_", "2_" or "3_" picks the team index.
        if (go.name.Contains("1_"))
            GameManager.instance.GamedataManager.SetSelectMultiPVPTeamIndex((int)TeamIndex.ONE);
        else if (go.name.Contains("2_"))
            GameManager.instance.GamedataManager.SetSelectMultiPVPTeamIndex((int)TeamIndex.TWO);
        else if (go.name.Contains("3_"))
            GameManager.instance.GamedataManager.SetSelectMultiPVPTeamIndex((int)TeamIndex.THREE);

        // Rebuilds the whole panel from the newly selected team.
        ShowTeamSelectPanel();
    }

    #endregion

    #region Clear Team

    /// <summary>
    /// Opens the clear-team panel for the selected stage.
    /// </summary>
    void SelectClearTeam(GameObject go)
    {
        GameManager.instance.UIManager.ShowPanel(UI_PANEL.STAGE_CLEAR_TEAM_PANEL, new BaseUIRelayData(UI_PANEL.STAGE_CLEAR_TEAM_PANEL, SelectStageData));
    }
    #endregion

    /// <summary>
    /// Event handler that rebuilds the button group.
    /// </summary>
    void UpdateEFTowerEnterBuy()
    {
        SetButtonGroup();
    }

    /// <summary>
    /// Event handler that rebuilds the button group, so the enter label is refreshed.
    /// </summary>
    void SetEnterLabel()
    {
        SetButtonGroup();
    }
}
