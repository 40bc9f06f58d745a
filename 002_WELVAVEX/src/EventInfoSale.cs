/*
 * Shows a sale event as a scrolling list of discounted goods, with a countdown to the event's end.
 * Set clears the grid and rebuilds it from the event's condition list. A coroutine started in
 * Start refreshes the remaining-time label once a second.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;

using RowDataContainer;

public class EventInfoSale : EventInfoBase
{
    public UILabel timeLabel;
    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject listItemPrefab;

    public override void Start()
    {
        base.Start();
        UpdateTime();
        // The coroutine is started by name. Each run waits one second, updates the label and
        // starts the next run, which gives a steady one-second tick.
        StartCoroutine("UpdatePerSecond");
    }

    public override void Init()
    {
        base.Init();
    }

    public override void Set(WELVAVEX.Event.Item eventItem)
    {
        base.Set(eventItem);

        NGUITools.RemoveAllChild(grid.gameObject);
        List<WELVAVEX.Event.Item.Cond> eventConditionList = Singleton<GameManager>.instance.EventManager.GetEventConditionList(eventItem.idx);
        for (int i = 0; i < eventConditionList.Count; ++i)
        {
            // A condition whose type2 is zero lists every goods row in the category given by
            // type1. Otherwise type2 selects a single goods row by index. A lookup that returns
            // null adds no row.
            if (eventConditionList[i].type2 == 0)
            {
                Goods.DataSegment[] goodsList = TableManager.GetGoodsByCategory((int)eventConditionList[i].type1);
                if (goodsList != null)
                {
                    foreach (var item in goodsList)
                    {
                        EventInfoSaleListItem eventShopListItem = NGUITools.AddChild(grid.gameObject, listItemPrefab).GetComponent<EventInfoSaleListItem>();
                        eventShopListItem.Set(eventConditionList[i], item);
                    }
                }
            }
            else
            {
                Goods.DataSegment goods = TableManager.GetGoodsByIndex((int)eventConditionList[i].type2);
                if (goods != null)
                {
                    EventInfoSaleListItem eventShopListItem = NGUITools.AddChild(grid.gameObject, listItemPrefab).GetComponent<EventInfoSaleListItem>();
                    eventShopListItem.Set(eventConditionList[i], goods);
                }
            }
        }

        // Runs after all rows are added, so the scroll view starts at its beginning and the grid
        // lays out the new children.
        scrollView.ResetPosition();
        grid.Reposition();
    }

    private IEnumerator UpdatePerSecond()
    {
        yield return new WaitForSeconds(1.0f);

        UpdateTime();

        StartCoroutine("UpdatePerSecond");
    }

    private void UpdateTime()
    {
        // Until Set has supplied an event, the label is left as it is.
        if (eventItem != null)
        {
            // Remaining time is measured against server time. While it is positive, the label
            // shows the whole days followed by the remaining-time text. At zero or below, the
            // label switches to the Immortal_UI_8 string.
            TimeSpan ts = Singleton<GameManager>.instance.EventManager.GetEventEndDateTime(eventItem) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();

            if (ts.TotalSeconds > 0)
            {
                timeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_54"), ts.Days + TableManager.ParseUICode("Date_UI_3") + Util.ParseRemainTime(Singleton<GameManager>.instance.EventManager.GetEventEndDateTime(eventItem)));
            }
            else
            {
                timeLabel.text = TableManager.ParseUICode("Immortal_UI_8");
            }
        }
    }
}
