/*
 * Shows a scrollable list of characters that can be filtered by tab and sorted. The list is either
 * the player's own roster, built from the character table and owned data, or a friend's characters
 * passed in as relay data. Init builds the source list CharacterInfoList, creates a pool of 12
 * recycled list items, and restores the tab, sort and attribute choices. Those choices are kept in
 * static fields, so they survive closing and reopening the panel until InitIsOnSortList resets
 * them. A tab change rebuilds CurrentCharacterInfoList from the source list by position, SortList
 * then replaces it with a sorted result, and OnInitializeItem fills each recycled item from it as
 * the wrap content scrolls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterListPanel : BasePanel
{
    /// <summary>
    /// Index i holds the toggle for tab value i + 1, so ALL sits at index 0 and BACK at index 3.
    /// Init and CheckTabNewLabel both index into this array by that order.
    /// </summary>
    public GameObject[]     TabButton = new GameObject[4];
    /// <summary>
    /// Item order must match SortOptionType1 values, because ChangeSortOption1 casts the selected
    /// item's index to that enum and Init reads items by the enum value.
    /// </summary>
    public UIPopupList      SortList1;
    /// <summary>
    /// Holds four items whose order must match SortOptionType3, for the same index-to-enum cast as
    /// SortList1.
    /// </summary>
    public UIPopupList      SortList2;
    public UIToggle[]       AttributeSortList;
    public UILabel          CharacterCount;
    public UILabel          CharacterMaxCount;

    public GameObject       EmptyLabel;
    public GameObject       CharacterListObject;

    //캐릭터 보여주는 부분
    public EFUIWrapContent CharacterListParent;
    public GameObject CharacterSimplePrefab;

    /// <summary>
    /// Every value after NONE maps to a TabButton index by subtracting one. NONE means no tab has
    /// been chosen yet.
    /// </summary>
    public enum CharacterListTabType
    {
        NONE    = 0,
        ALL,
        FORWARD,
        MID,
        BACK
    }

    /// <summary>
    /// Static, so the last chosen tab is restored the next time a panel runs Init.
    /// </summary>
    public static CharacterListTabType CurrentListTabType = CharacterListTabType.NONE;
    public static SortOptionType1 CurrentSortOption1 = SortOptionType1.AscendingOrder;
    public static SortOptionType3 CurrentSortOption2 = SortOptionType3.BATTLE_POINT;
    /// <summary>
    /// Static list actually shown. SetCurrentCharacterInfoList clears and refills it, and SortList
    /// replaces it with the sorted result.
    /// </summary>
    public static List<LDCharacterProperty> CurrentCharacterInfoList = new List<LDCharacterProperty>();

    /// <summary>
    /// Full source list for this panel instance, built once in Init and never filtered itself.
    /// </summary>
    public List<LDCharacterProperty> CharacterInfoList = new List<LDCharacterProperty>();

    /// <summary>
    /// Filled only on a friend visit. It backs GetFriendCharacterInfo and the friend overload of
    /// the sort.
    /// </summary>
    private List<WELVAVEX.Character> friendCharList = new List<WELVAVEX.Character>();

    [HideInInspector]
    public static bool IsMustJewelInven = false;

    /// <summary>
    /// One flag per attribute, mirroring the AttributeSortList toggles. It is static, so the toggle
    /// states are restored on the next Init.
    /// </summary>
    private static bool[] IsOnAttributeSortList = new bool[(int)ATTRIBUTE.MAX];

    /// <summary>
    /// Reset to false in Init. The first ChangeSortOption1 call after that only records the choice
    /// and sets this flag, and later calls also sort.
    /// </summary>
    private bool IsFirstOption1 = false;
    private bool IsFirstOption2 = false;

    private bool IsFriendVisit = false;

    /// <summary>
    /// Counts owned characters, those with grade 1 or more, and is only incremented in
    /// SetAllCharacterList.
    /// </summary>
    private int count;

    /// <summary>
    /// Restores every static choice to its default, so the next Init selects the first tab with no
    /// attributes on.
    /// </summary>
    public static void InitIsOnSortList()
    {
        for(int i = 0; i < IsOnAttributeSortList.Length; i++)
        {
            IsOnAttributeSortList[i] = false;
        }
        CurrentSortOption1 = SortOptionType1.AscendingOrder;
        CurrentSortOption2 = SortOptionType3.BATTLE_POINT;
        CurrentListTabType = CharacterListTabType.NONE;
    }

    //UI Popup List 초기화
    public void PopupListInit()
    {
        // Items are appended without clearing first, in the order the sort option enums expect.
        SortList1.AddItem(TableManager.ParseUICode("N_D_UI_13", true));
        SortList1.AddItem(TableManager.ParseUICode("N_D_UI_14", true));

        SortList2.AddItem(TableManager.ParseUICode("N_D_UI_17", true));
        SortList2.AddItem(TableManager.ParseUICode("Hero_UI_72", true));
        SortList2.AddItem(TableManager.ParseUICode("Battle_Point_2", true));
        SortList2.AddItem(TableManager.ParseUICode("Common_UI_15", true));

        // Raises the depth of the UIPanel on the popup's parent by 10. In NGUI a higher depth
        // draws over panels of lower depth.
        if(SortList1.transform.parent.GetComponent<UIPanel>() != null)
        {
            SortList1.transform.parent.GetComponent<UIPanel>().depth += 10;
        }
    }

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        PopupListInit();

        // A non-null relay value is treated as a friend's character list, which switches the whole
        // panel into friend-visit mode.
        if(data.relayValue != null)
        {
            IsFriendVisit = true;
            friendCharList = (List<WELVAVEX.Character>)data.relayValue;

            foreach(WELVAVEX.Character chr in friendCharList)
            {
                // Converts each friend character by its group, grade and costume id into the same
                // property type the own list uses.
                LDCharacterProperty temp = new LDCharacterProperty(chr.charGrp, chr.grade, chr.costume.id);
                CharacterInfoList.Add(temp);
            }

            // Owned and total counts only apply to the player's own roster, so they are hidden
            // here.
            CharacterCount.gameObject.SetActive(false);
            CharacterMaxCount.gameObject.SetActive(false);
        }
        else
        {
            SetAllCharacterList();
        }

        // Only 12 item objects are created. The wrap content reuses them while scrolling, and
        // OnInitializeItem refills each one with the entry for its position.
        for (int i = 0; i < 12; ++i)
        {
            GameObject temObj = NGUITools.AddChild(CharacterListParent.gameObject, CharacterSimplePrefab);

            Common_CharacterSimple charb = temObj.GetComponent<Common_CharacterSimple>();
            UIEventTrigger touchcam = temObj.GetComponent<UIEventTrigger>();
            // On a friend visit no click handler is attached, so friend items cannot open the info
            // panel.
            if(null != touchcam && null != charb && !IsFriendVisit)
            {
                EventDelegate temp = new EventDelegate();
                temp.Set(gameObject.GetComponent<CharacterListPanel>(), "CharacterClicked");
                // Binds the item's own Common_CharacterSimple as the argument, so CharacterClicked
                // receives the item that was tapped.
                EventDelegate.Parameter tempParam = new EventDelegate.Parameter(charb, string.Empty);
                temp.parameters[0] = tempParam;
                touchcam.onClick.Add(temp);
            }
            
        }


        CharacterListParent.SortBasedOnScrollMovement();
        CharacterListParent.onInitializeItem = OnInitializeItem;
        
        IsFirstOption1 = false;
        IsFirstOption2 = false;
        if (!IsFriendVisit)
        {
            // Restores the popup selections from the static options. The enum value must be within
            // the item count added in PopupListInit.
            SortList1.value = SortList1.items[(int)CurrentSortOption1];
            SortList2.value = SortList2.items[(int)CurrentSortOption2];
            for (int i = 0; i < AttributeSortList.Length; i++)
            {
                AttributeSortList[i].Set(IsOnAttributeSortList[i]);
            }

            if (CharacterListTabType.NONE == CurrentListTabType)
            {
                TabButton[0].GetComponent<UIToggle>().Set(true);
            }
            else
            {
                // For example, MID has value 3 and selects TabButton[2].
                TabButton[(int)CurrentListTabType - 1].GetComponent<UIToggle>().Set(true);
            }
        }
        else
        {
            for (int i = 0; i < AttributeSortList.Length; i++)
            {
                AttributeSortList[i].Set(IsOnAttributeSortList[i]);
            }

            if (CharacterListTabType.NONE == CurrentListTabType)
            {
                TabButton[0].GetComponent<UIToggle>().Set(true);
            }
            else
            {
                TabButton[(int)CurrentListTabType - 1].GetComponent<UIToggle>().Set(true);
            }
        }

        // While the tutorial panel exists, the ALL list is built directly, whatever tab was
        // restored.
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null)
        {
            ChangeListType(CharacterListTabType.ALL);
        }

    }

    /// <summary>
    /// Builds the own roster from table rows with open value 1, merging each row with the account's
    /// character of the same evolution group.
    /// </summary>
    private void SetAllCharacterList()
    {
        // SetBaseCharacterInfo
        RowDataContainer.Char_List.DataSegment[] baseCharacterInfo = TableManager.GetChar_ListByOpen(1);
        foreach (RowDataContainer.Char_List.DataSegment model in baseCharacterInfo)
        {
            LDCharacterProperty characterInfo;
            WELVAVEX.Character info = Singleton<GameManager>.instance.NetdataManager.GetCharacter(model.Evolution_Group_Index);
            if (info == null)
            {
                // A character the account lacks is listed at the table's start grade with costume
                // id 0 and is not counted.
                characterInfo = new LDCharacterProperty(model.Evolution_Group_Index, model.Start_Grade, 0);
            }
            else
            {
                // A stored grade of 0 falls back to the start grade for display. Such a character
                // is still not counted, since only grade 1 or more increments count.
                characterInfo = new LDCharacterProperty(model.Evolution_Group_Index, info.grade == 0 ? model.Start_Grade : info.grade, info.costume.id);
                if (info.grade >= 1)
                {
                    count++;
                }
            }

            CharacterInfoList.Add(characterInfo);
        }

        CheckTabNewLabel();

        CharacterCount.text = count.ToString();
        // The custom format keeps " / " literally and writes the number for 0, so 25 entries show
        // " / 25".
        CharacterMaxCount.text = CharacterInfoList.Count.ToString(" / 0");
    }

    //현재 정보에 따라 캐릭터 나눠서 리스팅
    public void ChangeListType(CharacterListTabType type, bool IsResetClipping = true)
    {
        // NONE is ignored and leaves the stored tab and list unchanged.
        if(type == CharacterListTabType.NONE)
        {
            return;
        }

        CurrentListTabType = type;

        // The list object is only switched on here for the own roster.
        if (!IsFriendVisit)
        {
            CharacterListObject.SetActive(true);
        }

        SetCurrentCharacterInfoList(type);
        // The scroll range is set from the unsorted filtered count, and SortList sets it again for
        // the own roster.
        CharacterListParent.SetMinMaxIndex(CurrentCharacterInfoList.Count);
        SortList();
    }

    //현재 타입에 따라서 sort리스트 만들어 둠
    public void SetCurrentCharacterInfoList(CharacterListTabType type)
    {
        // The list is cleared first, so a type the switch does not handle, such as NONE, leaves it
        // empty.
        CurrentCharacterInfoList.Clear();

        switch(type)
        {
            case CharacterListTabType.ALL:
                foreach (LDCharacterProperty info in CharacterInfoList)
                {
                    CurrentCharacterInfoList.Add(info);
                }
                break;
            // The tab-to-position mapping is inverted: FORWARD keeps THIRD-position characters and
            // BACK keeps FIRST.
            case CharacterListTabType.FORWARD:
                foreach (LDCharacterProperty info in CharacterInfoList)
                {
                    if ((int)CHARACTER_POSITION.THIRD == info.Position)
                    {
                        CurrentCharacterInfoList.Add(info);
                    }
                }
                break;
            case CharacterListTabType.MID:
                foreach (LDCharacterProperty info in CharacterInfoList)
                {
                    if ((int)CHARACTER_POSITION.SECOND == info.Position)
                    {
                        CurrentCharacterInfoList.Add(info);
                    }
                }
                break;
            case CharacterListTabType.BACK:
                foreach (LDCharacterProperty info in CharacterInfoList)
                {
                    if ((int)CHARACTER_POSITION.FIRST == info.Position)
                    {
                        CurrentCharacterInfoList.Add(info);
                    }
                }
                break;
        }
    }

    public void TabClick(GameObject gob, bool IsOn)
    {
        // Only the toggle turning on acts, so the outgoing tab's off event does not rebuild the
        // list a second time.
        if (IsOn && null != gob)
        {
            // Tabs are told apart by object name, so they must be named Tab1 to Tab4. Any other
            // name does nothing.
            if ("Tab1" == gob.name)
            {
                ChangeListType(CharacterListTabType.ALL);
            }
            else if ("Tab2" == gob.name)
            {
                ChangeListType(CharacterListTabType.FORWARD);
            }
            else if ("Tab3" == gob.name)
            {
                ChangeListType(CharacterListTabType.MID);
            }
            else if ("Tab4" == gob.name)
            {
                ChangeListType(CharacterListTabType.BACK);
            }
        }
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // With NONE the item is left as it was, neither filled nor hidden.
        switch(CurrentListTabType)
        {
            case CharacterListTabType.ALL:
            case CharacterListTabType.FORWARD:
            case CharacterListTabType.MID:
            case CharacterListTabType.BACK:
                // With 5 entries, realIndex 0 to 4 shows an entry and realIndex 5 or more hides
                // the item. Entries are read at the absolute value of realIndex.
                if(CurrentCharacterInfoList.Count > realIndex)
                {
                    go.SetActive(true);
                    Common_CharacterSimple charb = go.GetComponent<Common_CharacterSimple>();
                    if(null != charb && null != CurrentCharacterInfoList[Mathf.Abs(realIndex)] && !IsFriendVisit)
                    {
                        charb.SetData(CurrentCharacterInfoList[Mathf.Abs(realIndex)]);
                    }
                    else if (null != charb && null != CurrentCharacterInfoList[Mathf.Abs(realIndex)] && IsFriendVisit && GetFriendCharacterInfo(CurrentCharacterInfoList[Mathf.Abs(realIndex)].Evolution_Group_Index) != null)
                    {
                        charb.SetData(GetFriendCharacterInfo(CurrentCharacterInfoList[Mathf.Abs(realIndex)].Evolution_Group_Index));
                    }
                    else
                    {
                        go.SetActive(false);
                    }
                }
                else
                {
                    go.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Linear search of the friend list that returns the first character with the given group, or
    /// null if none matches.
    /// </summary>
    private WELVAVEX.Character GetFriendCharacterInfo(int charGrp)
    {
        foreach(WELVAVEX.Character chr in friendCharList)
        {
            if(chr.charGrp == charGrp)
            {
                return chr;
            }
        }
        return null;
    }

    //리스트에 변경이 있을때 속성이 true인 것은 리스트에 포함
    public void SelectAttributeToggle()
    {
        bool isChange = false;
        //변화가 있는지 체크
        for (int i = 0; i < AttributeSortList.Length; i++)
        {
            // Every toggle value is copied into the static flags, even when no change is found.
            if (IsOnAttributeSortList[i] != AttributeSortList[i].value)
            {
                isChange = true;
            }
            IsOnAttributeSortList[i] = AttributeSortList[i].value;
        }

        // The list is rebuilt from the source list before sorting, so the result starts from every
        // character of the tab rather than from the previous result.
        if(isChange)
        {
            SetCurrentCharacterInfoList(CurrentListTabType);
            SortList();
        }
    }

    public void ChangeSortOption1(GameObject gob, string select)
    {
        UIPopupList pob = gob.GetComponent<UIPopupList>();
        if(null != pob)
        {
            // The selected item's index becomes the enum value, so item order and enum order must
            // match.
            CurrentSortOption1 = (SortOptionType1)pob.items.IndexOf(select);
            if (IsFirstOption1)
            {
                SortList();
            }
            else
            {
                IsFirstOption1 = true;
            }
            UILabel com = pob.GetComponentInChildren<UILabel>();
            if(null != com)
            {
                com.text = select;
            }
        }
    }

    public void ChangeSortOption2(GameObject gob, string select)
    {
        UIPopupList pob = gob.GetComponent<UIPopupList>();
        if (null != pob)
        {
            // Same index-to-enum cast for the second popup, and the first call after Init again
            // only records the choice.
            CurrentSortOption2 = (SortOptionType3)pob.items.IndexOf(select);
            if (IsFirstOption2)
            {
                SortList();
            }
            else
            {
                IsFirstOption2 = true;
            }
            UILabel com = pob.GetComponentInChildren<UILabel>();
            if (null != com)
            {
                com.text = select;
            }
        }
    }

    public void SortList()
    {
        Debug.Log("----- SortList -----");

        if (!IsFriendVisit)
        {
            // The sorter also receives the attribute toggles, and its returned list replaces the
            // shown list.
            CurrentCharacterInfoList = Util.SortCharacterInfo(CurrentCharacterInfoList, AttributeSortList, CurrentSortOption1, CurrentSortOption2);

            CharacterListParent.SetMinMaxIndex(CurrentCharacterInfoList.Count);

            // The empty label is only driven for the own roster.
            if (CurrentCharacterInfoList.Count == 0)
            {
                EmptyLabel.SetActive(true);
            }
            else
            {
                EmptyLabel.SetActive(false);
            }
        }
        else
        {
            // The friend overload also receives friendCharList and does not reset the scroll range
            // or the empty label. It only refreshes the existing children.
            CurrentCharacterInfoList = Util.SortCharacterInfo(friendCharList, CurrentCharacterInfoList, AttributeSortList, CurrentSortOption1, CurrentSortOption2);
            CharacterListParent.UpdateChildren();
        }
        // Clipping is reset and items are reordered after every sort, so the view starts again
        // from the first entries.
        CharacterListParent.ResetClipping();
        CharacterListParent.SortBasedOnScrollMovement();

    }

    public void CharacterClicked(Common_CharacterSimple com)
    {
        // The sound plays before the panel state check, so it is heard even when the click is then
        // ignored.
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)UI_GLOBAL_SOUND_TYPE.EQUIPMENT]);

        GameObject pob = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL);
        // Clicks are ignored unless the list panel exists and is in the SHOW state.
        if (null == pob || pob.GetComponent<BasePanel>().panelState != BasePanel.PANEL_STATE.SHOW)
        {
            return;
        }

        // The info panel receives the tapped item's table data, wrapped in an object array as its
        // relay value.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_INFO_PANEL, new object[] { com.CharTableData }));
    }

    public void ChangeModeClicked()
    {

    }

    private void CheckTabNewLabel()
    {
        // Badges are removed from all four tabs first, so repeated calls do not stack them.
        for (int i = 0; i < 4; i++)
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(TabButton[i]);
        }

        if (Util.CheckNewLabel(CHARACTER_POSITION.ALL))
        {
            // Every tab badge uses the same scale and offset.
            Singleton<GameManager>.instance.UIManager.AddNewObj(TabButton[0], 0.8f, -70, 15);
        }

        if (Util.CheckNewLabel(CHARACTER_POSITION.FIRST))
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(TabButton[1], 0.8f, -70, 15);
        }

        if (Util.CheckNewLabel(CHARACTER_POSITION.SECOND))
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(TabButton[2], 0.8f, -70, 15);
        }

        if (Util.CheckNewLabel(CHARACTER_POSITION.THIRD))
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(TabButton[3], 0.8f, -70, 15);
        }
    }
}
