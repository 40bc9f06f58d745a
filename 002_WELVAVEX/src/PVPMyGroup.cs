using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;
using TextInterpretor;

/// <summary>
/// Shows the local player's own PvP card: account icon, level, name, points, rank, expected reward,
/// guild and the selected team with its strength.
/// </summary>
public class PVPMyGroup : MonoBehaviour {
	public UISprite accountIocon;
	public UILabel accountLevelLabel;
	public UILabel nameLabel;
	public UILabel pointLabel;
	public UILabel rankLabel;
	public UISprite rewardIcon0;
	public UILabel rewardLabel0;
	public UISprite rewardIcon1;
	public UILabel rewardLabel1;

	public UILabel teamStrength;

	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject commonCharacterPref;

	public GameObject PointGroup;

	public GameObject RankingGroup;

	public UIGrid InfoGrid;

	public UISprite guildIcon;
	public UILabel guildNameLabel;

	public GameObject GuildGroup;
	public GameObject RewardGroup;

	public WELVAVEX.EFTopRankerList.RankType rankType = WELVAVEX.EFTopRankerList.RankType.ePVP_SINGLE_MODE;

	/// <summary>
	/// Start and RefreshInfo both fill the card from cached local data first, then ask the server
	/// for the current rank, which overwrites the "-" placeholder when the reply arrives.
	/// </summary>
	void Start () {
		Set();
		UpdateRankData();
	}

	public void RefreshInfo()
	{
		Set();
		UpdateRankData();
	}

	public void Set()
	{
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accountIocon , accountIocon.transform.parent.FindChild("Background").GetComponent<UISprite>(), Singleton<GameManager>.instance.NetdataManager.GetDelegatee());
		accountLevelLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();
		nameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName();
		pointLabel.text = Singleton<GameManager>.instance.NetdataManager.GetPvP().points.ToString();
		// Rank is unknown until GameRankDataAck runs, so a dash is shown and reward 0 is applied
		// meanwhile.
		rankLabel.text = "-";		
		PVPRewardListItem.SetReward(0 ,rewardIcon0 ,rewardLabel0 ,rewardIcon1 ,rewardLabel1);
		guildNameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().name;

		// The team shown is the one selected for dungeon 1701 unless the spirit sanctum ready
		// panel is open, in which case dungeon 4001's team is used instead.
		int dungeonID = 1701;
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SPIRIT_SANCTUM_READY_PANEL) != null)
		{
			dungeonID = 4001;
		}

		List<Character> characters = Util.GetSelectCharaterTeam(TableManager.GetDungeonInfoByDungeonID(dungeonID));

		// Old character cells are removed first so that repeated calls to Set do not stack
		// duplicate cells in the grid.
		NGUITools.RemoveAllChild(grid.gameObject);
		for(int i=0 ; i<characters.Count ;i++)
		{
			Common_Character CC = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
			CC.gameObject.transform.localScale = Variable.GetVector3(0.7f,0.7f,0.7f);
			CC.SetAttribute_Grade_BotInfo(characters[i]);
			
			UIEventListener.Get(CC.gameObject).onPress = CC.CharInfoOnPress;
		}

		// The label text key depends on whether an opponent is selected in PVPReadyPanel; the
		// strength value is the same in both cases.
		if(PVPReadyPanel.selectPVPMember == null)
		{
			teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_45"),Util.GetTeamStrength(characters).ToString());
		}
		else
		{
			teamStrength.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"),Util.GetTeamStrength(characters).ToString());
		}
		// The scroll view is reset before the grid is repositioned, and the drag amount is centred
		// last, so the team is shown centred horizontally.
		scrollView.ResetPosition();
		grid.Reposition();
		scrollView.SetDragAmount(0.5f, 0, false);

		// The battle-point rank type hides points and reward and shows the guild; every other rank
		// type shows points and reward and hides the guild.
		switch (rankType)
		{
		case EFTopRankerList.RankType.eRANK_PVP_BP:
			PointGroup.SetActive(false);
			GuildGroup.SetActive(true);
			RewardGroup.SetActive(false);
			break;
		default:
			GuildGroup.SetActive(false);
			RewardGroup.SetActive(true);
			PointGroup.SetActive(true);
			break;
		}
		InfoGrid.repositionNow = true;
	}

	public void UpdateRankData()
	{
		EFGameRankData.Req req = new EFGameRankData.Req();
		req.rankType = (int)rankType;
		req.key = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
		req.SetCallBack(GameRankDataAck);
		
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void GameRankDataAck(string data)
	{
		EFGameRankData.Ack ack = NJson.Decode<EFGameRankData.Ack>(data);
		
		// A ranking of 0 means unranked and is shown as a dash.
		if(ack.ranking == 0) {
			rankLabel.text = "-";
		}
		else {
			rankLabel.text = ack.ranking.ToString();
		}
		
		Singleton<GameManager>.instance.NetdataManager.SetMyPVPRanking(ack.ranking);

		// Reward class 91, type 1 is looked up for the rank; an unranked player or a rank outside
		// every table range falls back to reward 0.
		if(ack.ranking == 0 || TableManager.GetRankRewardByRankClassNTypeNMinMax(91, 1,ack.ranking) == null)
		{
			PVPRewardListItem.SetReward(0 ,rewardIcon0 ,rewardLabel0 ,rewardIcon1 ,rewardLabel1);
		}
		else
		{
			PVPRewardListItem.SetReward(TableManager.GetRankRewardByRankClassNTypeNMinMax(91, 1,ack.ranking).RewardID ,rewardIcon0 ,rewardLabel0 ,rewardIcon1 ,rewardLabel1);
		}
	}

}
