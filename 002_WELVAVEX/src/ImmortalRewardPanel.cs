/*
 * Shows the temple ranking rewards, the player's current placing and a countdown to the next
 * ranking reset. Init loads the reward table rows, sends a rank request and computes
 * localResetTime; Update redraws the countdown from that time once a second. The rank reply finds
 * the reward row whose Min–Max range holds the player's ranking. It then fills pooled items
 * through OnInitializeItemRank and attaches a tooltip with the player's details to the matched
 * row.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ImmortalRewardPanel : BasePanel
{
    public GameObject rankRewardRoot;
    public GameObject rewardPref;
    public UILabel rewardLeftTimeLabel;

    /// <summary>
    /// Reward rows with inclusive Min and Max ranking bounds. Init loads them before sending the
    /// rank request, and RankDataAck searches them.
    /// </summary>
    List<RowDataContainer.RankReward.DataSegment> rankRewardList = new List<RowDataContainer.RankReward.DataSegment>();
    private DateTime localResetTime = new DateTime();

    /// <summary>
    /// Time.time of the last countdown refresh; limits Update to about one redraw per second.
    /// </summary>
    private float LastUpdateTime = 0;

    private void Update()
    {
        if (Time.time - LastUpdateTime > 1.0f)
        {
            LastUpdateTime = Time.time;

            if ((null != Singleton<GameManager>.instance) &&
                null != Singleton<GameManager>.instance.NetworkManager &&
                null != Singleton<GameManager>.instance.NetworkManager.networkMessenger)
            {
                // Init sets the reset time at most one day ahead, so the label shows only the
                // Hours, Minutes and Seconds parts.
                TimeSpan leftTime = this.localResetTime - Singleton<GameManager>.instance.NetdataManager.GetLocalTime();
                this.rewardLeftTimeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_36", false), new object[] { leftTime.Hours, leftTime.Minutes, leftTime.Seconds });
            }

        }
    }

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        this.rankRewardList = TableManager.GetRankRewardByRewardClassNRankType(1, 1);

        RankDataReq();

        // The reset hour is read from the fixed-parameter table and truncated to an int.
        int resetHour = (int)TableManager.GetFixCByParameter("RANKING_TIME_IMMORTAL_TEMPLE").Value;
        DateTime today = Singleton<GameManager>.instance.NetdataManager.GetLocalTime();
        DateTime resetDate = new DateTime(today.Year, today.Month, today.Day, resetHour, 0, 0);

        // Example: with a reset hour of 5, a local time of 03:20 gives 05:00 today, while 05:00 or
        // 10:00 gives 05:00 tomorrow.
        this.localResetTime = (today.Hour < resetHour) ? resetDate : resetDate.AddDays(1);
    }

    public void RankDataReq()
    {
        WELVAVEX.EFImmortalRank.Req req = new WELVAVEX.EFImmortalRank.Req();
        req.SetCallBack(this.RankDataAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    private void RankDataAck(string data)
    {
        WELVAVEX.EFImmortalRank.Ack ack = NJson.Decode<WELVAVEX.EFImmortalRank.Ack>(data);

        // Stays -1 when no reward row holds the ranking, and that suppresses the tooltip later.
        int tableIndex = -1;

        for (int i = 0; i < this.rankRewardList.Count; i++)
        {
            // Bounds are inclusive and the first match wins. For example, rows [1,1] and [2,10]
            // with ranking 7 give index 1.
            if (this.rankRewardList[i].Min <= ack.count.ranking && ack.count.ranking <= this.rankRewardList[i].Max)
            {
                tableIndex = i;
                break;
            }
        }

        int tooltipyPos = 155;
        string nameStr = string.Empty;
        string detailStr = string.Empty;

        // An idx of 0 gets a two-line detail and a lower tooltip offset. A positive idx adds that
        // immortal's best level and clear time. Any other value keeps empty strings and the
        // default offset of 155.
        if (ack.count.idx == 0)
        {
            nameStr = TableManager.ParseUICode("Common_UI_9", true);
            detailStr = string.Format("{0}{1}\n{2}", ack.count.ranking, Util.GetOrdinal(ack.count.ranking), GetAttributeString(ack.count.idx));
            tooltipyPos = 95;
        }
        else if (ack.count.idx > 0)
        {
            WELVAVEX.Account.Immortal immorInfo = Singleton<GameManager>.instance.NetdataManager.GetImmortalInfo(ack.count.idx);
            // lapTime is in seconds. For example, 3725 becomes 1h 2m 5s and shows as 62 minutes 5
            // seconds, because the hours are folded into minutes.
            var leftTime = new TimeSpan(0, 0, immorInfo.lapTime);

            var minutes = leftTime.Hours * 60 + leftTime.Minutes;
            string clearTimeStr = minutes.ToString() + TableManager.ParseUICode("VIP_UI_9", true) + leftTime.Seconds.ToString() + TableManager.ParseUICode("VIP_UI_10", true);

            nameStr = TableManager.ParseUICode("Common_UI_9", true);
            detailStr = string.Format("{0}{1}\n{2}\n{3}\n{4}", ack.count.ranking, Util.GetOrdinal(ack.count.ranking), GetAttributeString(ack.count.idx), TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_32", false), new object[] { immorInfo.maxLvl.ToString() }), clearTimeStr);
            
        }

        // Five pooled items are added on each reply, and the wrap content recycles them across all
        // reward rows.
        for (int i = 0; i < 5; i++)
        {
            NGUITools.AddChild(this.rankRewardRoot, this.rewardPref);
        }

        // The item callback is assigned before the index range is set and the children are
        // refreshed.
        this.rankRewardRoot.GetComponent<EFUIWrapContent>().onInitializeItem = this.OnInitializeItemRank;
        this.rankRewardRoot.GetComponent<EFUIWrapContent>().SetMinMaxIndex(this.rankRewardList.Count);
        this.rankRewardRoot.GetComponent<EFUIWrapContent>().UpdateChildren();
        this.rankRewardRoot.GetComponent<EFUIWrapContent>().ResetClipping();
        this.rankRewardRoot.GetComponent<EFUIWrapContent>().SortBasedOnScrollMovement();

        // The tooltip is attached to the matched reward row only when idx is not -1 and some row
        // matched the ranking.
        if (ack.count.idx != -1 && tableIndex != -1)
        {
            this.rankRewardRoot.GetComponent<EFUIWrapContent>().SetToolTip(Common_RankDescTooltip.FollowPosType.RIGHT, tableIndex, nameStr, detailStr, 320, 0, tooltipyPos);
            this.rankRewardRoot.GetComponent<EFUIWrapContent>().InitToolTip();
        }
    }

    public void OnInitializeItemRank(GameObject go, int wrapIndex, int realIndex)
    {
        // Items past the last reward row are hidden.
        if (realIndex < this.rankRewardList.Count)
        {
            go.SetActive(true);
            go.GetComponent<PVPRewardListItem>().Set(rankRewardList[realIndex]);
        }
        else
            go.SetActive(false);
    }

    private string GetAttributeString(int attribute)
    {
        string attributeName = "NONE";

        // Attribute 0 has its own UI text; any other value is cast to ATTRIBUTE to get its name.
        if (attribute == 0)
        {
            attributeName = TableManager.ParseUICode("Immortal_UI_6", true);
        }
        else
        {
            attributeName = Util.GetAttriduteString((ATTRIBUTE)attribute, false);
        }
        
        return attributeName;
    }

    public override void OnEscape()
    {
        this.CloseClick();
    }
}
