/*
 * Runs the launching event window. Init registers a refresh listener, asks the server for the
 * event list and starts a once-per-second countdown. The reply stores the list in EventManager,
 * and SetEvent groups the event's conditions by day, then by condition description into tabs.
 * Selecting a day builds up to four tabs, selecting a tab fills the right-hand list, and
 * UpdateDailyEventInfo redraws day items, tab markers and list items from EventManager state.
 * eventDic, dayString and eventItem are the state all these methods share; the panel closes when
 * there is nothing to show or the event reward is claimed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static WELVAVEX.Event;
using static WELVAVEX.EFEventList;

public class DailyEventPanel : BasePanel
{
    /// <summary>
    /// Number of tab toggles; groups beyond this count for a day are not shown.
    /// </summary>
    const int TAB_MAX = 4;

    public UILabel titleLabel;
    public UILabel timeLabel;

    public UIScrollView dayScrollView;
    public UIGrid dayGrid;
    public GameObject dayListItemPrefab;

    public UISprite rewardIcon;
    public UIButton rewardButton;
    public GameObject tabGroup;

    public UIScrollView eventScrollView;
    public UIGrid eventGrid;
    public GameObject eventListItemPrefab;
  
    public UIToggle[] tabButton = new UIToggle[TAB_MAX];
    /// <summary>
    /// Maps a day key to description groups, and each group to its conditions; SetEvent rebuilds
    /// it.
    /// </summary>
    Dictionary<string, Dictionary<string, List<WELVAVEX.Event.Item.Cond>>> eventDic = new Dictionary<string, Dictionary<string, List<WELVAVEX.Event.Item.Cond>>>();

    WELVAVEX.Event.Item eventItem;
    /// <summary>
    /// Key of the selected day, empty until SelectDay accepts one.
    /// </summary>
    string dayString = string.Empty;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        // Removed again in OnDestroy, so the listener does not outlive the panel.
        EventListener.RegistEvent(UpdateDailyEventInfo);
        GetEventList();

        UpdateTime();
        StartCoroutine("UpdatePerSecond");
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        EventListener.RemoveEvent(UpdateDailyEventInfo);
    }

    public override void OnEscape()
    {
        SelectClose();
    }

    void GetEventList()
    {
        WELVAVEX.EFEventList.Req req = new WELVAVEX.EFEventList.Req();
        req.SetCallBack(EventListAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    void EventListAck(string data)
    {
        WELVAVEX.EFEventList.Ack ack = NJson.Decode<WELVAVEX.EFEventList.Ack>(data);
        // The list goes into EventManager first; SetEvent then takes the current launching event
        // from EventManager.
        Singleton<GameManager>.instance.EventManager.eventList = ack.iList;
        SetEvent();
    }

    /// <summary>
    /// Each run waits a second, updates the time and starts a new copy of itself by name. The
    /// countdown keeps ticking for as long as Unity runs the panel's coroutines.
    /// </summary>
    IEnumerator UpdatePerSecond()
    {
        yield return new WaitForSeconds(1f);
        UpdateTime();
        StartCoroutine("UpdatePerSecond");
    }

    void UpdateTime()
    {
        // eventItem stays null until the server reply is handled, so before then the label is left
        // as is.
        if (eventItem != null)
        {
            var time = Singleton<GameManager>.instance.EventManager.GetEventEndDateTime(eventItem) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
            if (time.TotalSeconds > 0)
            {
                // Shows whole days, the day-unit text, then ParseRemainTime's remainder; once the
                // end time has passed, the Immortal_UI_8 text is shown instead.
                timeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_54", true), time.Days + TableManager.ParseUICode("Date_UI_3", true) + Util.ParseRemainTime(Singleton<GameManager>.instance.EventManager.GetEventEndDateTime(eventItem)));
            }
            else
            {
                timeLabel.text = TableManager.ParseUICode("Immortal_UI_8", true);
            }
        }
    }

    void SetEvent()
    {
        eventDic.Clear();

        eventItem = Singleton<GameManager>.instance.EventManager.GetCurLaunchingEvent();
        if (eventItem != null)
        {
            titleLabel.text = Singleton<GameManager>.instance.EventManager.GetString(eventItem.title);
            if (eventItem.lastRewards.Count > 0)
            {
                Singleton<GameManager>.instance.UIManager.SetIcon(rewardIcon, Util.GetCurrencyIconSpriteName(eventItem.lastRewards[0].type, eventItem.lastRewards[0].value, ICON_SPRITE_SIZE.MEDIUM_SPRITE));
            }

            // Only rewardType 2 conditions are kept, grouped by description text: e.g. day "1"
            // with descriptions A, A, B gives {"1": {A: [c1, c2], B: [c3]}}. A day with no such
            // condition still gets an empty entry and appears in the day list.
            foreach (var dayPair in eventItem.conditions)
            {
                Dictionary<string, List<WELVAVEX.Event.Item.Cond>> dayDic = new Dictionary<string, List<WELVAVEX.Event.Item.Cond>>();
                foreach (var cond in dayPair.Value.Values)
                {
                    if (cond.rewardType != 2)
                        continue;

                    string group = Singleton<GameManager>.instance.EventManager.GetString(cond.condDesc);
                    if (dayDic.ContainsKey(group))
                        dayDic[group].Add(cond);
                    else
                    {
                        dayDic.Add(group, new List<WELVAVEX.Event.Item.Cond>());
                        dayDic[group].Add(cond);
                    }
                }
                eventDic.Add(dayPair.Key, dayDic);
            }

            // Opens on the first day in grid order whose state is ING or CONDITION_COMPLETE, and
            // otherwise on the first day.
            if (eventDic.Count > 0)
            {
                SetDayList();

                bool isSelect = false;
                for (int i = 0; i < dayGrid.transform.childCount; i++)
                {
                    if (Singleton<GameManager>.instance.EventManager.GetEventSeqNoState(eventItem.idx, dayGrid.GetChild(i).name) == EVENT_STATE.ING ||
                        Singleton<GameManager>.instance.EventManager.GetEventSeqNoState(eventItem.idx, dayGrid.GetChild(i).name) == EVENT_STATE.CONDITION_COMPLETE)
                    {
                        isSelect = true;
                        SelectDay(dayGrid.GetChild(i).gameObject);
                        break;
                    }
                }

                if (!isSelect)
                {
                    SelectDay(dayGrid.GetChild(0).gameObject);
                }

                UpdateDailyEventInfo();
            }
            else
            {
                // With no days or no current launching event, the panel closes.
                CloseClick();
            }
        }
        else
        {
            CloseClick();
        }
    }

    /// <summary>
    /// Redraws from EventManager state without rebuilding anything. It refreshes day items, then
    /// tab new-markers, then list items, then scrolls to the first claimable condition and updates
    /// the main panel's marker.
    /// </summary>
    public void UpdateDailyEventInfo()
    {
        for (int i = 0; i < dayGrid.transform.childCount; i++)
        {
            dayGrid.GetChild(i).GetComponent<DailyEventDayListItem>().Set();
        }

        for (int i = 0; i < TAB_MAX; i++)
        {
            // A visible tab gets the new-marker only when its group has a claimable condition and
            // is not fully done; hidden tabs always lose it.
            if (tabButton[i].gameObject.activeInHierarchy && GetEventTabState(dayString, tabButton[i].name) == 2)
            {
                Singleton<GameManager>.instance.UIManager.AddNewObj(tabButton[i].gameObject, 0.8f, -90, 20);
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(tabButton[i].gameObject);
            }
        }

        for (int i = 0; i < eventGrid.transform.childCount; i++)
        {
            eventGrid.GetChild(i).GetComponent<DailyEventListItem>().Set();
        }

        for (int i = 0; i < eventGrid.transform.childCount; i++)
        {
            if (Singleton<GameManager>.instance.EventManager.GetEventCondDetailState(eventGrid.GetChild(i).GetComponent<DailyEventListItem>().cond) == 2)
            {
                eventScrollView.SetFocus(i);
                break;
            }
        }
        GameObject mainPanelObj = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL);
        if (mainPanelObj != null)
        {
            mainPanelObj.GetComponent<MainPanel>().UpdateNewLabel(21);
        }
    }

    void SetDayList()
    {
        NGUITools.RemoveAllChild(dayGrid.gameObject);
        foreach (var day in eventDic)
        {
            DailyEventDayListItem eventDayListItem = NGUITools.AddChild(dayGrid.gameObject, dayListItemPrefab).GetComponent<DailyEventDayListItem>();
            // The GameObject name is the day key; SelectDay reads it back, and also finds the
            // previously selected day by it.
            eventDayListItem.gameObject.name = day.Key;
            UIEventListener.Get(eventDayListItem.gameObject).onClick = SelectDay;
            UIEventListener.Get(eventDayListItem.gameObject).onDoubleClick = SelectDay;
            eventDayListItem.SetData(eventItem, day.Key);
        }
        dayScrollView.ResetPosition();
        dayGrid.Reposition();
    }

    void SetRightTab()
    {
        // All tabs are hidden first, so a day with fewer groups does not show the previous day's
        // tabs.
        for (int i = 0; i < TAB_MAX; i++)
        {
            tabButton[i].gameObject.SetActive(false);
        }

        if (eventDic.ContainsKey(dayString))
        {
            var eventItemDic = eventDic[dayString].GetEnumerator();
            for (int i = 0; i < eventDic[dayString].Count; i++)
            {
                eventItemDic.MoveNext();
                // The check comes after MoveNext, so at most TAB_MAX groups are shown and the rest
                // are skipped.
                if (i >= TAB_MAX)
                    break;

                tabButton[i].gameObject.SetActive(true);
                // The tab's name becomes its group key, which SelectTab passes to SetRight.
                tabButton[i].name = eventItemDic.Current.Key;
                tabButton[i].transform.FindChild(("Background/Label")).GetComponent<UILabel>().text = eventItemDic.Current.Key;
                tabButton[i].transform.FindChild(("Checkmark/Label")).GetComponent<UILabel>().text = eventItemDic.Current.Key;
            }
        }
    }

    void SetRight(string tabString)
    {
        NGUITools.RemoveAllChild(eventGrid.gameObject);
        if (eventDic.ContainsKey(dayString) && eventDic[dayString].ContainsKey(tabString))
        {
            List<WELVAVEX.Event.Item.Cond> itemConditionList = eventDic[dayString][tabString];
            // Items only receive their condition here; the UpdateDailyEventInfo call below runs
            // their Set to draw them.
            for (int i = 0; i < itemConditionList.Count; i++)
            {
                DailyEventListItem eventListItem = NGUITools.AddChild(eventGrid.gameObject, eventListItemPrefab).GetComponent<DailyEventListItem>();
                eventListItem.SetData(itemConditionList[i]);
            }
        }

        eventScrollView.ResetPosition();
        eventGrid.Reposition();

        UpdateDailyEventInfo();
    }

    public void SelectDay(GameObject go)
    {
        // A day numbered beyond the event's current sequence number is refused. The previous day's
        // toggle is checked again so the selection stays; if no day was selected before, nothing
        // changes.
        if (int.Parse(go.name) > Singleton<GameManager>.instance.EventManager.GetEventSeqNo(Singleton<GameManager>.instance.EventManager.GetCurLaunchingEvent()))
        {
            if (!string.IsNullOrEmpty(dayString))
            {
                var grid = dayGrid.transform.FindChild(dayString);
                grid.gameObject.GetComponent<UIToggle>().value = true;
            }
            return;
        }

        dayString = go.name;
        go.GetComponent<UIToggle>().value = true;

        if (eventDic.ContainsKey(dayString))
        {
            Dictionary<string, List<WELVAVEX.Event.Item.Cond>> tempDic = eventDic[dayString];
            if (tempDic.Count > 0)
            {
                var dic = tempDic.GetEnumerator();
                dic.MoveNext();
                // Rebuilds the tabs for the new day and opens the first child of tabGroup.
                SetRightTab();
                SelectTab(tabGroup.transform.GetChild(0).gameObject);
            }
            else
            {
                SetRightTab();
                // A day with no groups gets no tabs and an empty list.
                SelectTab(null);
            }
        }
    }

    public void SelectTab(GameObject go)
    {
        if (go != null)
        {
            go.GetComponent<UIToggle>().value = true;
            SetRight(go.name);
        }
        else
            SetRight(string.Empty);
    }

    public void SelectReward()
    {
        // Detail state 2 sends a claim for the event itself with seqNo -1. Otherwise the tooltip
        // panel opens for the first lastRewards entry, if there is one.
        if (Singleton<GameManager>.instance.EventManager.GetEventDetailState(eventItem.idx) == 2)
        {
            WELVAVEX.EFEventReward.Req req = new WELVAVEX.EFEventReward.Req();
            req.idx = (int)eventItem.idx;
            req.seqNo = -1;
            req.SetCallBack(EventRewardAck);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
        else
        {
            if (eventItem.lastRewards.Count > 0)
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_TOOLTIP_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_TOOLTIP_PANEL, eventItem.lastRewards[0].value, 1, 1));
        }
    }

    void EventRewardAck(string data)
    {
        WELVAVEX.EFEventReward.Ack ack = NJson.Decode<WELVAVEX.EFEventReward.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 3, 0, 4, ack.item.idx);

        Singleton<GameManager>.instance.EventManager.SetEventInfo(ack.item);
        // The panel closes once the claim is recorded.
        SelectClose();
    }

    /// <summary>
    /// Returns 3 when every condition in the tab is done, 2 when at least one is claimable, and 1
    /// otherwise, including a missing or empty tab. E.g. states 2, 3, 3, 3 give 2; four 3s give 3.
    /// The all-done test is made first.
    /// </summary>
    int GetEventTabState(string dayString, string tabString)
    {
        int state = 1;
        int count = 0;
        int completeCount = 0;
        int rewardCount = 0;
        if (eventDic.ContainsKey(dayString) && eventDic[dayString].ContainsKey(tabString))
        {
            List<WELVAVEX.Event.Item.Cond> itemConditionList = eventDic[dayString][tabString];
            count = itemConditionList.Count;
            for (int i = 0; i < itemConditionList.Count; i++)
            {
                var temp = Singleton<GameManager>.instance.EventManager.GetEventCondDetailState(itemConditionList[i]);
                if (temp == 2)
                    rewardCount++;
                else if (temp == 3)
                    completeCount++;
            }
        }

        if (count != 0 && count == completeCount)
            state = 3;
        else if (count != 0 && rewardCount > 0)
            state = 2;

        return state;
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.DAILY_EVENT_PANEL);
    }
}
