/*
 * One entry in the event list. Set shows the event's reward icon, or the icon_EVENT sprite when
 * there is no reward, along with its title, a time text and a new-mark. It keeps the event item so
 * the panel can read it back on click. Select toggles the highlight and dims unselected entries.
 */
using UnityEngine;

public class EventMainListItem : BaseUIObject
{
    public UISprite icon;
    public UILabel titleLabel;
    public UILabel timeLabel;
    public GameObject selectGroup;

    public WELVAVEX.Event.Item eventItem;

    public void Set(WELVAVEX.Event.Item eventItem)
    {
        this.eventItem = eventItem;

        var rewardItem = Singleton<GameManager>.instance.EventManager.GetEventReward(eventItem);
        if (rewardItem != null)
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(icon, Util.GetCurrencyIconSpriteName(rewardItem.type, rewardItem.value, ICON_SPRITE_SIZE.MEDIUM_SPRITE));
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(icon, "icon_EVENT");
        }

        titleLabel.text = Singleton<GameManager>.instance.EventManager.GetString(eventItem.title);

        // For the current event, the text counts from local time to the end time. Otherwise it
        // counts from local time to the start date.
        if (Singleton<GameManager>.instance.EventManager.IsCurrentEvent(eventItem.idx))
        {
            timeLabel.text = Util.ParseDateTimeEnd(Singleton<GameManager>.instance.EventManager.GetEventEndDateTime(eventItem) - Singleton<GameManager>.instance.NetdataManager.GetLocalTime());
        }
        else
        {
            timeLabel.text = Util.ParseDateTimeStart(eventItem.date.start - Singleton<GameManager>.instance.NetdataManager.GetLocalTime());
        }

        if (Singleton<GameManager>.instance.EventManager.CheckEventNewLabel(eventItem.idx))
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(gameObject, 0.8f, 170, 40);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(gameObject);
        }
    }

    public void Select(bool select)
    {
        selectGroup.SetActive(select);

        // A selected entry is fully opaque. An unselected entry is 0.7, or 0.2 when the event
        // state is END.
        if (select)
        {
            GetComponent<UIWidget>().alpha = 1.0f;
        }
        else
        {
            if (Singleton<GameManager>.instance.EventManager.GetEventState(eventItem.idx) == EVENT_STATE.END)
            {
                GetComponent<UIWidget>().alpha = 0.2f;
            }
            else
            {
                GetComponent<UIWidget>().alpha = 0.7f;
            }
        }
    }
}
