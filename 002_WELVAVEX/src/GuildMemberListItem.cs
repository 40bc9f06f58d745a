/*
 * One row of the guild member list: Set fills the icon, level, name, last-access time and grade
 * from a ClanMember and keeps it for the summary button.
 */
using UnityEngine;

public class GuildMemberListItem : MonoBehaviour
{
    public UISprite accColorBgSprite;
    public UISprite accIconSprite;
    public UILabel accLevelLabel;
    public UILabel nameLabel;
    public UILabel gradeLabel;
    public UILabel dateLabel;
    public UIButton summaryButton;

    private WELVAVEX.ClanMember member;

    public void Set(WELVAVEX.ClanMember member)
    {
        this.member = member;
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, member.delegatee);
        accLevelLabel.text = "Lv." + member.level.ToString();
        nameLabel.text = member.nick;
        dateLabel.text = Util.ParseDateTimeLastAccess(member.lastAccess);
        gradeLabel.text = Util.GetGuildGradeString(member.grade);

        if (member.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()))
        {
            // The player's own row cannot open its own summary. Set never turns this back on.
            summaryButton.isEnabled = false;
        }
    }

    public void SelectSummary()
    {
        // Uses the member stored by the last Set call.
        Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(member.uid);
    }
}
