/*
 * Guild entry page that lists recommended clans and offers buttons to search for a guild or create
 * one. Init and SelectRefresh clear the grid and request recommendations, and the reply adds one
 * GuildInfoListItem row per clan summary.
 */
using UnityEngine;
using WELVAVEX;

public class GuildCreatePanel : BasePanel
{
    public UIScrollView scrollView;
    public UIGrid grid;

    public GameObject scrollListItemPref;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        SelectRefresh();
    }

    public void SelectRefresh()
    {
        // Old rows are removed before the request, so an empty reply leaves the list empty.
        NGUITools.RemoveAllChild(grid.gameObject);

        WELVAVEX.EFRecommendClanGet.Req req = new WELVAVEX.EFRecommendClanGet.Req();
        req.SetCallBack(RecommendClanGetAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    void RecommendClanGetAck(string data)
    {
        WELVAVEX.EFRecommendClanGet.Ack ack = NJson.Decode<WELVAVEX.EFRecommendClanGet.Ack>(data);
        // A null clan list leaves the grid as cleared and skips the layout reset.
        if (ack.clans == null)
        {
            return;
        }

        foreach(WELVAVEX.ClanSummary curClanSummary in ack.clans)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, scrollListItemPref);
            go.GetComponent<GuildInfoListItem>().Set(curClanSummary);
        }

        // Layout runs once, after all rows are added.
        scrollView.ResetPosition();
        grid.Reposition();
    }

    public void SelectFind()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_FIND_POPUP_PANEL);
    }

    public void SelectCreate()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_CREATE_POPUP_PANEL);
    }
}
