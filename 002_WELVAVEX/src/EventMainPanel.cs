/*
 * Event list screen. Init stores the event to preselect, registers list and info refresh
 * callbacks, initialises every info view and requests the event list from the game server. The
 * reply replaces the event manager's list, and ShowPanel rebuilds the entries. Selecting an entry
 * highlights it, hides all info views and shows the one in the slot for the event's uiType.
 * OnDestroy removes both callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventMainPanel : BasePanel
{
    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject listItemPref;

    public UILabel eventTitleLabel;

    /// <summary>
    /// Info views are indexed by uiType - 1, so uiType 1 uses slot 0 and uiType 8 uses slot 7.
    /// </summary>
    public EventInfoBase[] eventInfoGroup = new EventInfoBase[8];

    /// <summary>
    /// The event passed in through relay data. It is found again by idx each time the list is
    /// rebuilt.
    /// </summary>
    private WELVAVEX.Event.Item startSelectEventItem = null;
    public WELVAVEX.Event.Item selectEventItem = null;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // data is read without a null check, so the caller must pass relay data. A null relayValue
        // means the first entry is selected.
        startSelectEventItem = (WELVAVEX.Event.Item)data.relayValue;

        // 이벤트 리스트 갱신.
        EventListener.RegistEvent(GetEventList);
        EventListener.RegistEvent(UpdateEventInfo);

        foreach (var item in eventInfoGroup)
        {
            item.Init();
        }

        GetEventList();
        UpdateTime();

        StartCoroutine("UpdatePerSecond");
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        EventListener.RemoveEvent(GetEventList);
        EventListener.RemoveEvent(UpdateEventInfo);
    }

    private void GetEventList()
    {
        // Clears the selection and hides the info views before the request, so nothing from the
        // old list stays visible while the reply is pending.
        SelectListItem(null);

        WELVAVEX.EFEventList.Req req = new WELVAVEX.EFEventList.Req();
        req.SetCallBack(EventListAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    private void EventListAck(string data)
    {
        WELVAVEX.EFEventList.Ack ack = NJson.Decode<WELVAVEX.EFEventList.Ack>(data);
        Singleton<GameManager>.instance.EventManager.eventList = ack.iList;

        ShowPanel();
    }

    private void ShowPanel()
    {
        List<WELVAVEX.Event.Item> currentEventList = Singleton<GameManager>.instance.EventManager.GetExposeEventList();
        NGUITools.RemoveAllChild(grid.gameObject);
        for (int i = 0; i < currentEventList.Count; ++i)
        {
            GameObject eventItemObj = NGUITools.AddChild(grid.gameObject, listItemPref);
            eventItemObj.GetComponent<EventMainListItem>().Set(currentEventList[i]);
            UIEventListener.Get(eventItemObj.gameObject).onClick = SelectListItem;
        }

        scrollView.ResetPosition();
        grid.Reposition();

        // With no preselected event, the first entry is chosen. Otherwise the entry with the same
        // idx is selected and focused, and the first entry is used if that event is no longer
        // listed. An empty list selects nothing.
        if (startSelectEventItem == null && grid.transform.childCount > 0)
        {
            SelectListItem(grid.transform.GetChild(0).gameObject);
        }
        else if (startSelectEventItem != null && grid.transform.childCount > 0)
        {
            bool isExist = false;
            for (int i = 0; i < grid.transform.childCount; ++i)
            {
                // Matched by event index, since a new download of the event file replaces the
                // listed items with new objects.
                if (grid.GetChild(i).GetComponent<EventMainListItem>().eventItem.idx == startSelectEventItem.idx)
                {
                    SelectListItem(grid.transform.GetChild(i).gameObject);
                    isExist = true;
                    scrollView.SetFocus(i);
                    break;
                }
            }

            if (isExist == false)
            {
                SelectListItem(grid.transform.GetChild(0).gameObject);
            }
        }
        else
        {
            SelectListItem(null);
        }
    }

    public void UpdateEventInfo()
    {
        // A detail state of 3 drops the selection and rebuilds the list. Any other state refreshes
        // the current info view in place.
        if (Singleton<GameManager>.instance.EventManager.GetEventDetailState(selectEventItem.idx) == 3)
        {
            selectEventItem = null;

            ShowPanel();
        }
        else
        {
            eventInfoGroup[selectEventItem.uiType - 1].Set(selectEventItem);
        }
    }

    private IEnumerator UpdatePerSecond()
    {
        yield return new WaitForSeconds(1.0f);

        UpdateTime();

        StartCoroutine("UpdatePerSecond");
    }

    private void UpdateTime()
    {
    }

    /// <summary>
    /// A null argument deselects every entry and clears the info area. Otherwise only the clicked
    /// entry is marked selected, its event is shown and its new-mark is removed.
    /// </summary>
    private void SelectListItem(GameObject go)
    {
        if (go == null)
        {
            for (int i = 0; i < grid.transform.childCount; ++i)
            {
                grid.transform.GetChild(i).GetComponent<EventMainListItem>().Select(false);
            }

            SetEventInfo(null);
        }
        else
        {
            for (int i = 0; i < grid.transform.childCount; ++i)
            {
                grid.transform.GetChild(i).GetComponent<EventMainListItem>().Select(go == grid.transform.GetChild(i).gameObject);
            }

            SetEventInfo(go.GetComponent<EventMainListItem>().eventItem);

            Singleton<GameManager>.instance.UIManager.RemoveNewObj(go);
        }
    }

    private void SetEventInfo(WELVAVEX.Event.Item eventItem)
    {
        // Every view is hidden first, so at most one info view is visible afterwards.
        eventTitleLabel.text = string.Empty;

        for (int i = 0; i < eventInfoGroup.Length; ++i)
        {
            eventInfoGroup[i].gameObject.SetActive(false);
        }

        if (eventItem == null)
            return;

        selectEventItem = eventItem;
        Singleton<GameManager>.instance.EventManager.SetShowEventList(selectEventItem.idx);

        eventTitleLabel.text = Singleton<GameManager>.instance.EventManager.GetString(eventItem.title);

        int uiTypeIndex = eventItem.uiType - 1;
        // A uiType outside 1 to 8 leaves every info view hidden, but the title is still shown.
        if (0 <= uiTypeIndex && 8 > uiTypeIndex)
        {
            eventInfoGroup[uiTypeIndex].gameObject.SetActive(true);
            eventInfoGroup[uiTypeIndex].Set(eventItem);
        }
    }

    public void SelectCoupon()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.COUPON_PANEL);
    }

    public void SelectDetail()
    {
        // Does nothing when no event is selected. Otherwise it opens the URL that the event
        // manager returns for URL_IDX.
        if (selectEventItem == null)
            return;

        Application.OpenURL(Singleton<GameManager>.instance.EventManager.GetURL(selectEventItem.desc.URL_IDX));
    }
}
