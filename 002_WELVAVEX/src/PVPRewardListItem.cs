using WELVAVEX;
using TextInterpretor;

/// <summary>
/// One row of the ranking reward table, showing either a fixed rank range or a percentile range.
/// </summary>
public class PVPRewardListItem : BaseUIObject
{
	public UISprite background0;
	public UILabel rankLabel;
	public UILabel rewardTypeLabel;
	public UISprite rewardIcon0;
	public UILabel rewardLabel0;
	public UISprite rewardIcon1;
	public UILabel rewardLabel1;

    public void Set(params RowDataContainer.RankReward.DataSegment[] rankReward)
    {
        // RankType 1 means absolute ranks; any other value is shown as percentages, e.g. Min 1 and
        // Max 10 gives "1%~\n10%".
        if (rankReward[0].RankType == 1)
        {
            rewardTypeLabel.text = TableManager.ParseUICode("PVP_UI_14");
            background0.color = Variable.GetColor(30f / 255f, 199f / 255f, 1f);
            rankLabel.gradientBottom = Variable.GetColor(63f / 255f, 214f / 255f, 212f / 255f);
            // A single-rank tier shows one ordinal, e.g. Min = Max = 3 gives "3" followed by its
            // ordinal suffix.
            if (rankReward[0].Min == rankReward[0].Max)
            {
                rankLabel.text = rankReward[0].Min + Util.GetOrdinal(rankReward[0].Min);
            }
            else
            {
                rankLabel.text = rankReward[0].Min + Util.GetOrdinal(rankReward[0].Min) + "~\n" + rankReward[0].Max + Util.GetOrdinal(rankReward[0].Max);
            }
        }
        else
        {
            rewardTypeLabel.text = TableManager.ParseUICode("PVP_UI_13");
            rankLabel.text = rankReward[0].Min + "%~\n" + rankReward[0].Max + "%";
        }

        // Both branches pass the first segment's reward only, and an empty array has already
        // thrown at the top.
        if (rankReward.Length > 0)
            SetReward(rankReward[0].RewardID, rewardIcon0, rewardLabel0, rewardIcon1, rewardLabel1);
        else
            SetReward(rankReward[0].RewardID, rewardIcon0, rewardLabel0, rewardIcon1, rewardLabel1);
    }

    // 보상 설정
    public static void SetReward(int rewardID, UISprite rewardIcon0, UILabel rewardLabel0, UISprite rewardIcon1, UILabel rewardLabel1)
    {
        // All slots are hidden first so a reward with fewer entries leaves no leftover icons from
        // an earlier row.
        rewardIcon0.gameObject.SetActive(false);
        rewardLabel0.gameObject.SetActive(false);
        rewardIcon1.gameObject.SetActive(false);
        rewardLabel1.gameObject.SetActive(false);

        RowDataContainer.Reward.DataSegment[] reward = TableManager.GetRewardByRewardIndex(rewardID);
        if (reward != null)
        {
            if (reward.Length > 0)
            {
                rewardIcon0.gameObject.SetActive(true);
                rewardLabel0.gameObject.SetActive(true);
                Singleton<GameManager>.instance.UIManager.SetIcon(rewardIcon0, Util.GetCurrencyIconSpriteName(reward[0].Type, reward[0].Value, ICON_SPRITE_SIZE.SMALL_SPRITE));
                rewardLabel0.text = "X " + reward[0].Count;
            }
            // Entries after the second are not shown.
            if (reward.Length > 1)
            {
                rewardIcon1.gameObject.SetActive(true);
                rewardLabel1.gameObject.SetActive(true);
                Singleton<GameManager>.instance.UIManager.SetIcon(rewardIcon1, Util.GetCurrencyIconSpriteName(reward[1].Type, reward[1].Value, ICON_SPRITE_SIZE.SMALL_SPRITE));
                rewardLabel1.text = "X " + reward[1].Count;
            }
        }
    }
}
