/*
 * One row in a guild list. Set shows a clan summary's level, name, master, member count and join
 * type, and keeps the summary. SelectVisit sends that summary's name in a find request, and the
 * reply opens the guild main panel.
 */
using UnityEngine;

public class GuildInfoListItem : BaseUIObject
{
    public UISprite icon;
    public UILabel level;
    public UILabel nameLabel;
    public UILabel mastName;
    public UILabel memberCount;
    public UILabel joinType;

    /// <summary>
    /// Stored by Set and read by SelectVisit for the name, so Set must run first.
    /// </summary>
    WELVAVEX.ClanSummary clanSummary;

    public void Set(WELVAVEX.ClanSummary clanSummary)
    {
        this.clanSummary = clanSummary;

        level.text = "Lv." + clanSummary.level.ToString();
        nameLabel.text = clanSummary.name;
        mastName.text = clanSummary.master;
        // The member count is followed by a UI text suffix; for example, 12 is shown with that
        // text appended.
        memberCount.text = clanSummary.joinNum.ToString() + TableManager.ParseUICode("Guild_UI_37", true);
        joinType.text = Util.GetGuildJoinTypeString(clanSummary.joinType);
    }

    public void SelectVisit()
    {
        WELVAVEX.EFClanFind.Req req = new WELVAVEX.EFClanFind.Req();

        req.name = clanSummary.name;
        req.SetCallBack((data) => FindClanAck(data));
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    private void FindClanAck(string data)
    {
        WELVAVEX.EFClanFind.Ack ack = NJson.Decode<WELVAVEX.EFClanFind.Ack>(data);
        // Opens the main panel without hiding any panel, unlike the find popup's reply handler.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_MAIN_PANEL, new BaseUIRelayData(UI_PANEL.GUILD_MAIN_PANEL, ack.clan));
    }
}
