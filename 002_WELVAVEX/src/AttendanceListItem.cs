/*
 * Fills one attendance-calendar cell from an event condition. Set looks up the condition's event,
 * labels the day with the condition's sequence number, and shows the first reward's icon and
 * count. It marks the cell done for days up to the event's current sequence number and, when a
 * second reward exists, shows a VIP bonus badge. A condition with no rewards turns the cell into
 * an empty placeholder. The two grade helpers map VIP grades 1–17 to sprite names and colors in
 * fixed bands and do not depend on Set.
 */
using UnityEngine;
using static WELVAVEX.Event;
using static WELVAVEX.EFEventList;

public class AttendanceListItem : BaseUIObject
{
    public UISprite background;
    public UISprite emptySprite;
    public UILabel dayLabel;
    public UISprite icon;
    public UISprite soulStoneIcon;
    public UILabel countLabel;

    public GameObject completeGroup;
    public GameObject vipGroup;
    public UISprite vipIcon;
    public UILabel vipLabel;
    public UILabel vipReward;

    public void Set(WELVAVEX.Event.Item.Cond cond)
    {
        WELVAVEX.Event.Item item = Singleton<GameManager>.instance.EventManager.GetEventItem(cond.idx);
        // When the condition's event is not found, no widget is touched and the cell keeps its
        // prefab state.
        if (item == null)
            return;

        dayLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_23", false), cond.seqNo.ToString());
        var ary = Singleton<GameManager>.instance.EventManager.GetEventRewardList(cond, -1);
        int seqNo = Singleton<GameManager>.instance.EventManager.GetEventSeqNo(item);
        if (ary.Count > 0)
        {
            emptySprite.gameObject.SetActive(false);

            vipGroup.gameObject.SetActive(false);

            Singleton<GameManager>.instance.UIManager.SetIcon(icon, Util.GetCurrencyIconSpriteName(ary[0].type, ary[0].value, ICON_SPRITE_SIZE.MEDIUM_SPRITE));
            // Only reward type 9 shows the soul-stone overlay on the icon.
            soulStoneIcon.gameObject.SetActive(ary[0].type == 9);
            countLabel.text = "X" + ary[0].count;

            // Each day whose number is at or below the event's progress is marked done; e.g.
            // progress 3 marks days 1 to 3.
            completeGroup.gameObject.SetActive(cond.seqNo <= seqNo);

            // A second reward gives the VIP badge: the grade from ary[1].vip.from, and the ratio
            // of the two counts, e.g. counts 200 and 100 give "x2".
            if (ary.Count > 1)
            {
                vipGroup.gameObject.SetActive(true);

                Singleton<GameManager>.instance.UIManager.SetIcon(vipIcon, TableManager.GetVIPByGrade(ary[1].vip.from).Event_Grade_Icon);
                vipLabel.text = TableManager.GetVIPByGrade(ary[1].vip.from).View_Grade.ToString();
                vipLabel.gradientBottom = Util.GetLDColor(TableManager.GetLDColorByID(TableManager.GetVIPByGrade(ary[1].vip.from).Event_Grade_Color));
                vipReward.text = "x" + (ary[1].count / ary[0].count).ToString();
            }
        }
        else
        {
            // With no reward, every content widget is hidden and only the empty sprite shows.
            background.gameObject.SetActive(false);

            emptySprite.gameObject.SetActive(true);
            dayLabel.gameObject.SetActive(false);
            icon.gameObject.SetActive(false);
            soulStoneIcon.gameObject.SetActive(false);
            countLabel.gameObject.SetActive(false);

            completeGroup.gameObject.SetActive(false);
            vipGroup.gameObject.SetActive(false);
        }
    }

    public string GetVIPGradeLabelName(int grade)
    {
        // Grades outside 1–17, including 0 and negatives, fall back to the first band's sprite.
        if (1 <= grade && grade <= 4)
            return "evrankitem_01_sp";
        else if (5 <= grade && grade <= 8)
            return "evrankitem_02_sp";
        else if (9 <= grade && grade <= 11)
            return "evrankitem_03_sp";
        else if (12 <= grade && grade <= 14)
            return "evrankitem_04_sp";
        else if (15 <= grade && grade <= 17)
            return "evrankitem_05_sp";

        return "evrankitem_01_sp";
    }

    public Color GetVIPGradeLabelColor(int grade)
    {
        // Grades 1–17 return Variable.GetColor(1, 1, 1) in every band; any other grade returns
        // Color.white.
        if (1 <= grade && grade <= 4)
            return Variable.GetColor(1f, 1f, 1f);
        else if (5 <= grade && grade <= 8)
            return Variable.GetColor(1f, 1f, 1f);
        else if (9 <= grade && grade <= 11)
            return Variable.GetColor(1f, 1f, 1f);
        else if (12 <= grade && grade <= 14)
            return Variable.GetColor(1f, 1f, 1f);
        else if (15 <= grade && grade <= 17)
            return Variable.GetColor(1f, 1f, 1f);

        return Color.white;
    }
}
