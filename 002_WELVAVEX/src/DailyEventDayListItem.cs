/*
 * Draws one day tab of the daily event. SetData stores the event and the day's sequence string,
 * and Set must be called after it. Set shows a locked, in-progress or ended state and the day
 * title.
 */
using UnityEngine;
using static WELVAVEX.Event;

public class DailyEventDayListItem : BaseUIObject
{
    public UILabel titleLabel1;
    public UILabel titleLabel2;
    public GameObject lockGroup;
    public GameObject ingGroup;
    public GameObject endGroup;

    string seqNo = string.Empty;
    Item eventItem;

    public void SetData(Item eventItem, string seqNo)
    {
        this.eventItem = eventItem;
        this.seqNo = seqNo;
    }

    public void Set()
    {
        // seqNo must parse as an integer. A day beyond the event's current sequence number is
        // locked, and that branch leaves any new-marker as it was.
        if (int.Parse(seqNo) > Singleton<GameManager>.instance.EventManager.GetEventSeqNo(eventItem))
        {
            lockGroup.SetActive(true);
            ingGroup.SetActive(false);
            endGroup.SetActive(false);
        }
        else
        {
            EVENT_STATE state = Singleton<GameManager>.instance.EventManager.GetEventSeqNoState(eventItem.idx, seqNo);
            lockGroup.SetActive(false);
            // CONDITION_COMPLETE counts as in progress and also gets the new-marker; any other
            // state removes the marker.
            ingGroup.SetActive(state == EVENT_STATE.ING || state == EVENT_STATE.CONDITION_COMPLETE);
            endGroup.SetActive(state == EVENT_STATE.END || state == EVENT_STATE.EXPIRED);

            if (state == EVENT_STATE.CONDITION_COMPLETE)
            {
                Singleton<GameManager>.instance.UIManager.AddNewObj(ingGroup, 0.8f, -120, 12);
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(ingGroup);
            }
        }

        // Day "0" uses its own title text without a number.
        if (seqNo.Equals("0"))
        {
            titleLabel1.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("LaunchingEvent_UI_02", false));
            titleLabel2.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("LaunchingEvent_UI_02", false));
        }
        else
        {
            titleLabel1.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_53", false), seqNo);
            titleLabel2.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_53", false), seqNo);
        }
    }
}
