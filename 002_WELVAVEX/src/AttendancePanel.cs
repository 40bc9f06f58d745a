/*
 * Builds the current attendance event's view once, when the panel opens. It creates one
 * AttendanceListItem per condition entry and downloads the banner. It shows the first soul-stone
 * reward with the player's current and next soul-stone counts, then the event period and a
 * progress description. Escape and the close button both hide the panel through UIManager.
 */
using UnityEngine;
using static WELVAVEX.EFEventList;

public class AttendancePanel : BasePanel
{
    public UILabel rewardNameLabel;
    public GameObject urlTexture;

    public UILabel rewardTypeLabel;
    public UILabel rewardCountLabel;

    public UIScrollView scrollView;

    public UIGrid grid;
    public GameObject listItemPref;

    public UILabel eventIngTimeLabel;
    public UILabel descLabel;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        ShowPanel();
    }

    public override void OnEscape()
    {
        SelectClose();
    }

    private void ShowPanel()
    {
        // An attendance event must exist here; efEventItem may be null and is handled at the end.
        WELVAVEX.Event.Item eventItem = Singleton<GameManager>.instance.EventManager.GetCurAttendanceEvent();
        WELVAVEX.EFEventList.Item efEventItem = Singleton<GameManager>.instance.EventManager.GetEventInfo(eventItem.idx);

        // Old cells are removed first, so reopening the panel does not duplicate them.
        NGUITools.RemoveAllChild(grid.gameObject);
        // Each condition entry holds an inner dictionary, and only the first condition it
        // enumerates is displayed.
        foreach (var condDic in eventItem.conditions)
        {
            var printCond = condDic.Value.GetEnumerator();
            printCond.MoveNext();
            GameObject attendItem = NGUITools.AddChild(grid.gameObject, listItemPref);
            attendItem.GetComponent<AttendanceListItem>().Set(printCond.Current.Value);
            // Cells are scaled to 0.85 of the prefab size, and the grid is laid out only after all
            // of them exist.
            attendItem.transform.localScale = Vector3.one * 0.85f;
        }

        scrollView.ResetPosition();
        grid.Reposition();

        // Banner
        Singleton<GameManager>.instance.UIManager.DownloadTexture(urlTexture, Singleton<GameManager>.instance.EventManager.GetImageUrl(eventItem.desc.ImageIdx));

        // Reward
        var rewardList = Singleton<GameManager>.instance.EventManager.GetEventRewardList(eventItem, -1, -1);
        // Stops at the first type-9 reward; when there is none, the three reward labels keep their
        // prefab text.
        foreach (var reward in rewardList)
        {
            if (reward.type == 9)
            {
                rewardNameLabel.text = Util.GetCurrencyName(reward.type, reward.value);
                rewardTypeLabel.text = Util.GetCurrencyName(reward.type, 0L);
                rewardCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetMySoulStoneCount(reward.value) + "/" + Singleton<GameManager>.instance.NetdataManager.GetNextSoulStoneCount(reward.value);
                break;
            }
        }

        eventIngTimeLabel.text = TableManager.ParseUICode("Event_UI_03", true) + Util.ParseDateTimeYMDHM(eventItem.date.start) + " ~ " + Util.ParseDateTimeYMDHM(Singleton<GameManager>.instance.EventManager.GetEventEndDateTime(eventItem));

        // Without player progress data, the description shows sequence number 0.
        if (efEventItem == null)
            descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_04", false), "0");
        else
            descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_04", false), efEventItem.seqNo.ToString());
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.ATTENDANCE_PANEL);
    }
}
