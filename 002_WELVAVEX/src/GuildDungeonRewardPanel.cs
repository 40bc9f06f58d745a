/*
 * Builds the guild dungeon reward view for one stage and the player's rank. Set stores both
 * values, then fills a wrapped rank reward list with a tooltip on the player's row, the join
 * reward, the time reward's box count range and item icons, and the fast-clear label. rewardList
 * is shared between SetRewardItemList and OnInitializeItemRank, which the wrap content calls to
 * fill each row object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TextInterpretor;
using UnityEngine;

public class GuildDungeonRewardPanel : BasePanel
{
    public GameObject rewardGroup;
    public GameObject rankRoot;
    public GameObject rewardPref;

    public GameObject ItemRoot;
    public GameObject rewardItemPref;

    public UISprite rewardIconSprite;
    public UILabel rewardNameLabel;
    public UILabel rewardCountLabel;

    public UISprite fastRewardIconSprite0;
    public UILabel fastRewardNameLabel0;
    public UILabel fastRewardMaxCountLabel;
    public UILabel fastRewardMinCountLabel;
    public UILabel fastRewardTimeLabel;


    long StageID;
    int myRank;
    /// <summary>
    /// Replaced in SetRewardItemList. OnInitializeItemRank indexes into it, so it must be filled
    /// before the wrap content asks for rows.
    /// </summary>
    List<RowDataContainer.RankReward.DataSegment> rewardList = new List<RowDataContainer.RankReward.DataSegment>();

    public void Set(long stageID, int rank)
    {
        StageID = stageID;
        myRank = rank;

        SetRewardItemList();
        SetJoinReward();
        SetTimeReward();
        // The UI text is formatted with the fast-clear table value, truncated to int, as its only
        // argument.
        fastRewardTimeLabel.text = LDStringParser.Format(
                TableManager.ParseUICode("Guild_Dungeon_UI_21", false),
                new object[] { ((int)TableManager.GetFixCByParameter("GUILD_DUNGEON_FAST_CLEAR").Value).ToString() });
    }

    void SetRewardItemList()
    {
        // These are the stage's rank reward rows. The first row whose Min..Max range holds myRank
        // gives the index; for example, rank 7 with rows 1-1, 2-5 and 6-10 gives index 2.
        rewardList = TableManager.GetRankRewardByRewardClassNRankTypeNRankTypeValue(2, 3, (int)StageID);

        int index = -1;

        for (int i = 0; i < rewardList.Count; i++)
        {
            if (rewardList[i].Min <= myRank && myRank <= rewardList[i].Max)
            {
                index = i;
                break;
            }
        }

        string title = TableManager.ParseUICode("Immortal_UI_26", true);
        string desc = myRank.ToString() + Util.GetOrdinal(myRank);

        Util.RemoveAllChild(rankRoot, false);

        // Only five row objects are created. The wrap content reuses them for all rewardList.Count
        // entries through OnInitializeItemRank.
        for (int i = 0; i < 5; i++)
            NGUITools.AddChild(rankRoot, rewardPref);

        rankRoot.GetComponent<EFUIWrapContent>().onInitializeItem = OnInitializeItemRank;
        rankRoot.GetComponent<EFUIWrapContent>().SetMinMaxIndex(rewardList.Count);

        // A rank of 0, or a rank outside every row, gets no tooltip.
        if (myRank == 0 || index == -1)
        {
            rankRoot.GetComponent<EFUIWrapContent>().DestoryToolTip();
        }
        else
        {
            rankRoot.GetComponent<EFUIWrapContent>().SetToolTip(Common_RankDescTooltip.FollowPosType.LEFT, index, title, desc, -320, 0, 78);
        }

        // The callback, the index range and the tooltip are all set before these calls, which
        // update, clip, sort and initialise the rows.
        rankRoot.GetComponent<EFUIWrapContent>().UpdateChildren();
        rankRoot.GetComponent<EFUIWrapContent>().ResetClipping();
        rankRoot.GetComponent<EFUIWrapContent>().SortBasedOnScrollMovement();
        rankRoot.GetComponent<EFUIWrapContent>().InitToolTip();
    }

    public void OnInitializeItemRank(GameObject go, int wrapIndex, int realIndex)
    {
        // Rows past the end of the list are hidden rather than filled.
        if (realIndex < rewardList.Count)
        {
            go.SetActive(true);
            go.GetComponent<GuildDungeonRewardListItem>().Set(rewardList[realIndex]);
        }
        else
        {
            go.SetActive(false);
        }
    }

    void SetJoinReward()
    {
        // Looks up one rank reward for this stage using the values 1 and 1. A missing row or a
        // missing reward leaves the join labels unchanged.
        RowDataContainer.RankReward.DataSegment reward =
                TableManager.GetRankRewardByRankTypeValueNTypeNMinMax((int)StageID, 1, 1);
        if (reward == null) return;

        RowDataContainer.Reward.DataSegment[] rewardData = TableManager.GetRewardByRewardIndex(reward.RewardID);
        if (rewardData == null) return;

        rewardIconSprite.spriteName = Util.GetCurrencyIconSpriteName(rewardData[0].Type, 0, ICON_SPRITE_SIZE.SMALL_SPRITE);
        rewardNameLabel.text = Util.GetCurrencyName(rewardData[0].Type, 0);
        rewardCountLabel.text = rewardData[0].Count.ToString();
    }

    void SetTimeReward()
    {
        RowDataContainer.RankReward.DataSegment[] redDataset =
                TableManager.GetRankRewardByRankTypeValue((int)StageID);
        if (redDataset == null) return;

        // Each of the stage's rank reward rows is expanded in turn. A row with no rewards returns
        // at once, so the rows after it are skipped.
        for (int i = 0; i < redDataset.Length; i++)
        {
            RowDataContainer.Reward.DataSegment[] reward = TableManager.GetRewardByRewardIndex(redDataset[i].RewardID);
            if (reward == null) return;

            SetGuildDungeonRewardValueDivideByRewardData(reward);
        }
    }

    void SetGuildDungeonRewardValueDivideByRewardData(RowDataContainer.Reward.DataSegment[] rewardData)
    {
        // Only entries of type 5 are handled. Value 10000101 goes to the min/max display and any
        // other value to item icons; other types are ignored.
        for (int i = 0; i < rewardData.Length; i++)
        {
            switch (rewardData[i].Type)
            {
                case 5:
                    if (rewardData[i].Value == 10000101)
                    {
                        SetRewardDiamondMinMax(rewardData[i]);
                    }
                    else
                    {
                        SetRewardItem(rewardData[i]);
                    }
                    break;
            }
        }
    }

    void SetRewardDiamondMinMax(RowDataContainer.Reward.DataSegment rewardData)
    {
        RowDataContainer.Box.DataSegment[] boxData = TableManager.GetBoxByItemID(rewardData.Value);
        if (boxData == null) return;
        // Both start at the opposite int extremes so that the first box entry sets them. For
        // example, counts 30, 10 and 50 give a minimum of 10 and a maximum of 50.
        int minCount = int.MaxValue;
        int maxCount = int.MinValue;

        for (int i = 0; i < boxData.Length; i++)
        {
            RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(boxData[i].ItemId);
            // A box item missing from the item list ends the method before the count labels are
            // set.
            if (itemData == null) return;

            // The icon and name are overwritten on each pass, so the last box entry's item is the
            // one shown.
            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(fastRewardIconSprite0, itemData.Image);

            fastRewardNameLabel0.text = itemData.Name;

            if (minCount >= boxData[i].Count)
                minCount = boxData[i].Count;

            if (maxCount <= boxData[i].Count)
                maxCount = boxData[i].Count;
        }

        fastRewardMinCountLabel.text = minCount.ToString();
        fastRewardMaxCountLabel.text = maxCount.ToString();
    }

    void SetRewardItem(RowDataContainer.Reward.DataSegment rewardData)
    {
        RowDataContainer.Box.DataSegment[] boxData = TableManager.GetBoxByItemID(rewardData.Value);
        if (boxData == null) return;

        for (int i = 0; i < boxData.Length; i++)
        {
            // Only box entries of type 5 get an icon, which is added under ItemRoot at 70% scale.
            if (boxData[i].Type == 5)
            {
                GameObject itemObj = NGUITools.AddChild(ItemRoot, rewardItemPref);
                itemObj.GetComponent<Common_Item>().SetCurrency(
                    boxData[i].Type, boxData[i].Count, (int)boxData[i].Value,
                    ICON_SPRITE_SIZE.SMALL_SPRITE, false, false, false);
                itemObj.transform.localScale = Vector3.one * 0.7f;
            }
        }
    }

    public override void OnEscape()
    {
        CloseClick();
    }
}
