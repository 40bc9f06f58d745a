/*
 * Fills one rank row of a clan dungeon ranking with the rank, score, member nickname and reward
 * item name, and opens the reward panel for the same stage and rank when selected.
 */
using UnityEngine;

public class GuildUserListItem : MonoBehaviour {

	public UILabel buttonDiscLabel;
	public UILabel rankLabel;
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public UILabel rewardNameLabel;
	
	public GameObject charRoot;
	public GameObject charPref;
	
	private long stageID;
	private int rank;
	
	public void Set(long stageID, int rank, GuildDungeonEnterPanel.ScoreData scoreData)
	{
		this.stageID = stageID;
		this.rank = rank;
		
		// Example: rank 2 shows "2" followed by the suffix from Util.GetOrdinal.
		rankLabel.text = rank.ToString() + Util.GetOrdinal((int)rank);
		buttonDiscLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_4");
		scoreLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_17") + " : " + scoreData.score.ToString();

		// The indexer expects scoreData.uid to be a key of the cached members.
		nameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetClan().members[scoreData.uid].nick;
		
		// The reward name comes from the first entry of the reward list, whose Value is used as an
		// item ID. If any lookup returns null, the label keeps its previous text.
		RowDataContainer.RankReward.DataSegment rankReward = TableManager.GetRankRewardByRankTypeValueNTypeNMinMax((int)stageID, (int)WELVAVEX.Ranking.eTYPE_VALUE.eCLAN, rank);
		if(rankReward != null)
		{
			RowDataContainer.Reward.DataSegment[] rewardList = TableManager.GetRewardByRewardIndex(rankReward.RewardID);
			if(rewardList != null)
			{
				RowDataContainer.ItemList.DataSegment itemDSeg = TableManager.GetItemListByItemID(rewardList[0].Value);
				if(itemDSeg != null)
				{
					rewardNameLabel.text = itemDSeg.Name;
				}
			}
		}
	}
	
	public void SelectReward(object data)
	{
		GameObject panel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_DUNGEON_REWARD_PANEL);
		panel.GetComponent<GuildDungeonRewardPanel>().Set(stageID, rank);
	}
}
