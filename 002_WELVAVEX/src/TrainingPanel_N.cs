/*
 * Runs a training screen. Init sends a clan-info request, and its ack stores the clan and sends a
 * gain-exp request. The first gain-exp ack writes each returned character's level, exp and slot
 * times, builds the slot row with a matching dot row, and fills the sortable character list.
 * Picking a slot and then a character sends a set-slot request. Pending skip counts on slots go to
 * the server through UpdateTrainSkipExp before gain-exp and set-slot requests and whenever the UI
 * manager shows a panel. ShowAnimationCount goes up once in Init and once per list toggle, goes
 * down at each toggle's end and once after the first ack, and fires OnShowAnimationEnd once it
 * reaches zero.
 */
using System.Collections.Generic;
using Welmeza.PlayGameService;
using WELVAVEX;
using LDSystem;
using TextInterpretor;
using UnityEngine;

public class TrainingPanel_N : BasePanel
{
    public GameObject midGroup;
    public GameObject characterListGroup;

    public UIScrollView trainingScrollView;
    public UIGrid trainingGrid;
    public GameObject trainingListItemPref;

    public UIScrollView dotScrollView;
    public UIGrid dotGrid;
    public GameObject dotListItemPref;

    public UIScrollView characterScrollView;
    public UIGrid characterGrid;
    public GameObject commonCharacterPref;

    public GameObject descGroup;

    public UIPanel sortingPanel;
    public UIPopupList popupList1;
    public UIPopupList popupList2;

    /// <summary>
    /// Holds the last filter and sort choices, so a tab or popup handler can change one of them and
    /// keep the other two.
    /// </summary>
    private CHARACTER_POSITION position;
    private SortOptionType1 sortType1;
    private SortOptionType2 sortType2;

    public GameObject cover;

    /// <summary>
    /// Holds the slot waiting for a character. While it is null, SelectCharacterList ignores
    /// clicks, and CharacterSelectMode hides every pick marker.
    /// </summary>
    [HideInInspector]
    public TrainingListItem selectListItem;

    /// <summary>
    /// Starts false, so the ShowCharacterList(false) call in the first gain-exp ack returns at once
    /// and adds no animation count.
    /// </summary>
    bool showCharacter = false;

    /// <summary>
    /// Adds up slot skip counts over every UpdateTrainSkipExp call until the skip ack reports it as
    /// achievement progress and sets it back to zero.
    /// </summary>
    int UseTicketCount = 0;
    /// <summary>
    /// Keeps the clicked character entry from SelectCharacterList until UpdateAndTrainingSetSlot
    /// reads its charGrp.
    /// </summary>
    GameObject selectCharacterGo = null;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // Puts the sort popups five depth steps above this panel so they draw over its widgets.
        sortingPanel.depth = this.gameObject.GetComponent<UIPanel>().depth + 5;

        // Blocks input until the first gain-exp ack has built the slots and the list.
        cover.SetActive(true);

        // Item order matters: ChangeSortOption1 and ChangeSortOption2 cast the chosen item's index
        // to the enum, so the Nth item added here becomes enum value N.
        popupList1.AddItem(TableManager.ParseUICode("N_D_UI_13", true));
        popupList1.AddItem(TableManager.ParseUICode("N_D_UI_14", true));

        popupList2.AddItem(TableManager.ParseUICode("N_D_UI_17", true));
        popupList2.AddItem(TableManager.ParseUICode("Hero_UI_72", true));
        popupList2.AddItem(TableManager.ParseUICode("Battle_Point_2", true));
        popupList2.AddItem(TableManager.ParseUICode("Attribute_1", true));
        popupList2.AddItem(TableManager.ParseUICode("Attribute_2", true));
        popupList2.AddItem(TableManager.ParseUICode("Attribute_3", true));
        popupList2.AddItem(TableManager.ParseUICode("Attribute_4", true));
        popupList2.AddItem(TableManager.ParseUICode("Attribute_5", true));
        popupList2.AddItem(TableManager.ParseUICode("Attribute_6", true));

        // Hide removes this handler. Until then, every panel shown by the UI manager flushes
        // pending skips.
        Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;

