/*
 * Fills one row of the guild dungeon reward list with a rank or rank-range label and the first
 * reward of the row's reward index.
 */
using System;
using System.Linq;
using UnityEngine;

public class GuildDungeonRewardListItem : BaseUIObject
{
    public UILabel rankLabel;
    public UISprite rewardIcon;
    public UILabel rewardNameLabel;
    public UILabel rewardCountLabel;

    public void Set(RowDataContainer.RankReward.DataSegment rankReward)
    {
        // A single rank shows, for example, "3" plus its ordinal suffix. A range such as 4 to 10
        // shows both ends with their suffixes, split over two lines by a tilde.
        if (rankReward.Min == rankReward.Max)
        {
            rankLabel.text = rankReward.Min.ToString() + Util.GetOrdinal(rankReward.Min);
        }
        else
        {
            rankLabel.text = rankReward.Min.ToString() + Util.GetOrdinal(rankReward.Min) + "~\n" + rankReward.Max.ToString() + Util.GetOrdinal(rankReward.Max);
        }

        RowDataContainer.Reward.DataSegment[] rewards = TableManager.GetRewardByRewardIndex(rankReward.RewardID);
        // Only the first reward entry is shown. With no entries, the icon and labels keep whatever
        // they held before.
        if (rewards != null && rewards.Length > 0)
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(rewardIcon, Util.GetCurrencyIconSpriteName(rewards[0].Type, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
            rewardNameLabel.text = Util.GetCurrencyName(rewards[0].Type, 0);
            rewardCountLabel.text = "X " + rewards[0].Count;
        }
    }
}
