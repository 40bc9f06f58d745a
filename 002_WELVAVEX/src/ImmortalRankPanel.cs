/*
 * Shows a leaderboard filtered by the selected tab. The tab sets a stage order, and two
 * game-server requests fetch the player's own rank and the top-ranker list for that stage order.
 * Init builds eight pooled list items and one own-rank item, hides them, and selects the first
 * tab, which runs SelectTab, then ShowRankList, then both requests. The replies fill rankList and
 * the own-rank item, and the wrap content's item callback binds rows from rankList to the pooled
 * items. A request counter shared with the top-ranker callback lets a tab switch drop an earlier
 * tab's reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ImmortalRankPanel : BasePanel
{
    /// <summary>
    /// Each toggle's GameObject name must parse as an integer Tab value, because SelectTab reads
    /// the tab from the name.
    /// </summary>
    public List<UIToggle> tapGroupList = new List<UIToggle>();
    public GameObject rankGroup;
    public UIScrollView rankScrollView;
    public EFUIWrapContent rankWrapContent;
    public GameObject UserListItemPrefab;
    public GameObject myRankRoot;
    private Tab curTab;
    /// <summary>
    /// Holds the current tab's top rankers. It is cleared on each tab change, appended to by
    /// TopRankerListAck, and read by row index in OnInitializeItem.
    /// </summary>
    private List<WELVAVEX.EFTopRankerList.RankBase> rankList = new List<WELVAVEX.EFTopRankerList.RankBase>();
    /// <summary>
    /// Incremented for each top-ranker request; each callback compares the id it captured against
    /// this value to tell whether it is still the latest request.
    /// </summary>
    private int topRankReqId;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        for (int i = 0; i < tapGroupList.Count; i++)
        {
            UIEventListener.Get(tapGroupList[i].gameObject).onClick = SelectTab;
        }

        Util.RemoveAllChild(rankWrapContent.gameObject, false);
        // The wrap content recycles these eight pooled items for any number of rows; only rows
        // inside rankList are shown.
        for (int i = 0; i < 8; i++)
        {
            NGUITools.AddChild(rankWrapContent.gameObject, UserListItemPrefab);
        }

        Util.RemoveAllChild(myRankRoot, false);
        NGUITools.AddChild(myRankRoot, UserListItemPrefab);

        this.rankWrapContent.SortBasedOnScrollMovement();
        this.rankWrapContent.onInitializeItem = OnInitializeItem;
        // Stays hidden until a top-ranker reply arrives, so empty pooled items are never
        // displayed.
        this.rankWrapContent.gameObject.SetActive(false);

        // Selecting the first tab here sends the initial requests, so tapGroupList must hold at
        // least one toggle.
        this.SelectTab(this.tapGroupList[0].gameObject);
    }

    private void ShowRankList(Tab tab)
    {
        // Both displays are hidden and the list cleared first, so nothing from the previous tab
        // shows while the new replies are pending.
        this.myRankRoot.transform.GetChild(0).gameObject.SetActive(false);
        this.rankWrapContent.gameObject.SetActive(false);

        this.rankList.Clear();

        this.UpdateUserRankData(GetStageOrderByTab(tab));
        this.UpdateTopRankData(GetStageOrderByTab(tab));
    }

    public void SelectTab(GameObject go)
    {
        // Every tab is dimmed to half alpha and loses its outline; only the clicked tab is
        // restored below.
        for (int i = 0; i < this.tapGroupList.Count; ++i)
        {
            this.tapGroupList[i].transform.FindChild("OutLineGroup").gameObject.SetActive(false);
            this.tapGroupList[i].transform.FindChild("AttributeIcon").GetComponent<UISprite>().alpha = 0.5f;
            this.tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().alpha = 0.5f;
        }

        go.GetComponent<UIToggle>().Set(true);
        go.transform.FindChild("OutLineGroup").gameObject.SetActive(true);
        go.transform.FindChild("AttributeIcon").GetComponent<UISprite>().alpha = 1f;
        go.transform.FindChild("AttributeLabel").GetComponent<UILabel>().alpha = 1f;
        // Example: a toggle named "1" gives Tab.FIRE. A name that is not an integer makes
        // int.Parse throw.
        this.curTab = (Tab)int.Parse(go.name);
        ShowRankList(this.curTab);
    }
    private int GetStageOrderByTab(Tab tab)
    {
        int order = 0;
        // Stage orders differ from Tab values: FIRE (1) maps to 3, AQUA (2) to 2, EARTH (3) to 1,
        // WIND (4) to 4, and TOTAL or any unlisted value to 0.
        switch (tab)
        {
            case Tab.TOTAL: order = 0; break;
            case Tab.FIRE: order = 3; break;
            case Tab.WIND: order = 4; break;
            case Tab.EARTH: order = 1; break;
            case Tab.AQUA: order = 2; break;
        }

        return order;
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Rows past the end of rankList hide their pooled item, so a short list leaves the extra
        // items inactive.
        if (rankList.Count > realIndex)
        {
            go.SetActive(true);
            PVPUserListItem item = go.GetComponent<PVPUserListItem>();
            if (null != item)
            {
                // The `as` cast yields null for any entry that is not an ImmortalRank.
                item.Set(rankList[Mathf.Abs(realIndex)] as WELVAVEX.EFTopRankerList.ImmortalRank);
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    #region reqAck
    private void UpdateUserRankData(int stageOrder)
    {
        WELVAVEX.EFGameRankData.Req req = new WELVAVEX.EFGameRankData.Req();
        // Uses the same rankType and stage-order subKey as the top-ranker request, keyed by the
        // player's account UID.
        req.rankType = 1;
        req.subKey = stageOrder;
        req.key = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
        req.SetCallBack(this.GameRankDataAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    private void GameRankDataAck(string data)
    {
        WELVAVEX.EFGameRankData.Ack ack = NJson.Decode<WELVAVEX.EFGameRankData.Ack>(data);
        // Shows the own-rank item again after ShowRankList hid it, then fills it from the decoded
        // reply.
        this.myRankRoot.transform.GetChild(0).gameObject.SetActive(true);
        this.myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetImmortalGameRankData(ack, null);
    }

    private void UpdateTopRankData(int stageOrder)
    {
        WELVAVEX.EFTopRankerList.Req req = new WELVAVEX.EFTopRankerList.Req();
        req.rankType = 1;
        req.subKey = stageOrder;
        // Example: tab A sends id 1, then tab B sends id 2. If A's reply arrives last, 1 != 2, so
        // it is dropped and B's rows are not mixed with A's.
        int reqId = ++this.topRankReqId;
        req.SetCallBack(data => { if (reqId == this.topRankReqId) this.TopRankerListAck(data); });
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    /// <summary>
    /// Only the reply to the latest request reaches here; replies from an earlier tab are discarded.
    /// </summary>
    private void TopRankerListAck(string data)
    {
        WELVAVEX.EFTopRankerList.Ack ack = NJson.Decode<WELVAVEX.EFTopRankerList.Ack>(data);

        if (null == this.rankList || null == this.rankWrapContent)
        {
            return;
        }

        // Appends rather than replaces. Because ShowRankList emptied the list, it holds one
        // reply's rows.
        this.rankList.AddRange(ack.list.ToArray());
        this.rankWrapContent.gameObject.SetActive(true);
        // The wrap content's index range is set to the new row count, and clipping is reset after
        // the size change.
        this.rankWrapContent.SetMinMaxIndex(this.rankList.Count);
        this.rankWrapContent.ResetClipping();
    }
    #endregion

    private enum Tab
    {
        TOTAL,
        FIRE,
        AQUA,
        EARTH,
        WIND
    }

    public override void OnEscape()
    {
        this.CloseClick();
    }
}