        // Counts the initial load as one pending animation. TrainingGainExpAck balances it by
        // calling ShowCharacterAnimationEnd directly.
        ShowAnimationCount += 1;

        EFClanMyInfo.Req req = new EFClanMyInfo.Req();
        req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
        req.SetCallBack(GetClanInfoAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    /// <summary>
    /// Stores the returned clan, then starts the gain-exp request. The two events are registered
    /// only here, so SelectBack and UpdateExpCharacterList cannot run before the clan ack arrives.
    /// </summary>
    void GetClanInfoAck(string data)
    {
        EFClanMyInfo.Ack clanAck = NJson.Decode<EFClanMyInfo.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetJoinClan(clanAck.joinClan);

        UpdateTrainingExpReq(TrainingGainExpAck);

        EventListener.RegistEvent(SelectBack);
        EventListener.RegistEvent(UpdateExpCharacterList);
    }
    void Update()
    {
        UpdateDotScroll();
    }

    /// <summary>
    /// For each slot, finds the dot with the same name and tints it white if any part of the slot's
    /// cell lies inside the view, and gray otherwise. Example: view width 800, cellWidth 200,
    /// scroll x -300, slot x 600. The left edge is -300+500=200, which is below 400, and the right
    /// edge is -300+700=400, which is above -400, so the dot is white.
    /// </summary>
    void UpdateDotScroll()
    {
        for (int i = 0; i < trainingGrid.transform.childCount; i++)
        {
            GameObject trainingItem = trainingGrid.GetChild(i).gameObject;
            Transform dotTransform = dotGrid.transform.FindChild(trainingItem.name);

            if (dotTransform != null)
            {
                if (trainingScrollView.transform.localPosition.x + (trainingItem.transform.localPosition.x - (trainingGrid.cellWidth / 2)) < trainingScrollView.panel.GetViewSize().x / 2 &&
                       trainingScrollView.transform.localPosition.x + (trainingItem.transform.localPosition.x + (trainingGrid.cellWidth / 2)) > -(trainingScrollView.panel.GetViewSize().x / 2))
                {
                    dotTransform.FindChild("Background").GetComponent<UISprite>().color = Color.white;
                }
                else
                {
                    dotTransform.FindChild("Background").GetComponent<UISprite>().color = Color.gray;
                }
            }
        }
    }
    /// <summary>
    /// Adds slot 99 first, then slots 0 to count-1, each with a dot of the same name.
    /// UpdateDotScroll and UpdateSlot find children by these names. Children are added without
    /// clearing the grids first.
    /// </summary>
    void ShowPanel()
    {
        TrainingListItem item = NGUITools.AddChild(trainingGrid.gameObject, trainingListItemPref).GetComponent<TrainingListItem>();
        item.name = 99.ToString();
        item.Set(99);

        GameObject dotObj = NGUITools.AddChild(dotGrid.gameObject, dotListItemPref);
        dotObj.name = 99.ToString();

        for (int i = 0; i < GetTrainingSlotCount(); i++)
        {
            TrainingListItem trainingItem = NGUITools.AddChild(trainingGrid.gameObject, trainingListItemPref).GetComponent<TrainingListItem>();
            trainingItem.name = i.ToString();
            trainingItem.Set(i);

            GameObject dotItem = NGUITools.AddChild(dotGrid.gameObject, dotListItemPref);
            dotItem.name = i.ToString();
        }

        // Repositions the dots, then resets the scroll view before laying out the slot grid, so
        // the slot row starts from its first position.
        dotGrid.Reposition();
        trainingScrollView.ResetPosition();
        trainingGrid.Reposition();
    }

    /// <summary>
    /// Finds the slot whose name is index.ToString(), so index must be one of the names ShowPanel
    /// created. Set refreshes that slot, and levelUp also plays its level-up animation.
    /// </summary>
    public void UpdateSlot(int index, bool levelUp = false)
    {
        trainingGrid.transform.FindChild(index.ToString()).GetComponent<TrainingListItem>().Set(index);
        if (levelUp)
            trainingGrid.transform.FindChild(index.ToString()).GetComponent<TrainingListItem>().SetLevelupAnimaion();
    }

    /// <summary>
    /// Flushes pending skip counts first, so the skip request is sent before the gain-exp request.
    /// Returns whatever NetworkManager.Send returns.
    /// </summary>
    public bool UpdateTrainingExpReq(System.Action<string> callBack)
    {
        Debug.Log("UpdateTrainingExpReq Send" + Singleton<GameManager>.instance.NetdataManager.GetServerTime());
        UpdateTrainSkipExp();
        EFTrainGainExp.Req req = new EFTrainGainExp.Req();
        req.SetCallBack(callBack);
        bool isSimulation = Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        return isSimulation;
    }

    void TrainingGainExpAck(string data)
    {
        // Used only for the first load: it opens the result panel, updates data, and then builds
        // the whole UI.
        EFTrainGainExp.Ack ack = NJson.Decode<EFTrainGainExp.Ack>(data);

        // 훈련 결과창 열기
        if (ack.characters.Count > 0)
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TRAINING_RESULT_PANEL, new BaseUIRelayData(UI_PANEL.TRAINING_RESULT_PANEL, ack.characters));

        // If the response has no entry keyed "99", the character group of slot 99 is cleared in
        // the local data.
        if (ack.characters.ContainsKey(99.ToString()) == false)
            Singleton<GameManager>.instance.NetdataManager.SetTrainingIndexCharGrpClear(99);

        int index;
        Character character;
        foreach (EFTrainGainExp.Ack.Character charInfo in ack.characters.Values)
        {
            // Maps each returned character group to its slot and stores the slot's date and next
            // time, then copies level and exp onto the cached character.
            index = Singleton<GameManager>.instance.NetdataManager.GetTrainingSlotIndex(charInfo.charGrp);

            Singleton<GameManager>.instance.NetdataManager.SetTrainingUpdateTime(index, charInfo.date, charInfo.next);

            character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charInfo.charGrp);
            character.level = charInfo.level;
            character.exp = charInfo.exp;
        }

