/*
 * Shows the friend boss list. On init it requests the list from the game server. The response
 * handler drops entries with 90 seconds or less left, sorts the rest, builds one grid item per
 * boss and selects an entry. The selection is held in iSelectedDungeonListIndex, an index into the
 * grid's children. Scroll stops, item clicks and item timers that expire all route through
 * SetSelectedDungeonIndex, which picks the description or member sheet, publishes the chosen boss
 * to NetdataManager and refreshes the start button from the boss status, its expiry and the
 * player's try count. The start and reward buttons act on the boss at the current index.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

/*
 *  친구보스 메인 패널 스크립트
 */
public class FriendBossMainPanel : BasePanel
{
    // 인스펙터 속성
    public GameObject kLeftGroup;
    public UIScrollView kRuinsScrollView;
    /// <summary>
    /// Parent of one list item per boss. Its child order is the index space used by every ByIndex
    /// method and by iSelectedDungeonListIndex. The empty-list placeholder is not parented here.
    /// </summary>
    public UIGrid kRuinsGrid;
    public UILabel kDungeonNameLabel;
    public UILabel kTopInfomationButtonLabel;
    public UILabel kTopMemberButtonLabel;
    public UILabel kTopRewardListButtonLabel;
    public UILabel kBottomArtifactDepotButtonNameLabel;
    public UILabel kBottomArtifactDepotButtonCountLabel;
    public UILabel kBottomReadyToStartButtonNameLabel;
    public UILabel kStatusMessageLabel;
    public UIButton kBottomReadyToStartButton;
    public MainInfomationSheet kInfomationSheet;
    public MainMemberSheet kMemberSheet;
    /// <summary>
    /// The sheet opened last. SetSelectedDungeonIndex reads it to decide which sheet to refresh a
    /// second time.
    /// </summary>
    public SheetType enActivateSheet = SheetType.Sheet_Description;
    public GameObject kBackgroundPanningObject;
    /// <summary>
    /// Prefab cloned by AddDungeonListItem for real entries and for the empty placeholder. It must
    /// carry a FriendBossMainRuinsListItem for the data to be bound.
    /// </summary>
    public GameObject kpfRuinsMainListItem;

    // 캐쉬 속성
    private long strFocusUID;
    /// <summary>
    /// -1 means no selection. GetCurrentDungeonListIndex rewrites any out-of-range value to 0 while
    /// the grid has items, so this field can change during a read.
    /// </summary>
    protected int iSelectedDungeonListIndex = -1;

    // 상수 속성
    public enum SheetType
    {
        Sheet_Description = 0,
        Sheet_MemberList = 1,
    }
    /// <summary>
    /// CloseEnter disables the start button. The other two states enable it and differ only in the
    /// label.
    /// </summary>
    public enum StartButtonState
    {
        State_NormalEnter = 0,
        State_RetryEnter = 1,
        State_CloseEnter = 2,
    }


    /* CALLBACK FUNCTIONS *********************************************************************************************/
    /// <summary>
    /// 초기화 호출시 한번만 출력되는 함수입니다.
    /// </summary>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // 언어 설정
        kTopInfomationButtonLabel.text = TableManager.ParseUICode(kTopInfomationButtonLabel.text, true);
        kTopMemberButtonLabel.text = TableManager.ParseUICode(kTopMemberButtonLabel.text, true);
        kTopRewardListButtonLabel.text = TableManager.ParseUICode(kTopRewardListButtonLabel.text, true);
        kBottomArtifactDepotButtonNameLabel.text = TableManager.ParseUICode(kBottomArtifactDepotButtonNameLabel.text, true);
        kStatusMessageLabel.text = TableManager.ParseUICode(kStatusMessageLabel.text, true);
        // Table name of dungeon id 1401 as the initial title. The sheet refresh methods overwrite
        // it with the selected stage name.
        kDungeonNameLabel.text = TableManager.GetDungeonInfoByDungeonID(1401).Name;
        kBottomReadyToStartButtonNameLabel.text = TableManager.ParseUICode("N_D_UI_3", true);
        // Dragging hides the background panning object. When the scroll stops, the nearest item is
        // re-selected and the object is shown again.
        kRuinsScrollView.onDragStarted = UpdateScrollEff;
        kRuinsScrollView.onStoppedMoving = UpdateSelectScroll;

