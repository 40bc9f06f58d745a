/*
 * Lets the player absorb soul stones from other characters into one target character group. Init
 * reads the target group from relayValue, caches from the character table how many stones one unit
 * takes and what one unit is worth, and builds two recycled wrap lists: owned characters and
 * chosen donors. Clicking a character adds one unit from it to usedCharInfoList and clicking a
 * donor removes one, after which both lists, the target preview, the gained total and the absorb
 * button are refreshed. usedCharInfoList keeps an empty SoulItem placeholder at its end, which the
 * insert, the button check and the request loop all count on. After confirmation SuctionReq sends
 * the donors, and SuctionAck plays timed effects before storing the result and calling ShowPanel
 * again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoulStoneSuctionPanel : BasePanel
{   
    public GameObject SelectPositionRoot;                   //포지션 설정
    public UIPopupList PopupList1;                          //정렬 1
    public UIPopupList PopupList2;                          //정렬 2
    public UIScrollView CharacterScrollView;                //캐릭터 스크롤뷰
    public EFUIWrapContent CharacterWrapContent;            //캐릭터 스크롤뷰 랩컨텐츠
    public GameObject CommonCharacterPref;                  //캐릭터 프리팹
    public UIScrollView UsedCharacterScrollView;            //적용 캐릭터 스크롤뷰
    public EFUIWrapContent UsedCharacterWrapContent;        //적용 캐릭터 스크롤뷰 랩컨텐츠
    public GameObject CommonUsedCharacterPref;              //적용 캐릭터 프리팹
    public GameObject AddedSoulStoneGroup;                  //획득 소울스톤 그룹
    public UILabel AddedSoulStoneLabel;                     //획득 소울스톤 개수

    public GameObject SelectCharacterRoot;                  //결과 캐릭터 그룹 
    public UILabel SelectNameLabel;                         //결과 캐릭터 이름
    public GameObject SuctionButton;                        //흡수버튼
    public GameObject CancleButton;                         //취소버튼

    public UILabel DescLabel1;                              //설명1
    public UILabel DescLabel2;                              //설명2

    public GameObject FlashEffRoot;                         //빛 이펙트 루트
    public GameObject FlashEffPref;                         //빛 이펙트 프리팹
    public GameObject ArrowEffRoot;                         //화살표 이펙트 루트
    public GameObject ArrowEffPref;                         //화살표 이펙트 프리팹

    private List<WELVAVEX.Character> charInfoList = new List<WELVAVEX.Character>();                             //캐릭터 정보(배치되지 않은)
    /// <summary>
    /// Counts here are units (clicks), not stones; SuctionReq multiplies them by
    /// selectCharNeedTransCount.
    /// </summary>
    private List<WELVAVEX.EFCharacterSoulEx.SoulItem> usedCharInfoList = new List<WELVAVEX.EFCharacterSoulEx.SoulItem>();       //적용할 캐릭터 정보
    private int selectCharGrp = -1;                                              //선택된 캐릭터 번호
    /// <summary>
    /// With NeedTransCount 10 and TransValue 1, three clicks take 30 stones from donors and the
    /// gained label shows 3.
    /// </summary>
    private int selectCharNeedTransCount = 0;                               //선택된 캐릭터의 전환시 필요개수
    private int selectCharTransValue = 0;                                   //선택된 캐릭터의 전환시 획득 가치

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

        // Cancel does not close this panel itself; it calls AssetPanel.SelectBack, and only when
        // the asset panel is open.
        UIEventListener.Get(CancleButton).onClick =
            (go) =>
            {
                if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
                {
                    Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SelectBack();
                }
            };

        // relayValue must hold a boxed int, or this cast throws.
        selectCharGrp = (int)data.relayValue;

        selectCharNeedTransCount = 
            TableManager.GetChar_ListByCharGroupIndex(selectCharGrp).NeedTransCount;
        selectCharTransValue = 
            TableManager.GetChar_ListByCharGroupIndex(selectCharGrp).TransValue;


        //캐릭터
        Util.RemoveAllChild(CharacterWrapContent.gameObject, false);
        // A fixed set of cells is created, per-line count times line count; the wrap content
        // recycles them through OnInitializeItem however long the character list is.
        for (int i = 0; i < (int)(SoulStoneSuctionPanelValues.MAX_PVP_POS_COUNT_PER_LINE * SoulStoneSuctionPanelValues.MAX_PVP_POS_LINE_COUNT); ++i)
        {
            GameObject go = NGUITools.AddChild(CharacterWrapContent.gameObject, CommonCharacterPref);
            go.GetComponent<BoxCollider>().size = Variable.GetVector3(185f, 210f, 1f);
            go.GetComponent<BoxCollider>().center = Variable.GetVector3(0f, -20f, 0f);
            UIEventListener.Get(go).onClick = CharacterClick;
        }
        CharacterWrapContent.onInitializeItem = this.OnInitializeItem;

        //적용
        Util.RemoveAllChild(UsedCharacterWrapContent.gameObject, true);
        // The donor list gets one line's worth of cells, also recycled, through
        // UsedOnInitializeItem.
        for (int i = 0; i < (int)SoulStoneSuctionPanelValues.MAX_PVP_POS_COUNT_PER_LINE; ++i)
        {
            GameObject go = NGUITools.AddChild(UsedCharacterWrapContent.gameObject, CommonUsedCharacterPref);
            UIEventListener.Get(go).onClick = UsedCharacterClick;
        }
        UsedCharacterWrapContent.onInitializeItem = this.UsedOnInitializeItem;
        
		//팝업 리스트
		PopupList1.AddItem(TableManager.ParseUICode("N_D_UI_13"));
		PopupList1.AddItem(TableManager.ParseUICode("N_D_UI_14"));				

		// The order of items matters: SortCharList casts each popup's selected index to
		// SortOptionType1 or SortOptionType2, so an entry's position is its option.
		PopupList2.AddItem(TableManager.ParseUICode("N_D_UI_17"));
		PopupList2.AddItem(TableManager.ParseUICode("Hero_UI_72"));
		PopupList2.AddItem(TableManager.ParseUICode("Battle_Point_2"));

        ShowPanel();
	}	
    public override void Start()
    {
        base.Start();
        
        // The dropdown's panel is placed 10 depth above the character scroll view so the open list
        // draws over it.
        PopupList1.transform.parent.GetComponent<UIPanel>().depth =
            CharacterScrollView.GetComponent<UIPanel>().depth + 10;
    }

    private void ShowPanel()
    {
        // Runs from Init and again after a finished absorb, so every donor choice is dropped and
        // only the placeholder remains.
        usedCharInfoList.Clear();                   //적용리스트는 선택값 없어질때만 초기화
        usedCharInfoList.Add(new WELVAVEX.EFCharacterSoulEx.SoulItem());      //위치 강제이동 방지
        
        SortCharList();
        UpdateUsedCharList(true);
        SetSelectCharacter();
        SetAddedSoulStoneCount();
    }

    /// <summary>
    /// 캐릭터 정렬
    /// </summary>
    public void SortCharList()
    {  
        // The position comes from the first toggled child of SelectPositionRoot, whose name must
        // parse as an integer or int.Parse throws; with nothing toggled, position 0 is used.
        int selectChildIndex = 0;
        for (int i = 0; i < SelectPositionRoot.transform.childCount; ++i)
        {
            if (SelectPositionRoot.transform.GetChild(i).GetComponent<UIToggle>().value)
            {
                selectChildIndex = int.Parse(SelectPositionRoot.transform.GetChild(i).name);
                break;
            }
        }
        CHARACTER_POSITION characterPos = (CHARACTER_POSITION)selectChildIndex;

        // The chosen option is found by matching the label text against the popup's items, which
        // is why the change handlers set the label before calling here.
        string sortOption1Select = PopupList1.GetComponentInChildren<UILabel>().text;
        SortOptionType1 sortOption1 = (SortOptionType1)PopupList1.items.IndexOf(sortOption1Select);

        string sortOption2Select = PopupList2.GetComponentInChildren<UILabel>().text;
        SortOptionType2 sortOption2 = (SortOptionType2)PopupList2.items.IndexOf(sortOption2Select);

        int bitAttribute = Util.ToAttributeBit((ATTRIBUTE)TableManager.GetChar_ListByCharGroupIndex(selectCharGrp).Attribute);

        charInfoList.Clear();
        charInfoList = Util.SortCharacterInfo(characterPos, sortOption1, sortOption2, false, bitAttribute);


        //캐릭터 리스트
        for (int i = 0; i < charInfoList.Count; ++i)
        {
            if (charInfoList[i].charGrp == selectCharGrp)           //흡수당할 캐릭터가 리스트에 존재하지 않도록 한다.
            {
                // Only the first entry of the target group is removed, and the loop stops there.
                charInfoList.RemoveAt(i);
                break;
            }
        }

        UpdateCharList(true);
    }

    /// <summary>
    /// 캐릭터 리스트 갱신
    /// </summary>
    private void UpdateCharList(bool isResetClipping = false)
    {
        // The scroll range follows the list length; clipping is reset only on request, so a click
        // keeps the current scroll position.
        CharacterWrapContent.SetMinMaxIndex(charInfoList.Count);
        CharacterWrapContent.UpdateChildren();
        if (isResetClipping == true)
        {
            CharacterWrapContent.ResetClipping();
        }
    }

    void CharacterClick(GameObject go)
    {
        Common_Character character = go.GetComponent<Common_Character>();

        int usedCharCount = 0;
        for (int i = 0; i < usedCharInfoList.Count; ++i)
        {
            if (usedCharInfoList[i].charGrp == character.characterInfo.charGrp)
            {
                usedCharCount = usedCharInfoList[i].count;
            }
        }
        // One more unit needs (units already chosen + 1) × need stones; with need 10, 2 units
        // chosen and 25 stones, 25 < 30 refuses the click, while 30 stones allows it.
        if (character.characterInfo.soulStone < (usedCharCount + 1) * selectCharNeedTransCount)
        {
            character.ShowAddSoulStoneDir(0);
            return;
        }

        character.ShowAddSoulStoneDir( -1 * selectCharNeedTransCount);

        bool isAdded = false;

        //보스용 캐릭터에 적용되어 있는 영혼석 목록을 갱신한다
        for (int i = 0; i < usedCharInfoList.Count; ++i)
        {
            if (usedCharInfoList[i].charGrp == character.characterInfo.charGrp)
            {
                usedCharInfoList[i].count++;
                isAdded = true;
            }
        }
        // Inserting at Count - 1 keeps the placeholder last: [A, placeholder] becomes [A, B,
        // placeholder].
        if (isAdded == false)         //처음나왔던것은 리스트의 마지막에 삽입한다.
        {
            WELVAVEX.EFCharacterSoulEx.SoulItem item = new WELVAVEX.EFCharacterSoulEx.SoulItem();
            item.charGrp = character.characterInfo.charGrp;
            item.count = 1;

            int insertPoint = usedCharInfoList.Count - 1;
            usedCharInfoList.Insert(insertPoint, item);             //마지막 null캐릭터는 항상 마지막에.
        }

        UpdateCharList(false);
        // Clipping is reset only while the list has at most three entries (two donors plus the
        // placeholder); past that, FocusUsedCharList sets the scroll position instead.
        UpdateUsedCharList(usedCharInfoList.Count <= 3);
        FocusUsedCharList(character.characterInfo.charGrp);
        SetSelectCharacter();
        SetAddedSoulStoneCount();
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (charInfoList.Count > realIndex)
        {
            go.SetActive(true);
            Common_Character charGo = go.GetComponent<Common_Character>();
            if (null != charGo)
            {
                // A negative realIndex still passes the count check above and is read at its
                // absolute value.
                charGo.SetAttribute_Grade_BotInfo(charInfoList[System.Math.Abs(realIndex)]);

                charGo.ShowIsSummon(charInfoList[System.Math.Abs(realIndex)].grade > 0);
                        
                int locatedSoulstone = 0;

                for (int i = 0; i < usedCharInfoList.Count; ++i)
                {
                    if (charInfoList[System.Math.Abs(realIndex)].charGrp == usedCharInfoList[i].charGrp)
                    {
                        // The total is negative: 2 units at need 10 give -20, passed along with
                        // the per-unit need.
                        locatedSoulstone += (usedCharInfoList[i].count*-1 * selectCharNeedTransCount);
                    }
                }

                charGo.SetSoulStoneCount( locatedSoulstone , selectCharNeedTransCount );
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// 적용 캐릭터 리스트 갱신
    /// </summary>
    private void UpdateUsedCharList(bool isResetClipping = false)
    {
        UsedCharacterWrapContent.SetMinMaxIndex(usedCharInfoList.Count);
        UsedCharacterWrapContent.UpdateChildren();
        if (isResetClipping == true)
        {
            UsedCharacterWrapContent.ResetClipping();
        }
    }

    private void FocusUsedCharList(int charGrp)
    {
        int focusIndex = 0;
        for (int i = 0; i < usedCharInfoList.Count; ++i )
        {
            if( usedCharInfoList[i].charGrp == charGrp)
            {
                // Keeps the last matching index, which is the only one while each group appears
                // once.
                focusIndex = (int)i;
            }
        }

        // Focus starts two entries before the donor and never below zero: index 5 gives
        // SetFocus(3), index 1 gives SetFocus(0).
        if (focusIndex >= 2)
        {
            UsedCharacterWrapContent.SetFocus((int)(focusIndex-2)) ;
        }
        else
        {
            UsedCharacterWrapContent.SetFocus(0);
        }

        UsedCharacterWrapContent.UpdateChildren();
    }

    void UsedCharacterClick(GameObject go)
    {
        Common_UsedCharacter character = go.GetComponent<Common_UsedCharacter>();
        // Cells that carry no donor data ignore clicks.
        if (character.usedCharInfo == null)
        {
            return;
        }
        bool deleted = false;
        //보스용 캐릭터에 적용되어 있는 영혼석 목록을 갱신한다
        for (int i = 0; i < usedCharInfoList.Count; ++i)
        {
            if (usedCharInfoList[i].charGrp == character.usedCharInfo.charGrp)
            {
                // One unit is taken away; an entry that reaches zero is removed and i-- keeps the
                // loop from skipping the element that moved into its slot.
                usedCharInfoList[i].count--;
                if (usedCharInfoList[i].count == 0)
                {
                    usedCharInfoList.RemoveAt(i);
                    i--;
                    deleted = true;
                }
            }
        }

        if (deleted == false)           //캐릭터가 리스트에서 삭제될경우에는 Dir을 지워주어야 한다.
        {
            character.ShowAddSoulStoneDir(-1 * selectCharNeedTransCount);
        }        

        UpdateCharList(false);
        UpdateUsedCharList(false);
        SetSelectCharacter();
        SetAddedSoulStoneCount();
    }

    public void UsedOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (usedCharInfoList.Count > realIndex)
        {
            go.SetActive(true);            
            Common_UsedCharacter charGo = go.GetComponent<Common_UsedCharacter>();

            if (null != charGo)
            {
                charGo.SetData(usedCharInfoList[System.Math.Abs(realIndex)], selectCharNeedTransCount);
            }
        }
        else
        {
            // Unlike the main list, cells past the end stay active and show their empty state.
            go.GetComponent<Common_UsedCharacter>().ShowEmptyGroup();
        }
    }

    private void SetAddedSoulStoneCount()
    {
        int usedCharCount = 0;
                
        for (int i = 0; i < usedCharInfoList.Count; ++i)
        {
            usedCharCount += usedCharInfoList[i].count;
        }
        // With 3 units and TransValue 2, the group shows and the label reads 6; with no units the
        // group is hidden.
        AddedSoulStoneGroup.SetActive(usedCharCount > 0);
        AddedSoulStoneLabel.text = (selectCharTransValue * usedCharCount).ToString();
        SetSuctionButton();
    }

    private void SetSelectCharacter()
    {
        // The preview cell is created once from the character prefab and reused on every later
        // call.
        if (SelectCharacterRoot.transform.childCount == 0)
        {
            NGUITools.AddChild(SelectCharacterRoot, CommonCharacterPref);            
        }
        Common_Character commonChar = SelectCharacterRoot.transform.GetChild(0).GetComponent<Common_Character>();

        WELVAVEX.Character selectCharInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(selectCharGrp);
                
        if (selectCharInfo == null)
        {
            Debug.Log("selectCharInfo == null");
            SelectNameLabel.text = string.Empty;
        }
        else
        {
            commonChar.SetAttribute_Grade_BotInfo(selectCharInfo);
            commonChar.SetSoulStoneCount(0 , 0 );

            SelectNameLabel.text = commonChar.characterData.ClassName;
        }

        // DescLabel1 receives the need as a negative number along with the value; DescLabel2
        // receives the positive need, the target's class name and the value.
        DescLabel1.text = TextInterpretor.LDStringParser.Format(
            TableManager.ParseUICode("SoulStone_Absorb_04", false), 
            (-1*selectCharNeedTransCount).ToString(),
            selectCharTransValue.ToString()
            );        

        DescLabel2.text = TextInterpretor.LDStringParser.Format(
            TableManager.ParseUICode("SoulStone_Absorb_05", false), 
            selectCharNeedTransCount.ToString(), 
            commonChar.characterData.ClassName,
            selectCharTransValue.ToString()
            );        

        
        SetSuctionButton();
    }

    private void SetSuctionButton()
    {
        // The handler is replaced on every call; it asks for confirmation with the target's name
        // and calls SuctionReq only from the confirm callback.
        UIEventListener.Get(SuctionButton).onClick =
            (go) =>
            {
                Common_Character common_char = SelectCharacterRoot.transform.GetChild(0).GetComponent<Common_Character>();
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode
                    ("Absorb_Warning", new object[] { common_char.characterData.ClassName }, () => SuctionReq());
            };

        // The button is active only when the list holds more than the placeholder, that is, at
        // least one donor.
        SuctionButton.collider.enabled = usedCharInfoList.Count > 1;
        SuctionButton.GetComponent<UIButton>().EnableColor(usedCharInfoList.Count > 1);
    }


    private void SuctionReq()
    {
        WELVAVEX.EFCharacterSoulEx.Req req = new WELVAVEX.EFCharacterSoulEx.Req();
        req.charGrpTo = selectCharGrp;
        // Count - 1 leaves out the trailing placeholder, and units become stones: 3 units at need
        // 10 send 30.
        for (int i = 0; i < usedCharInfoList.Count-1; ++i)
        {
            WELVAVEX.EFCharacterSoulEx.SoulItem item = new WELVAVEX.EFCharacterSoulEx.SoulItem();
            item.charGrp = usedCharInfoList[i].charGrp;
            item.count = usedCharInfoList[i].count * selectCharNeedTransCount;

            req.charGrpFrom.Add(item);
        }

        req.SetCallBack(SuctionAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    private void SuctionAck(string data)
    {
        WELVAVEX.EFCharacterSoulEx.Ack ack = NJson.Decode<WELVAVEX.EFCharacterSoulEx.Ack>(data);

        // The effects play first; storing the returned assets and rebuilding the panel happen in
        // the callback after the last timer.
        ShowSuctionEff(
            () =>
            {                              
                Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.charGrpTo, true);      //SetAssetInfo 먼저 호출해야 화면 위치에 대한 정보 저장됨.
                Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(ack.charGrpFrom);

                
                ShowPanel();
            }
            ,ack.charGrpTo.count
        );
    }

    private void ShowSuctionEff(System.Action callback , int addedCount )
    {
        // Cells are sorted by local x so that spark delays increase from left to right.
        List<Common_UsedCharacter> usedCharList = new List<Common_UsedCharacter>();
        for (int i = 0; i < UsedCharacterWrapContent.transform.childCount; ++i)
        {
            usedCharList.Add(UsedCharacterWrapContent.transform.GetChild(i).GetComponent<Common_UsedCharacter>());
        }

        usedCharList.Sort(
            (x, y) =>
                x.transform.localPosition.x.CompareTo(
                    y.transform.localPosition.x)
            );

        float totalDelay = 0;

        Vector3[] uicorners = UsedCharacterScrollView.panel.worldCorners;
        for (int i = 0; i < usedCharList.Count; ++i)
        {
            // Cells without data, and cells whose x lies outside the scroll panel's world corners
            // (index 0 on the left, 2 on the right), get no spark.
            if (usedCharList[i].usedCharInfo == null)
            {
                continue;
            }            

            //화면에 안보이는 부분은 skip함
            if (usedCharList[i].transform.position.x < uicorners[0].x)
            {
                continue;
            }

            if (usedCharList[i].transform.position.x > uicorners[2].x)
            {
                continue;
            }

            // The delay uses the index in the sorted list, skipped cells included, and totalDelay
            // adds them up: sparks at i = 1, 2, 3 give 0.6, so the final timer fires at 0.4 + 0.6
            // + 0.7 = 1.7 seconds.
            usedCharList[i].ShowSparkEff(i * 0.1f);
            totalDelay += i * 0.1f;
        }

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(
            (obj) =>
            {
                // Each timer does nothing once bDestroy is set, so effects and the callback do not
                // run on a destroyed panel.
                if (bDestroy)
                {
                    return;
                }
                GameObject go = NGUITools.AddChild(ArrowEffRoot, ArrowEffPref);
                go.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(100);
            },
            "ShowSuctionEff",
            0.3f,
            false,
            false
            );

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
        {
            if (bDestroy)
            {
                return;
            }
            GameObject go = NGUITools.AddChild(FlashEffRoot, FlashEffPref);
            go.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(100);
            NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Get_Character]);
        },
            "ShowSuctionEff2",
            0.4f,
            false,
            false
            );

        // The target's spark starts at 0.4 seconds, together with the flash timer, and shows the
        // count returned by the server.
        SelectCharacterRoot.transform.GetChild(0).GetComponent<Common_Character>().ShowSparkEff(0.4f,addedCount );


        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(
            (obj) =>
            {
                if (bDestroy)
                {
                    return;
                }
                // The callback is cleared after its one call.
                callback.Invoke();
                callback = null;

            },
            "ShowSuctionEff4",
            0.4f + totalDelay + 0.7f,
        false,
        false
        );
        
    }


    public void HelpClick()
    {
        Singleton<GameManager>.instance.UIManager.ShowHelpPopup(HELP_POPUP.SOUL_STONE_SUCTION, null);
    }

    public void ChangeSortOption1(GameObject gob, string select)
    {
        UIPopupList popup = gob.GetComponent<UIPopupList>();

        if (null != popup)
        {
            UILabel sortLabel = popup.GetComponentInChildren<UILabel>();
            if (null != sortLabel)
            {
                // The label is updated before sorting because SortCharList reads the chosen option
                // from this label's text.
                sortLabel.text = select;
            }
            SortCharList();

        }
    }

    public void ChangeSortOption2(GameObject gob, string select)
    {
        UIPopupList popup = gob.GetComponent<UIPopupList>();
        if (null != popup)
        {
            UILabel sortLabel = popup.GetComponentInChildren<UILabel>();
            if (null != sortLabel)
            {
                // Same as ChangeSortOption1, but for the second sort option.
                sortLabel.text = select;
            }
            SortCharList();
        }
    }
}