        // Builds the slots before the list, because CharacterSelectMode and the list handlers read
        // trainingGrid's children.
        ShowPanel();

        ShowCharacterList(false);

        // The first list shows every position, ascending, sorted by level. These choices are
        // stored in the sort fields.
        UpdateCharacterList(CHARACTER_POSITION.ALL,
                            SortOptionType1.AscendingOrder,
                            SortOptionType2.LEVEL);

        LDNotiManager.SetLocalPushTraining();

        cover.SetActive(false);

        // Ends the count added in Init. With no toggle running, this fires OnShowAnimationEnd.
        ShowCharacterAnimationEnd();
    }

    /// <summary>
    /// Parses the tab object's name as a CHARACTER_POSITION integer, so tab names must be numeric.
    /// Keeps both sort choices and reapplies the current selection state.
    /// </summary>
    public void SelectTab(GameObject go)
    {
        UpdateCharacterList((CHARACTER_POSITION)int.Parse(go.name), sortType1, sortType2);
        CharacterSelectMode(selectListItem);
    }

    /// <summary>
    /// Refreshes the exp and level shown on every entry in the list without rebuilding it. This
    /// method is registered as an event in GetClanInfoAck.
    /// </summary>
    public void UpdateExpCharacterList()
    {
        for (int i = 0; i < characterGrid.transform.childCount; i++)
        {
            Common_Character common = characterGrid.GetChild(i).GetComponent<Common_Character>();
            common.UpdateExpAndLevel(common.characterInfo);
        }
    }

    /// <summary>
    /// Stores the three options, clears the grid and rebuilds it from Util.SortCharacterInfo,
    /// skipping grade-0 characters. Each entry is named by charGrp and wired for click, press and
    /// drag. Its SelectSprite gets a looping 0 to 1 alpha tween lasting 1 second, which
    /// CharacterSelectMode later shows or hides.
    /// </summary>
    void UpdateCharacterList(CHARACTER_POSITION position, SortOptionType1 sortType1, SortOptionType2 sortType2)
    {
        this.position = position;
        this.sortType1 = sortType1;
        this.sortType2 = sortType2;

        NGUITools.RemoveAllChild(characterGrid.gameObject);

        List<Character> list = Util.SortCharacterInfo(this.position, this.sortType1, this.sortType2, true);
        foreach (Character character in list)
        {
            if (character.grade == 0)
                continue;

            Common_Character common = NGUITools.AddChild(characterGrid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
            UIEventListener.Get(common.gameObject).onClick = SelectCharacterList;
            UIEventListener.Get(common.gameObject).onPress = common.CharInfoOnPress;
            UIEventListener.Get(common.gameObject).onDrag = common.CharInfoOnDrag;
            common.SetAttribute_Grade_BotInfo_ExpType(character);
            common.name = character.charGrp.ToString();

            Transform trans = common.transform.FindChild("CharacterGroup/SelectSprite");

            TweenAlpha alpha = trans.gameObject.AddComponent<TweenAlpha>();
            alpha.duration = 1f;
            alpha.from = 0f;
            alpha.to = 1f;
            alpha.style = UITweener.Style.Loop;

        }

        characterScrollView.ResetPosition();
        characterGrid.Reposition();
    }

    public void ChangeSortOption1(GameObject go, string select)
    {
        // Maps the chosen text back to its index in the popup. The second item becomes enum value
        // 1, and text not in the list gives -1.
        UpdateCharacterList(position, (SortOptionType1)go.GetComponent<UIPopupList>().items.IndexOf(select), sortType2);
        CharacterSelectMode(selectListItem);
    }

    public void ChangeSortOption2(GameObject go, string select)
    {
        UpdateCharacterList(position, sortType1, (SortOptionType2)go.GetComponent<UIPopupList>().items.IndexOf(select));
        CharacterSelectMode(selectListItem);
    }

    /// <summary>
    /// With a slot given, entries whose character already sits in a slot are marked selected. All
    /// other entries are unselected, and their pulsing SelectSprite is shown and restarted, which
    /// marks them as pickable for SelectCharacterList. With null, every entry is unselected,
    /// re-marked if slotted, and its SelectSprite is hidden. Slots are compared by reference to
    /// common.characterInfo.
    /// </summary>
    public void CharacterSelectMode(TrainingListItem selectListItem)
    {
        this.selectListItem = selectListItem;

        for (int i = 0; i < characterGrid.transform.childCount; i++)
        {
            if (selectListItem != null)
            {
                Common_Character common = characterGrid.GetChild(i).GetComponent<Common_Character>();
                bool isEnableTraining = false;

                for (int j = 0; j < trainingGrid.transform.childCount; j++)
                {
                    // This branch reads TrainingListItem from every slot child without a null
                    // check. The null branch below skips children that lack one.
                    if (trainingGrid.GetChild(j).GetComponent<TrainingListItem>().character == common.characterInfo)
                    {
                        isEnableTraining = true;
                        characterGrid.GetChild(i).GetComponent<Common_Character>().SelectItem(true);
                        break;
                    }
                }

                if (isEnableTraining == false)
                {
                    characterGrid.GetChild(i).GetComponent<Common_Character>().SelectItem(false);

                    characterGrid.GetChild(i).FindChild("CharacterGroup/SelectSprite").gameObject.SetActive(true);
                    characterGrid.GetChild(i).FindChild("CharacterGroup/SelectSprite").GetComponent<TweenAlpha>().ResetToBeginning();
                }
            }
            else
            {
                Common_Character common = characterGrid.GetChild(i).GetComponent<Common_Character>();
                characterGrid.GetChild(i).GetComponent<Common_Character>().SelectItem(false);

                for (int j = 0; j < trainingGrid.transform.childCount; j++)
                {
                    if (trainingGrid.GetChild(j).GetComponent<TrainingListItem>() == null)
                        continue;

                    if (trainingGrid.GetChild(j).GetComponent<TrainingListItem>().character == common.characterInfo)
                    {
                        characterGrid.GetChild(i).GetComponent<Common_Character>().SelectItem(true);
                    }
                }

                characterGrid.GetChild(i).FindChild("CharacterGroup/SelectSprite").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Does nothing if the list is already in the requested state. It removes only the
    /// TweenPositions on midGroup and characterListGroup before adding new ones. Only the midGroup
    /// tween calls back ShowCharacterAnimationEnd, so each toggle adds exactly one to the count.
    /// </summary>
    public void ShowCharacterList(bool value)
    {
        if (showCharacter == value)
            return;
        showCharacter = value;

        Util.RemoveComponents(midGroup, typeof(TweenPosition));
        Util.RemoveComponents(characterListGroup, typeof(TweenPosition));

        if (value == true)
        {
            ShowAnimationCount += 1;

            // Showing moves midGroup y from 0 to 330, the dots from -290 to -240, and the list
            // from -700 to -170, each over 0.5 seconds. It also fades the slot buttons and
            // descGroup to 0. Hiding runs the same values in reverse.
            TweenPosition tween1 = midGroup.AddComponent<TweenPosition>();
            tween1.duration = 0.5f;
            tween1.from = Variable.GetVector3(0, 0f, 0);
            tween1.to = Variable.GetVector3(0, 330f, 0);
            tween1.eventReceiver = this.gameObject;
            tween1.callWhenFinished = "ShowCharacterAnimationEnd";

            TweenPosition tween2 = dotScrollView.gameObject.AddComponent<TweenPosition>();
            tween2.duration = 0.5f;
            tween2.from = Variable.GetVector3(0, -290f, 0);
            tween2.to = Variable.GetVector3(0, -240f, 0);

            TweenPosition tween3 = characterListGroup.AddComponent<TweenPosition>();
            tween3.duration = 0.5f;
            tween3.from = Variable.GetVector3(0, -700f, 0);
            tween3.to = Variable.GetVector3(0, -170f, 0);

            for (int i = 0; i < trainingGrid.GetChildList().Count; i++)
            {
                // Each toggle adds a new TweenAlpha to every slot's button. Only the position
                // tweens are removed at the start of this method.
                TweenAlpha tweenAlpha = trainingGrid.transform.GetChild(i).FindChild("OpenGroup/TrainingButton").gameObject.AddComponent<TweenAlpha>();
                tweenAlpha.duration = 0.5f;
                tweenAlpha.from = 1f;
                tweenAlpha.to = 0f;
            }

            var descGroupAlpha = descGroup.AddComponent<TweenAlpha>();
            descGroupAlpha.duration = 0.5f;
            descGroupAlpha.from = 1f;
            descGroupAlpha.to = 0f;
        }
        else
        {
            ShowAnimationCount += 1;

            TweenPosition tween1 = midGroup.AddComponent<TweenPosition>();
            tween1.duration = 0.5f;
            tween1.from = Variable.GetVector3(0, 330f, 0);
            tween1.to = Variable.GetVector3(0, 0, 0);
            tween1.eventReceiver = this.gameObject;
            tween1.callWhenFinished = "ShowCharacterAnimationEnd";

            TweenPosition tween2 = dotScrollView.gameObject.AddComponent<TweenPosition>();
            tween2.duration = 0.5f;
            tween2.from = Variable.GetVector3(0, -240f, 0);
            tween2.to = Variable.GetVector3(0, -290f, 0);

            TweenPosition tween3 = characterListGroup.AddComponent<TweenPosition>();
            tween3.duration = 0.5f;
            tween3.from = Variable.GetVector3(0, -170f, 0);
            tween3.to = Variable.GetVector3(0, -700f, 0);

            for (int i = 0; i < trainingGrid.GetChildList().Count; i++)
            {
                TweenAlpha tweenAlpha = trainingGrid.transform.GetChild(i).FindChild("OpenGroup/TrainingButton").gameObject.AddComponent<TweenAlpha>();
                tweenAlpha.duration = 0.5f;
                tweenAlpha.from = 0f;
                tweenAlpha.to = 1f;
            }

            var descGroupAlpha = descGroup.AddComponent<TweenAlpha>();
            descGroupAlpha.duration = 0.5f;
            descGroupAlpha.from = 0f;
            descGroupAlpha.to = 1f;
        }
    }

    /// <summary>
    /// Called by name from the midGroup tween and directly from the first ack. At zero or below it
    /// fires OnShowAnimationEnd once and clears it, so later ends do nothing until it is set again.
    /// </summary>
    void ShowCharacterAnimationEnd()
    {
        ShowAnimationCount -= 1;

        if (ShowAnimationCount <= 0)
        {
            if (OnShowAnimationEnd != null)
            {
                OnShowAnimationEnd();
                OnShowAnimationEnd = null;
            }
        }
    }

    /// <summary>
    /// Ignores the click if no slot is selected, if the entry's SelectSprite is inactive, or if
    /// that character already sits in any slot. Otherwise it flushes skips before the set-slot
    /// request.
    /// </summary>
    public void SelectCharacterList(GameObject go)
    {
        if (selectListItem == null)
            return;

        if (go.transform.FindChild("CharacterGroup/SelectSprite").gameObject.activeSelf == false)
            return;

        for (int i = 0; i < trainingGrid.transform.childCount; i++)
        {
            if (trainingGrid.GetChild(i).GetComponent<TrainingListItem>().character == go.GetComponent<Common_Character>().characterInfo)
                return;
        }

        selectCharacterGo = go;

        UpdateTrainSkipExp();

        UpdateAndTrainingSetSlot();
    }

    /// <summary>
    /// Sends the selected slot's index and the clicked character's group. TrainSetSlotAck handles
    /// the reply.
    /// </summary>
    void UpdateAndTrainingSetSlot()
    {
        EFTrainSetSlot.Req req = new EFTrainSetSlot.Req();
        req.idx = selectListItem.index;
        req.charGrp = selectCharacterGo.GetComponent<Common_Character>().characterInfo.charGrp;
        req.SetCallBack(TrainSetSlotAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    void TrainSetSlotAck(string data)
    {
        // Stores the returned training data, copies level and exp if a character came back,
        // refreshes the selected slot using the server's index, and marks the list again.
        EFTrainSetSlot.Ack ack = NJson.Decode<EFTrainSetSlot.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetTraining(ack.training);

        if (ack.character != null)
        {
            Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(ack.character.charGrp);

            character.level = ack.character.level;
            character.exp = ack.character.exp;
        }

        selectListItem.Set(ack.training.idx);

        CharacterSelectMode(selectListItem);

        LDNotiManager.SetLocalPushTraining();
    }

    /// <summary>
    /// Leaves selection mode first so every pick marker is hidden, then slides the list out.
    /// </summary>
    public void SelectCharacterListClose()
    {
        CharacterSelectMode(null);

        ShowCharacterList(false);
    }

    /// <summary>
    /// Returns the highest ID among kind-16 goods plus one. For example, IDs 0, 2 and 5 give 6
    /// slots. An empty table gives 1.
    /// </summary>
    int GetTrainingSlotCount()
    {
        int index = 0;

        RowDataContainer.Goods.DataSegment[] goodsData = TableManager.GetGoodsByKind(16);

        foreach (RowDataContainer.Goods.DataSegment data in goodsData)
        {
            if (data.ID > index)
                index = (int)data.ID;
        }

        return index + 1;
    }

    /// <summary>
    /// Maps each occupied slot's name to its character group. Dictionary.Add throws if two slots
    /// share a name.
    /// </summary>
    Dictionary<string, int> GetSelectCharacterList()
    {
        Dictionary<string, int> dictionary = new Dictionary<string, int>();

        for (int i = 0; i < trainingGrid.transform.childCount; i++)
        {
            TrainingListItem listItem = trainingGrid.GetChild(i).GetComponent<TrainingListItem>();

            if (listItem.character != null)
                dictionary.Add(listItem.name, listItem.character.charGrp);
        }

        return dictionary;
    }

    /// <summary>
    /// Returns the first slot whose character is this same Character object, or null if there is
    /// none.
    /// </summary>
    TrainingListItem GetTrainingListItem(Character charInfo)
    {
        for (int i = 0; i < trainingGrid.transform.childCount; i++)
        {
            TrainingListItem listItem = trainingGrid.GetChild(i).GetComponent<TrainingListItem>();

            if (listItem.character == charInfo)
                return listItem;
        }

        return null;
    }

    /// <summary>
    /// Does the same data updates as TrainingGainExpAck, but shows no result panel and builds no
    /// UI. It is used after SelectBack. The clear for slot 99 still runs when the response is
    /// empty.
    /// </summary>
    void GainExpAck(string data)
    {
        EFTrainGainExp.Ack ack = NJson.Decode<EFTrainGainExp.Ack>(data);

        if (ack.characters.ContainsKey(99.ToString()) == false)
            Singleton<GameManager>.instance.NetdataManager.SetTrainingIndexCharGrpClear(99);

        if (ack.characters.Count == 0)
            return;

        int index;
        Character character;
        foreach (EFTrainGainExp.Ack.Character charInfo in ack.characters.Values)
        {
            index = Singleton<GameManager>.instance.NetdataManager.GetTrainingSlotIndex(charInfo.charGrp);

            Singleton<GameManager>.instance.NetdataManager.SetTrainingUpdateTime(index, charInfo.date, charInfo.next);

            character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charInfo.charGrp);
            character.level = charInfo.level;
            character.exp = charInfo.exp;
        }

        LDNotiManager.SetLocalPushTraining();
    }

    /// <summary>
    /// Does nothing after the panel is destroyed. Each slot with a positive traningCount becomes
    /// one SkipInfo entry with its index and count, and the count is added to UseTicketCount. For
    /// example, counts 2 and 3 give two entries and add 5.
    /// </summary>
    public void UpdateTrainSkipExp()
    {
        if (bDestroy == true)
            return;

        EFTrainSkipExp.Req req = new EFTrainSkipExp.Req();

        foreach (Transform trans in trainingGrid.GetChildList())
        {
            if (trans.GetComponent<TrainingListItem>() != null
                && trans.GetComponent<TrainingListItem>().traningCount > 0)
            {
                EFTrainSkipExp.Req.SkipInfo data = new EFTrainSkipExp.Req.SkipInfo();

                data.idx = trans.GetComponent<TrainingListItem>().index;
                data.count = trans.GetComponent<TrainingListItem>().traningCount;
                UseTicketCount += trans.GetComponent<TrainingListItem>().traningCount;
                req.skipInfo.Add(data);
            }
        }
        Debug.Log("UpdateTrainSkipExp !! : " + UseTicketCount.ToString() + " = " + req.skipInfo.Count.ToString());

        if (req.skipInfo.Count > 0)
        {
            // Sets the counts to zero before sending, so a later call does not send the same skips
            // again.
            foreach (Transform trans in trainingGrid.GetChildList())
            {
                if (trans.GetComponent<TrainingListItem>().traningCount > 0)
                {
                    trans.GetComponent<TrainingListItem>().traningCount = 0;
                }
            }

            req.SetCallBack(UpdateTrainSkipExpAck);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }
    }
    public void UpdateTrainSkipExpAck(string strData)
    {
        // Applies the returned assets, then each result's slot times, level and exp, and
        // reschedules the local training notification.
        EFTrainSkipExp.Ack ack = NJson.Decode<EFTrainSkipExp.Ack>(strData);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);



        foreach (EFTrainSkipExp.Ack.TrainResult r in ack.results)
        {
            Singleton<GameManager>.instance.NetdataManager.SetTrainingUpdateTime(r.idx, r.character.date, r.character.next);
            var chr = Singleton<GameManager>.instance.NetdataManager.GetCharacter(r.character.charGrp);
            chr.level = r.character.level;
            chr.exp = r.character.exp;
        }

        LDNotiManager.SetLocalPushTraining();


        // The StoreType, SubType and GoogleType filters pick which rows are reported. Rows of one
        // type report a fixed 100, and rows of the other report UseTicketCount.
        if (UseTicketCount > 0)
        {
            try
            {
                if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
                {
                    if (DradevoPlayGameService.IsAuthenticated() == true)
                    {
                        RowDataContainer.StoreService.DataSegment[] auData = TableManager.GetStoreServiceByType(3);  //업적 테이블 가지고 오기.
                        if (auData != null)
                        {
                            foreach (var data in auData)
                            {
                                if (data.StoreType != 0) continue;

                                if (data.SubType == 0 && data.GoogleType == 1)  //업적 타입
                                {
                                    DradevoPlayGameService.ReportProgress(data.GID, 100, (bool success, DradevoException exception) =>
                                    {
                                        if (success)
                                            Debug.Log("Social.ReportProgress success!");
                                        else
                                            Debug.Log("Social.ReportProgress Failed ");
                                    });
                                }

                                if (data.SubType == 1 && data.GoogleType == 1) // 누적 타입
                                {
                                    DradevoPlayGameService.ReportProgress(data.GID, UseTicketCount, (bool success, DradevoException exception) =>
                                    {
                                        if (success)
                                            Debug.Log("Social.ReportProgress success!");
                                        else
                                            Debug.Log("Social.ReportProgress Failed ");
                                    });
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            { Util.AddCrashLog(e.Message); }
        }
        // Resets even when nothing was reported, for example on another platform or when not
        // signed in.
        UseTicketCount = 0;
    }

    /// <summary>
    /// Runs as a registered event. It flushes skips, then requests exp gains with GainExpAck, which
    /// updates data but does not rebuild the slots.
    /// </summary>
    public void SelectBack()
    {
        UpdateTrainSkipExp();

        UpdateTrainingExpReq(GainExpAck);
    }

    /// <summary>
    /// Moves the slot row one cell to the right, capped at -(view/2)+cellWidth/2. With view 800 and
    /// cellWidth 200 the cap is -300, so -350 becomes -150, which is then capped to -300. It
    /// springs there at strength 8.
    /// </summary>
    public void SelectLeftSlot()
    {
        Vector3 target = Variable.GetVector3(trainingScrollView.transform.localPosition.x + trainingGrid.cellWidth,
            trainingScrollView.transform.localPosition.y, trainingScrollView.transform.localPosition.z);

        if (target.x > -(trainingScrollView.panel.GetViewSize().x / 2) + trainingGrid.cellWidth / 2)
            target = Variable.GetVector3(-(trainingScrollView.panel.GetViewSize().x / 2) + trainingGrid.cellWidth / 2,
            trainingScrollView.transform.localPosition.y, trainingScrollView.transform.localPosition.z);

        SpringPanel drag = SpringPanel.Begin(trainingScrollView.gameObject, target, 13f);
        drag.strength = 8;
    }

    /// <summary>
    /// Moves one cell to the left, with a lower limit of -(bounds width - view/2 - cellWidth/2).
    /// With bounds 1400, view 800 and cellWidth 200, that limit is -900.
    /// </summary>
    public void SelectRightSlot()
    {
        Vector3 target = Variable.GetVector3(trainingScrollView.transform.localPosition.x - trainingGrid.cellWidth,
            trainingScrollView.transform.localPosition.y, trainingScrollView.transform.localPosition.z);

        if (target.x < -(trainingScrollView.bounds.size.x - trainingScrollView.panel.GetViewSize().x / 2 - trainingGrid.cellWidth / 2))
            target = Variable.GetVector3(-(trainingScrollView.bounds.size.x - trainingScrollView.panel.GetViewSize().x / 2 - trainingGrid.cellWidth / 2),
                                                              trainingScrollView.transform.localPosition.y, trainingScrollView.transform.localPosition.z);

        SpringPanel drag = SpringPanel.Begin(trainingScrollView.gameObject, target, 13f);
        drag.strength = 8;
    }

    /// <summary>
    /// Flushes pending skip counts whenever the UI manager shows any panel.
    /// </summary>
    void OnShowPanel(PANEL_TYPE panelType)
    {
        UpdateTrainSkipExp();
    }

    /// <summary>
    /// Starts the upgrade animation on every child of the slot grid that has a TrainingListItem.
    /// </summary>
    public void StartUpgradeAni()
    {
        foreach (Transform trans in trainingGrid.GetChildList())
        {
            if (trans.GetComponent<TrainingListItem>() != null)
            {
                trans.GetComponent<TrainingListItem>().StartUpgradeAni();
            }
        }
    }

    /// <summary>
    /// Unsubscribes from panel-show events. The two EventListener events stay registered until
    /// Destroy.
    /// </summary>
    public override void Hide()
    {
        base.Hide();

        Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
    }

    public override void Destroy()
    {
        base.Destroy();

        EventListener.RemoveEvent(SelectBack);

        EventListener.RemoveEvent(UpdateExpCharacterList);
    }
}
