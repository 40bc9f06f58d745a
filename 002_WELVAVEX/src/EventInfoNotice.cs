/*
 * Fills a notice-style event view from an event item. The base Set runs first, then the view shows
 * the date range, the description text and a downloaded image. The quick-move button is shown only
 * when the event's condition has a nonzero direction type. SelectQuickMove looks up that condition
 * again at click time and passes its three direction fields to the UI manager.
 */
using UnityEngine;

public class EventInfoNotice : EventInfoBase
{
    public UILabel eventTime;
    public UILabel eventDesc;
    public GameObject urlTexture;

    public GameObject quickMoveButton;

    public override void Init()
    {
        base.Init();
    }

    public override void Set(WELVAVEX.Event.Item eventItem)
    {
        base.Set(eventItem);

        eventTime.text = Util.ParseDateTimeYMDHM(eventItem.date.start) + " ~ " + Util.ParseDateTimeYMDHM(eventItem.date.end);
        eventDesc.text = Singleton<GameManager>.instance.EventManager.GetString(eventItem.desc.EventDesc);

        Singleton<GameManager>.instance.UIManager.DownloadTexture(urlTexture, Singleton<GameManager>.instance.EventManager.GetImageUrl(eventItem.desc.ImageIdx));

        WELVAVEX.Event.Item.Cond eventCondition = Singleton<GameManager>.instance.EventManager.GetEventCondition(eventItem.idx);
        // If no condition is found, the button keeps whatever active state an earlier Set left it
        // in.
        if (eventCondition != null)
        {
            quickMoveButton.SetActive(eventCondition.DirectionType != 0);
        }
    }

    public void SelectQuickMove()
    {
        WELVAVEX.Event.Item.Cond eventCondition = Singleton<GameManager>.instance.EventManager.GetEventCondition(eventItem.idx);
        if (eventCondition == null)
            return;

        Singleton<GameManager>.instance.UIManager.QuickMove((QUICK_DIRECTION_TYPE)eventCondition.DirectionType, eventCondition.DirectionValue, eventCondition.DirectionValue2);
    }
}
