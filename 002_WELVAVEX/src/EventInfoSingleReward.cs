/*
 * Shows an event's date range, description and downloaded image. Only the first condition of the
 * event is listed, as a single EventCondListItem. The grid is cleared on every Set, so an event
 * with no conditions leaves it empty.
 */
using UnityEngine;


/// <summary>
/// 컨텐츠 하나만 보여주는 이벤트 인포
/// </summary>
public class EventInfoSingleReward : EventInfoBase
{
    public UILabel eventTime;
    public UILabel eventDesc;
    public GameObject urlTexture;

    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject listItemPrefab;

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

        NGUITools.RemoveAllChild(grid.gameObject);
        var eventConditionList = Singleton<GameManager>.instance.EventManager.GetEventConditionList(eventItem.idx);
        // Conditions after index 0 are not displayed.
        if (eventConditionList.Count > 0)
        {
            EventCondListItem infoItem = NGUITools.AddChild(grid.gameObject, listItemPrefab).GetComponent<EventCondListItem>();
            infoItem.Set(eventConditionList[0]);
        }

        scrollView.ResetPosition();
        grid.Reposition();
    }
}
