/*
 * Shows a stage's guild ranking. Init casts the relay data to a clan ranker list ack, and Show
 * fills the title from the stage table, the top guild's name, master and member count, then lists
 * up to ten rankers by descending score. The stored ack is shared with SelectVisit. SelectVisit
 * sends the top guild's name to the game server, and the reply opens the guild main panel with the
 * returned clan.
 */
using System;
using TextInterpretor;
using UnityEngine;

public class GuildDungeonRankPanel : BasePanel
{
    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject scrollListItemPref;

    public UILabel titleLabel;
    public UILabel guildName;
    public UILabel guildMasterName;
    public UILabel guildCount;

    public UIButton visitButton;

    /// <summary>
    /// Set once in Init. Show and SelectVisit both read it, so Init must run before either of them.
    /// </summary>
    WELVAVEX.EFClanRankerList.Ack ack = null;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // The cast assumes relayValue holds this ack type; any other type throws
        // InvalidCastException.
        ack = (WELVAVEX.EFClanRankerList.Ack)data.relayValue;
        Show();
    }

    void Show()
    {
        titleLabel.text = TableManager.GetStageInfoByStageID(ack.subKey).StageName;

        // With no top guild or no master, both name labels show the same UI text, the count is
        // blanked and visiting is disabled, so SelectVisit cannot be pressed while first is null.
        if (ack.first == null || ack.first.master == null)
        {
            guildName.text = TableManager.ParseUICode("Guild_D_Ranking_UI_07", true);
            guildMasterName.text = TableManager.ParseUICode("Guild_D_Ranking_UI_07", true);
            guildCount.text = string.Empty;
            visitButton.isEnabled = false;
        }
        else
        {
            guildName.text = ack.first.name;
            guildMasterName.text = ack.first.master.nick;
            // For example, 12 joined with a table maximum of 30 reads "12/30". The table value is
            // truncated to int.
            guildCount.text = ack.first.joinNum.ToString() + "/" + ((int)TableManager.GetFixCByParameter("GUILD_MAX_MEMBER").Value).ToString();
            visitButton.isEnabled = true;
        }

        // Sorts the ack's own list in place, highest score first. For example, scores 50, 80 and
        // 20 become 80, 50 and 20 and get ranks 1, 2 and 3.
        ack.ranker.Sort((a,b) => b.score.CompareTo(a.score));

        // Old rows are removed first so that a repeated Show does not stack new rows under the
        // previous ones.
        NGUITools.RemoveAllChild(grid.gameObject);
        for (int i = 0; i < ack.ranker.Count; ++i)
        {
            if (i >= 10)
                break;

            GameObject item = NGUITools.AddChild(grid.gameObject, scrollListItemPref);
            item.GetComponent<GuildDungeonRankListItem>().Set(ack.ranker[i], i + 1);
        }

        scrollView.ResetPosition();
        grid.Reposition();
    }

    public void SelectVisit()
    {
        WELVAVEX.EFClanFind.Req req = new WELVAVEX.EFClanFind.Req();

        req.name = ack.first.name;
        req.SetCallBack((data) => FindClanAck(data));
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    private void FindClanAck(string data)
    {
        WELVAVEX.EFClanFind.Ack ack = NJson.Decode<WELVAVEX.EFClanFind.Ack>(data);

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_MAIN_PANEL, new BaseUIRelayData(UI_PANEL.GUILD_MAIN_PANEL, ack.clan));
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_DUNGEON_RANK_PANEL);
    }

    public override void OnEscape()
    {
        CloseClick();
    }

}