        // 진입버튼 상태 설정
        SetStartButtonState(StartButtonState.State_CloseEnter);

        // 패킷 전송
        WELVAVEX.EFFriendBossList.Req req = new WELVAVEX.EFFriendBossList.Req();
        // The start button was disabled just above and stays so until Callback_FriendBossListRecv
        // builds the list and a selection from the response.
        if (req != null)
        {
            req.SetCallBack(Callback_FriendBossListRecv);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }

        // scripttable 에서 새로고침시 바로 있던 방으로 진입하기 위한 조건 
        if (data != null && data.relayValue != null)
        {
            // Owner uid to focus on. Callback_FriendBossListRecv selects and centres that owner's
            // boss instead of the first entry, and zero keeps the default first-entry selection.
            strFocusUID = (long)data.relayValue;
        }
    }

    /// <summary>
    /// Start 이벤트시 호출됩니다.
    /// </summary>
    public override void Start()
    {
        base.Start();
        // Paired with the removal in OnDestroy so the handler does not stay registered after the
        // panel is destroyed.
        EventListener.RegistEvent(Callback_OnLimitTime);
    }

    /// <summary>
    /// Destory 이벤트시 호출됩니다.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        EventListener.RemoveEvent(Callback_OnLimitTime);
    }
    /* DELEGATE CALLBACK FUNCTIONS ************************************************************************************/
    /// <summary>
    /// 던전 제한 시간이 끝나 선택된 던전 정보를 갱신합니다.
    /// </summary>
    /// <param name="kInstigator"></param>
    public void Callback_OnLimitTime(object kInstigator)
    {
        // Only events whose instigator is a list item are handled. Re-applying the current index
        // reruns the sheet and button refresh, which rechecks the ttl condition that enables the
        // start button.
        FriendBossMainRuinsListItem kRuinsListItem = kInstigator as FriendBossMainRuinsListItem;
        if (kRuinsListItem == null)
        {
            return;
        }
        SetSelectedDungeonIndex(GetCurrentDungeonListIndex());
    }

    /// <summary>
    /// scroll Item 이미지 원근감
    /// </summary>
    private void UpdateScrollEff()
    {
        // Hidden while dragging. UpdateSelectScroll shows it again once the scroll stops.
        kBackgroundPanningObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// scroll 이동후 가운데 가깝 던전의 정보가 sheet에 보여지게 됩니다.
    /// </summary>
    private void UpdateSelectScroll()
    {
        // With no grid items there is nothing to select. The empty placeholder is not a grid
        // child, so it never counts here.
        if (GetDungeonListItemCount() == 0)
            return;

        // Keyed by distance to kLeftGroup, so the first entry in iteration order is the nearest
        // item.
        System.Collections.Generic.SortedDictionary<float, Transform> sortDunList = new System.Collections.Generic.SortedDictionary<float, Transform>();
        for (int i = 0; i < kRuinsGrid.transform.childCount; i++)
        {
            // Every item is first shrunk to 0.8 scale and half opacity. Only the nearest one is
            // restored below.
            kRuinsGrid.GetChild(i).transform.localScale = Variable.GetVector3(0.8f, 0.8f, 0.8f);
            kRuinsGrid.GetChild(i).transform.GetComponent<UIWidget>().alpha = 0.5f;

            float mag = (kLeftGroup.transform.position - kRuinsGrid.GetChild(i).position).magnitude;
            // If two items sit at exactly the same distance, the one earlier in child order is
            // kept.
            if (!sortDunList.ContainsKey(mag))
            {
                sortDunList.Add(Mathf.Abs(mag), kRuinsGrid.GetChild(i));
            }
        }

        // Only the first (smallest distance) entry is processed. It is restored to full scale and
        // opacity and becomes the selection.
        foreach (System.Collections.Generic.KeyValuePair<float, Transform> dunOb in sortDunList)
        {
            dunOb.Value.transform.localScale = new Vector3(1f, 1f, 1f);
            dunOb.Value.transform.GetComponent<UIWidget>().alpha = 1.0f;
            SetSelectedDungeonIndex(GetDungeonListIndexByDungeonItem(dunOb.Value.GetComponent<FriendBossMainRuinsListItem>()));
            break;
        }
        kBackgroundPanningObject.gameObject.SetActive(true);
    }

    /// <summary>
    /// 친구보스 리스트에서 진입가능한 던전인지 판별 합니다
    /// </summary>
    /// <param name="ttl"></param>
    /// <returns></returns>
    public static bool IsEnterFriendBossDungeon(System.DateTime ttl)
    {
        // Entries with 90 seconds or less before ttl, including ones already past it, count as not
        // enterable. Example: a ttl 60 s ahead gives 60 <= 90, so the result is false.
        if ((ttl - Singleton<GameManager>.instance.NetdataManager.GetServerTime()).TotalSeconds <= 90)
        {
            return false;
        }
        return true;
    }

    public void Callback_FriendBossListRecv(string data)
    {
        // Decoded before the destroyed check. The result is discarded if the panel was destroyed
        // while the request was pending.
        WELVAVEX.EFFriendBossList.Ack resp = NJson.Decode<WELVAVEX.EFFriendBossList.Ack>(data);

        if (base.bDestroy != false)
        {
            // 방어 코드
            return;
        }
        // The full, unfiltered response is stored. Only the list shown on this panel is filtered.
        Singleton<GameManager>.instance.GamedataManager.SetFriendBossList(resp);

        // 목록 정렬
        System.Collections.Generic.List<WELVAVEX.EFFriendBossList.Boss> friendBossList =
            new System.Collections.Generic.List<WELVAVEX.EFFriendBossList.Boss>(resp.iList.ToArray());
        friendBossList.RemoveAll(x => IsEnterFriendBossDungeon(x.ttl) == false);
        // Ascending by tries * 1,000,000 + 1,000,000 + seconds until ttl. Bosses the player has
        // tried fewer times come first, and among equal counts the one that expires sooner.
        // Example: 0 tries with 300 s left gives 1,000,300; 0 tries with 3,600 s left gives
        // 1,003,600; 1 try with 100 s left gives 2,000,100.
        friendBossList.Sort((a, b) =>
        {
            System.TimeSpan timeA = Singleton<GameManager>.instance.NetdataManager.GetServerTime() - a.ttl;
            System.TimeSpan timeB = Singleton<GameManager>.instance.NetdataManager.GetServerTime() - b.ttl;
            // The filter has left every ttl ahead of server time, so these values are negative.
            // Subtracting them therefore adds the remaining seconds.
            int iMagnifyA = (int)timeA.TotalSeconds;
            int iMagnifyB = (int)timeB.TotalSeconds;

            int iOrderA = (GetDungeonTryCount(a) * 1000000) + (1000000 - iMagnifyA);
            int iOrderB = (GetDungeonTryCount(b) * 1000000) + (1000000 - iMagnifyB);

            return iOrderA.CompareTo(iOrderB);
        });

        // Items are added in sorted order. The focus lookup below relies on the grid index
        // matching the position in friendBossList.
        foreach (WELVAVEX.EFFriendBossList.Boss boss in friendBossList.ToArray())
        {
            AddDungeonListItem(boss);
        }
        // Shows the sum of currencies 26 and 25 against the RELIC_LIMIT table value.
        // Callback_GotoAdventure refuses entry once the same sum reaches that limit.
        kBottomArtifactDepotButtonCountLabel.text = TextInterpretor.LDStringParser.Format(
            TableManager.ParseUICode("Friend_Dungeon_UI_9", false),
            (Singleton<GameManager>.instance.NetdataManager.GetCurrency(26, 0) + Singleton<GameManager>.instance.NetdataManager.GetCurrency(25, 0)).ToString(),
            System.Convert.ToInt32(TableManager.GetFixCByParameter("RELIC_LIMIT").Value).ToString());

        kBackgroundPanningObject.SetActive(friendBossList.Count > 0 ? true : false);

        // Dragging is turned off when there is exactly one entry. With zero entries,
        // AddDungeonListItem turns it off for the placeholder.
        kRuinsScrollView.disableDragIfFits = friendBossList.Count == 1;

        if (friendBossList.Count <= 0)
        {
            // The placeholder goes under the scroll view, not the grid, so GetDungeonListItemCount
            // stays 0 and the status message is shown.
            AddDungeonListItem(null);
        }
        kRuinsScrollView.ResetPosition();
        kRuinsGrid.Reposition();

        // 던전 부터 진입하기
        {
            // Without a focus uid, the first entry of the sorted list is selected.
            if (strFocusUID == 0)
            {
                SetSelectedDungeonIndex(0);
            }
            else
            {
                int iIndex = 0;
                // iIndex counts the entries before the first boss whose owner uid matches
                // strFocusUID.
                foreach (WELVAVEX.EFFriendBossList.Boss boos in friendBossList.ToArray())
                {   
                    if (boos.owner.uid == strFocusUID)
                        break;

                    iIndex++;
                }
                SetSelectedDungeonIndex(iIndex);

                kRuinsScrollView.currentMomentum = kRuinsScrollView.currentMomentum;
                // Centres the chosen item. When centring finishes, UpdateSelectScroll re-selects
                // whichever item ends up nearest kLeftGroup.
                kRuinsGrid.GetComponent<UICenterOnChild>().CenterOn(kRuinsGrid.GetChild(iIndex));
                kRuinsGrid.GetComponent<UICenterOnChild>().onFinished = () =>
                {
                    UpdateSelectScroll();
                };
            }

            // Resets to the description sheet and shows or hides the status message by item count.
            // UpdateSelectScroll then re-selects by position, which may switch to the member sheet
            // again.
            Callback_OpenInfoSheet();
            UpdateSelectScroll();
        }
    }
    /// <summary>
    /// 상단 시트 토글 버튼 상태를 갱신합니다.
    /// </summary>
    /// <param name="bEnableInfomation"></param>
    public void SetTopSheetToggleStatus(bool bEnableInfomation)
    {
        // The toggles sit on the parents of the label objects. One is set to the flag and the
        // other to its inverse.
        UIToggle kDescriptionToggle = kTopInfomationButtonLabel.transform.parent.GetComponent<UIToggle>();
        if (kDescriptionToggle != null)
        {
            kDescriptionToggle.Set(bEnableInfomation);
        }
        UIToggle kMemberToggle = kTopMemberButtonLabel.transform.parent.GetComponent<UIToggle>();
        if (kMemberToggle != null)
        {
            kMemberToggle.Set(!bEnableInfomation);
        }
    }

    /// <summary>
    /// 상자내용 버튼을 눌러 해당 Sheet 표시상태 갱신합니다.
    /// </summary>
    public void Callback_OpenInfoSheet()
    {
        // With no items, the sheet is hidden and the status message label is shown instead.
        kInfomationSheet.gameObject.SetActive(GetDungeonListItemCount() > 0 ? true : false);
        kStatusMessageLabel.enabled = GetDungeonListItemCount() > 0 ? false : true;
        SetTopSheetToggleStatus(true);

        // sheet 갱신
        enActivateSheet = SheetType.Sheet_Description;
        kMemberSheet.gameObject.SetActive(false);
        // Uses GetCurrentDungeonListIndex, which can rewrite an out-of-range selection to 0 before
        // the sheet is filled.
        SetDungeonDescriptionSheetByListIndex(GetCurrentDungeonListIndex());
    }
    /// <summary>
    /// 멤버 버튼을 눌러 해당 Sheet 표시상태 갱신합니다.
    /// </summary>
    public void Callback_OpenMemberSheet()
    {
        kMemberSheet.gameObject.SetActive(GetDungeonListItemCount() > 0 ? true : false);
        SetTopSheetToggleStatus(false);

        // sheet 갱신
        enActivateSheet = SheetType.Sheet_MemberList;
        kInfomationSheet.gameObject.SetActive(false);
        SetDungeonMemberByListIndex(GetCurrentDungeonListIndex());
    }

    /// <summary>
    /// 유물 창고로 접속합니다.
    /// </summary>
    public void Callback_GotoRuinsDepot()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_RUINS_PANEL);
    }

    /// <summary>
    /// 친구의 던전으로 접속합니다.
    /// </summary>
    public void Callback_GotoAdventure()
    {
        // Entry is refused while the two currencies together are at or above RELIC_LIMIT.
        if  (Singleton<GameManager>.instance.NetdataManager.GetCurrency(26, 0) + Singleton<GameManager>.instance.NetdataManager.GetCurrency(25, 0) >= System.Convert.ToInt32(TableManager.GetFixCByParameter("RELIC_LIMIT").Value))
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Friend_Box");
            return;
        }

        int iDungeonIndex = GetCurrentDungeonListIndex();
        if (iDungeonIndex >= 0)
        {
            // The boss's idx is a stage id. Its stage row gives the dungeon, and both rows are
            // stored for the team select panel.
            RowDataContainer.StageInfo.DataSegment stageInfo = 
                TableManager.GetStageInfoByStageID(GetDungeonListItemByIndex(iDungeonIndex).GetSectionData().idx);
            RowDataContainer.DungeonInfo.DataSegment dungeonInfo =
                TableManager.GetDungeonInfoByDungeonID(stageInfo.DungeonID);

            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(dungeonInfo);
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(stageInfo);

            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);
        }
    }

    /// <summary>
    /// 보물 리스트를 보여 줍니다
    /// </summary>
    public void Callback_GotoRewardList()
    {
        int iDungeonIndex = GetCurrentDungeonListIndex();
        if (iDungeonIndex >= 0)
        {
            // Passes the selected boss's stage id (idx) as relay data to the reward popup.
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_REWARD_POPUP_PANEL,
                new BaseUIRelayData(UI_PANEL.FRIENDBOSS_REWARD_POPUP_PANEL, GetDungeonListItemByIndex(iDungeonIndex).GetSectionData().idx));
        }
    }

    /// <summary>
    /// 유틸리티 함수
    /// </summary>
    #region __Utility_Functions__
    private void SetSelectedDungeon(GameObject go)
    {
        // Index of the clicked object among the grid children. It stays -1 for an object outside
        // the grid, such as the empty placeholder, and the click then does nothing.
        int iSelectedDungeonIndex = -1;
        {
            System.Collections.Generic.List<Transform> kSeletedChildList = kRuinsGrid.GetChildList();
            for (int i = 0; i < kSeletedChildList.Count; ++i)
            {
                if (go == kSeletedChildList[i].gameObject)
                {
                    iSelectedDungeonIndex = i;
                }
            }
        }
        if (iSelectedDungeonIndex != -1)
        {
            // Clicking the already selected item does nothing, not even re-centring.
            if (iSelectedDungeonIndex == iSelectedDungeonListIndex)
            {
                return;
            }
            SetSelectedDungeonIndex(iSelectedDungeonIndex);

            kRuinsScrollView.currentMomentum = kRuinsScrollView.currentMomentum;
            kRuinsGrid.GetComponent<UICenterOnChild>().CenterOn(kRuinsGrid.GetChild(iSelectedDungeonIndex));
            kRuinsGrid.GetComponent<UICenterOnChild>().onFinished = () =>
            {
                UpdateSelectScroll();
            };
        }		
    }

    /// <summary>
    /// 주어진 인덱으로 인덱스내 던전 리스트 아이템 설정값을 갱신합니다.
    /// </summary>
    /// <param name="iDungeonListIndex"></param>
    public void SetSelectedDungeonIndex(int iDungeonListIndex)
    {
        // The index is stored without a range check. The lookups below return null for
        // out-of-range values.
        iSelectedDungeonListIndex = iDungeonListIndex;
        if (GetDungeonListItemCount() <= 0)
        {
            iSelectedDungeonListIndex = -1;
        }

        FriendBossMainRuinsListItem kRuinsListItem = GetDungeonListItemByIndex(iSelectedDungeonListIndex);
        // Bosses the player has not joined open the description sheet, and joined ones open the
        // member sheet. Example: SetSelectedDungeonIndex(-1) with three items finds no item and
        // opens the description sheet. That sheet's GetCurrentDungeonListIndex call rewrites the
        // stored index to 0, so item 0 is published and refreshed below.
        if (kRuinsListItem == null 
            || (kRuinsListItem != null && kRuinsListItem.GetOwnerJoinCount() <= 0) /* 진입하지 않는 던전 */)
        {
            Callback_OpenInfoSheet();
        }
        else
        {
            Callback_OpenMemberSheet();
        }

        // Publishes null when there is no item at the index.
        Singleton<GameManager>.instance.NetdataManager.SetSelectedFriendDungeonData(GetDungeonDataByListIndex(iSelectedDungeonListIndex));

        // The open call above already refreshed its sheet. This repeats the refresh using the
        // stored index.
        if (enActivateSheet == SheetType.Sheet_Description)
        {
            SetDungeonDescriptionSheetByListIndex(iSelectedDungeonListIndex);
        }
        else
        {
            SetDungeonMemberByListIndex(iSelectedDungeonListIndex);
        }
    }

    /// <summary>
    /// 주어진 던전 리스트 아이템의 인덱스를 반환합니다.
    /// 찾지 못하면 -1을 반환합니다.
    /// </summary>
    /// <returns></returns>
    public int GetDungeonListIndexByDungeonItem(FriendBossMainRuinsListItem kSelectedRuinsItems)
    {
        // Returns the first matching child position, or -1 when the item is not a grid child.
        System.Collections.Generic.List<Transform> kRuinsItemList = kRuinsGrid.GetChildList();
        for (int i = 0; i < kRuinsItemList.Count; ++i)
        {
            if (kSelectedRuinsItems == kRuinsItemList[i].GetComponent<FriendBossMainRuinsListItem>())
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 현재 던전 선택된 던전 리스트 아이템의 인덱스를 갱신합니다.
    /// 현재 선택된 아이템이 없다면 첫번째 아이템으로 설정합니다.
    /// </summary>
    /// <returns></returns>
    public int GetCurrentDungeonListIndex()
    {
        // Reads and repairs the selection. With no items it stores and returns -1, and an
        // out-of-range index is reset to 0. Example: a stored 5 with 3 items returns 0 and stores
        // 0.
        System.Collections.Generic.List<Transform> kRuinsItemList = kRuinsGrid.GetChildList();
        if (kRuinsItemList.Count <= 0)
        {
            iSelectedDungeonListIndex = -1;
            return -1;
        }

        if (iSelectedDungeonListIndex < 0 || iSelectedDungeonListIndex >= kRuinsItemList.Count)
        {
            iSelectedDungeonListIndex = 0;
        }
        return iSelectedDungeonListIndex;
    }
    /// <summary>
    /// 현재 소지한 던전 리스트중의 아이템 갯수를 반환합니다.
    /// </summary>
    /// <returns></returns>
    public int GetDungeonListItemCount()
    {
        System.Collections.Generic.List<Transform> kRuinsItemList = kRuinsGrid.GetChildList();
        return kRuinsItemList.Count;
    }

    /// <summary>
    /// 던전 리스트중 인덱스에 해당하는 아이템 컴포넌트 정보를 반환합니다.
    /// </summary>
    /// <param name="iIndex"></param>
    /// <returns></returns>
    public FriendBossMainRuinsListItem GetDungeonListItemByIndex(int iIndex)
    {
        if (iIndex < 0 || GetDungeonListItemCount() <= iIndex)
        {
            return null;
        }

        return kRuinsGrid.GetChildList()[iIndex].GetComponent<FriendBossMainRuinsListItem>();
    }

    /// <summary>
    /// 던전 아이탬 중의 정보를 반환합니다.
    /// </summary>
    /// <param name="iIndex"></param>
    /// <returns></returns>
    public WELVAVEX.EFFriendBossList.Boss GetDungeonDataByListIndex(int iIndex)
    {
        FriendBossMainRuinsListItem kItemInfo = GetDungeonListItemByIndex(iIndex);
        if (kItemInfo == null)
        {
            return null;
        }
        return kItemInfo.GetSectionData();
    }

    /// <summary>
    /// 던전 리스트 아이템 목록을 반환합니다.
    /// </summary>
    /// <returns></returns>
    public FriendBossMainRuinsListItem[] GetDungeonListItemsToArray()
    {
        // Returns null, not an empty array, when the grid is empty. Children without the component
        // are left out.
        if (GetDungeonListItemCount() <= 0)
        {
            return null;
        }

        System.Collections.Generic.List<Transform> kRuinsItemList = kRuinsGrid.GetChildList();

        System.Collections.Generic.List<FriendBossMainRuinsListItem> kCondRuinsItemList = new System.Collections.Generic.List<FriendBossMainRuinsListItem>();
        foreach (Transform kItemObject in kRuinsItemList.ToArray())
        {
            // 사망한 상태일 수 도 있으니 컴포넌트 제거 조건 을 배제합니다.
            FriendBossMainRuinsListItem kCondRuinsItemInfo = kItemObject.GetComponent<FriendBossMainRuinsListItem>();
            if (kCondRuinsItemInfo != null)
            {
                kCondRuinsItemList.Add(kCondRuinsItemInfo);
            }
        }
        return kCondRuinsItemList.ToArray();
    }

    /// <summary>
    /// 던전 도전 횟수를 조회합니다.
    /// </summary>
    /// <returns></returns>
    public int GetDungeonTryCount(WELVAVEX.EFFriendBossList.Boss kSectionData)
    {
        // Scans the joins map for the join whose uid equals the account uid and returns its num.
        // No joins, no match or a negative account uid gives 0. The result feeds both the list
        // sort key and the start button label.
        long uid = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
        if (kSectionData.joins == null || uid < 0)
        {
            return 0;
        }
        System.Collections.IDictionaryEnumerator iter = (System.Collections.IDictionaryEnumerator)kSectionData.joins.GetEnumerator();
        while (iter.MoveNext())
        {
            WELVAVEX.EFFriendBossList.Join kSectionJoin = iter.Value as WELVAVEX.EFFriendBossList.Join;
            if (kSectionJoin == null)
            {
                continue;
            }
            if (kSectionJoin.uid == uid)
            {
                return kSectionJoin.num;
            }
        }
        return 0;
    }
    #endregion


    /// <summary>
    /// 던전 정보창 UI 행동 함수
    /// </summary>
    #region __DungeonSheet_Functions__
    /// <summary>
    /// 주어진 인덱스에 해당하는 정보창을 갱신합니다.
    /// </summary>
    /// <param name="iIndex"></param>
    public void SetDungeonDescriptionSheetByListIndex(int iIndex)
    {
        SetDungeonDescriptionByDungeonData(GetDungeonListItemByIndex(iIndex));
    }

    /// <summary>
    /// 던전 진입 버큰 상태를 설정 합니다
    /// </summary>
    /// <param name="enButtonState"></param>
    public void SetStartButtonState(StartButtonState enButtonState)
    {
        // Every call first resets to disabled with the default label, so CloseEnter needs no
        // branch of its own.
        kBottomReadyToStartButtonNameLabel.text = TableManager.ParseUICode("N_D_UI_3", true);
        Util.SetButtonStatus(kBottomReadyToStartButton, false);
        if (enButtonState != StartButtonState.State_CloseEnter)
        {
            Util.SetButtonStatus(kBottomReadyToStartButton, true);
            // RetryEnter uses a different label, while NormalEnter keeps the default one.
            kBottomReadyToStartButtonNameLabel.text = (enButtonState == StartButtonState.State_RetryEnter
                ? TableManager.ParseUICode("Friend_Dungeon_UI_33", true)
                : TableManager.ParseUICode("N_D_UI_3", true));            
        }
    }

    /// <summary>
    /// 던전 정보내용창 표시자료를 변경합니다.
    /// </summary>
    /// <param name="kRuinsListItem"></param>
    public void SetDungeonDescriptionByDungeonData(FriendBossMainRuinsListItem kRuinsListItem)
    {
        // 진입버튼 상태 설정
        SetStartButtonState(StartButtonState.State_CloseEnter);

        // A missing item leaves the button disabled.
        if (kRuinsListItem == null)
        {
            return;
        }

        FriendBossMainRuinsListItem.DungeonStatus kDungeonStatus = kRuinsListItem.GetDungeonStatus();

        WELVAVEX.EFFriendBossList.Boss kSectionData = kRuinsListItem.GetSectionData();
        if (kSectionData != null)
        {
            kInfomationSheet.InitPropertys(kRuinsListItem);
            RowDataContainer.StageInfo.DataSegment segStageInfo =
                TableManager.GetStageInfoByStageID(kSectionData.idx);
            kDungeonNameLabel.text = segStageInfo.StageName;

            // Entry is offered only while the boss is not Finished and its ttl is still ahead of
            // server time. A nonzero try count switches the label to retry.
            if (kDungeonStatus != FriendBossMainRuinsListItem.DungeonStatus.Status_Finished /* 던전이 죽지 않은 상태 */
                && kSectionData.ttl > Singleton<GameManager>.instance.NetdataManager.GetServerTime() /* 던전이 만료되지 않았을 때 */)
            {
                SetStartButtonState(GetDungeonTryCount(kSectionData) == 0 
                    ? StartButtonState.State_NormalEnter 
                    : StartButtonState.State_RetryEnter);
            }
        }
    }

    /// <summary>
    /// 던전 멤버창 UI 행동 함수
    /// 주어진 인덱스에 해당하는 보스 정보를 갱신합니다.
    /// </summary>
    /// <param name="iIndex"></param>
    public void SetDungeonMemberByListIndex(int iIndex)
    {
        FriendBossMainRuinsListItem kRuinsListItem = GetDungeonListItemByIndex(iIndex);
        // Sets the title from the stage table before refreshing the member sheet.
        if (kRuinsListItem != null && kRuinsListItem.GetSectionData() != null)
        {
            kDungeonNameLabel.text = TableManager.GetStageInfoByStageID(kRuinsListItem.GetSectionData().idx).StageName;
        }

        SetDungeonMemberSheetByDungeonData(GetDungeonListItemByIndex(iIndex));
    }

    /// <summary>
    /// 선택된 정보창의 보스 탐사인원창을 갱신합니다.
    /// </summary>
    /// <param name="kRuinsListItem"></param>
    public void SetDungeonMemberSheetByDungeonData(FriendBossMainRuinsListItem kRuinsListItem)
    {
        // 진입버튼 상태 설정
        SetStartButtonState(StartButtonState.State_CloseEnter);

        // A missing item, or an item without data, keeps the button disabled.
        if (kRuinsListItem == null)
        {
            return;
        }

        FriendBossMainRuinsListItem.DungeonStatus kDungeonStatus = kRuinsListItem.GetDungeonStatus();

        WELVAVEX.EFFriendBossList.Boss kSectionData = kRuinsListItem.GetSectionData();
        if (kSectionData != null)
        {
            kMemberSheet.InitPropertys(kRuinsListItem);

            // Same enable rule as SetDungeonDescriptionByDungeonData.
            if (kDungeonStatus != FriendBossMainRuinsListItem.DungeonStatus.Status_Finished /* 던전이 죽지 않은 상태 */
                && kSectionData.ttl > Singleton<GameManager>.instance.NetdataManager.GetServerTime() /* 던전이 만료되지 않았을 때 */)
            {
                SetStartButtonState(GetDungeonTryCount(kSectionData) == 0
                    ? StartButtonState.State_NormalEnter
                    : StartButtonState.State_RetryEnter);
            }
        }
    }
    #endregion

    /// <summary>
    /// UI 행동체 함수
    /// </summary>
    #region __UI_Element_Functions__
    public int GetOwnRuinsCountFromAllDungeons()
    {
        // Sums GetRuinsCount over all grid items, giving 0 when there are none.
        FriendBossMainRuinsListItem[] kDungeonItemList = GetDungeonListItemsToArray();
        if (kDungeonItemList == null)
        {
            return 0;
        }
        int iTotalRuinsCount = 0;
        foreach (FriendBossMainRuinsListItem kItem in kDungeonItemList)
        {
            if (kItem == null)
            {
                continue;
            }
            iTotalRuinsCount += kItem.GetRuinsCount();
        }
        return iTotalRuinsCount;
    }

    public void AddDungeonListItem(WELVAVEX.EFFriendBossList.Boss kDungeonData)
    {
        // 차일드로 추가
        GameObject kDungeonListItemObject = NGUITools.AddChild(kDungeonData != null
            ? kRuinsGrid.gameObject : 
            kRuinsScrollView.gameObject, kpfRuinsMainListItem);

        // Placeholder for an empty list. It is parented to the scroll view above so it is not
        // counted as a grid item, and dragging is disabled.
        if (kDungeonData == null )
        {
            kRuinsScrollView.disableDragIfFits = true;
        }

        // 데이터 연동
        if (kDungeonListItemObject != null)
        {
            FriendBossMainRuinsListItem kFriendBossMainRuinsListItem = kDungeonListItemObject.GetComponent<FriendBossMainRuinsListItem>();
            // Every item, the placeholder included, forwards clicks to SetSelectedDungeon.
            UIEventListener.Get(kDungeonListItemObject).onClick = SetSelectedDungeon;
            if (kFriendBossMainRuinsListItem != null)
            {
                // Null data makes the item show its closed layout.
                kFriendBossMainRuinsListItem.InitPropertys(kDungeonData);
            }
        }
    }
    #endregion
}
