/*
 * Shows the player's multi-team PVP lobby: account, the three defence teams and their total
 * strength, points, rank with its reward, and a countdown to the season end. Init clears the ready
 * panel's chosen opponent, blanks the defence slots, selects the PVP dungeon and stage, and fills
 * the teams from cached net data. It then builds a default team set when the server or the saved
 * local selection is incomplete, and requests the battle list and rank. Replies arrive through
 * callbacks. RefreshDataAck stores MultiPVPData and is also reached through the event that Init
 * registers and Hide removes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TextInterpretor;
using WELVAVEX;

public class MultiPVPPanel : BasePanel {
	public UISprite		MyAccountIcon;
	public UISprite		MyAccountBack;
	public UILabel		MyAccountNameLabel;
	public UILabel		MyAccountLevelLabel;
	public UILabel		MyPVPRankLabel;
	public UILabel		MyPVPPointLabel;

	public UILabel		DescLabel;
	public CurrencyGroup	RewardCurrencyGroup;

	public GameObject	HistoryButton;

	/// <summary>
	/// Indexed by team number minus one, so team key "2" fills element 1.
	/// </summary>
	public MultiPVPDefTeam[] DeffenceTeamList;
	public UILabel[]	DeffenceTeamTitleLabelList;

	public UILabel		TeamStrengthLabel;

	/// <summary>
	/// Last decoded battle list; null until the first reply, and SelectBattleButton checks for that
	/// before using it.
	/// </summary>
	public EFMultiPvPBattleList.Ack MultiPVPData;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		// Clearing the static selection here keeps the ready panel from finding an opponent left
		// over from an earlier visit.
		MultiPVPReadyPanel.selectPVPMember = null;

		for(int i=0;i<DeffenceTeamTitleLabelList.Length;i++)
		{
			DeffenceTeamTitleLabelList[i].text = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19"), (i+1).ToString());
		}
		
		for(int i=0;i<DeffenceTeamList.Length;i++)
		{
			DeffenceTeamList[i].SetEmpty();
		}

		GameManager.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1901));
		GameManager.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(190101));

		// Fills the defence slots from cached team info before SetDefaultTeam, which may overwrite
		// them with a generated set.
		SetMyAccountInfo();
		SetDefaultTeam();
		RefreshData(1);

		EventListener.RegistEvent(UpdateMultiPVPData);
	}

	/// <summary>
	/// Detects an incomplete team setup in two places: the server copy has fewer than three teams,
	/// or a local save key (dungeon ID plus "1", "2", "3") is empty. Either case builds one
	/// generated three-team set, which writes only the side that is missing.
	/// </summary>
	private	void	SetDefaultTeam()
	{
		bool	exceptionNetTeam = false;
		bool	exceptionDataTeam = false;

		if(GameManager.instance.NetdataManager.GetMultiPVPTeamInfo() == null || GameManager.instance.NetdataManager.GetMultiPVPTeamInfo().Count < 3)
		{
			exceptionNetTeam = true;
		}

		string[]	members = GameManager.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(GameManager.instance.GamedataManager.GetSelectDungeonData(1901).DungeonID.ToString()+"1");
		// The checks stop at the first empty team, since one empty team is enough to rebuild all
		// three.
		if(members == null || members.Length <= 0)
		{
			exceptionDataTeam = true;
		}
		else
		{
			members = GameManager.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(GameManager.instance.GamedataManager.GetSelectDungeonData(1901).DungeonID.ToString()+"2");
			if(members == null || members.Length <= 0)
			{
				exceptionDataTeam = true;
			}
			else
			{
				members = GameManager.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(GameManager.instance.GamedataManager.GetSelectDungeonData(1901).DungeonID.ToString()+"3");
				if(members == null || members.Length <= 0)
				{
					exceptionDataTeam = true;
				}
			}
		}

		if(exceptionNetTeam || exceptionDataTeam)
		{
			EFMultiPvPDefendTeamSet.Req	req = new EFMultiPvPDefendTeamSet.Req();
			
			// Per team, a count for each position 1 to 3; a character whose position is not one of
			// these keys is never placed.
			Dictionary<int, Dictionary<int, int>>	teamCharSlotInfo = new Dictionary<int, Dictionary<int, int>>();

			for(int i=1;i<=3;i++)
			{
				req.teams.Add(i.ToString(), new GameStart.Req.Team());

				Dictionary<int, int>	charSlots = new Dictionary<int, int>();

				for(int j=1;j<4;j++)
				{
					charSlots.Add(j, 0);
				}

				teamCharSlotInfo.Add(i, charSlots);
			}

			List<Character>	charList = new List<Character>();
			// Only characters with grade above zero are placed, in the order
			// Util.SortCharBattlePoints leaves them.
			foreach(Character	ch in GameManager.instance.NetdataManager.GetCharacterList())
			{
				if(ch.grade > 0)
				{
					charList.Add(ch);
				}
			}
			Util.SortCharBattlePoints(charList);

			// Teams are filled round robin: after a placement in team j, the next character starts
			// at j+1, wrapping from 3 to 1. The inner loop does not wrap, so a character rejected
			// by teams j to 3 is skipped.
			int	currentTargetTeamNum = 1;
			for(int i=0;i<charList.Count;i++)
			{
				Character	ch = charList[i];

				for(int	j=currentTargetTeamNum;j<=3;j++)
				{
					// A team holds at most five characters.
					if(req.teams[j.ToString()].slots.Count >= 5)
						continue;

					LDCharacterProperty	chProperty = new LDCharacterProperty(ch.charGrp, ch.grade, ch.costume.id);

					if(!teamCharSlotInfo[j].ContainsKey(chProperty.Position))
						continue;
					// At most three per position per team: a count of 2 still accepts and becomes
					// 3, and later characters with that position skip the team.
					if(teamCharSlotInfo[j][chProperty.Position] > 2)
						continue;

					teamCharSlotInfo[j][chProperty.Position]++;

					GameStart.Req.Team.Character	teamCharInfo = new GameStart.Req.Team.Character();
					teamCharInfo.charGrp	= chProperty.Evolution_Group_Index;
					teamCharInfo.grade		= chProperty.Evolution_Grade;
					teamCharInfo.costume	= ch.costume;

					LDPawnStatInfo	stat = CharacterGenerator.GenerateStatInfo(chProperty, ch);
					teamCharInfo.stats.AddRange(Util.GetCharacterVerifyStat(ch, chProperty, stat));

					List<GameStart.Req.Team.Character>	slotCharList = req.teams[j.ToString()].slots;
					bool	inserted = false;
					// Keeps slots ordered by position, highest first: the new character goes
					// before the first slot with a lower position. For example, slot positions
					// [3,1] plus a position-2 character become [3,2,1], and equal positions keep
					// arrival order.
					for(int k=0;k<slotCharList.Count;k++)
					{
						LDCharacterProperty	chSlotProperty = new LDCharacterProperty(slotCharList[k].charGrp, slotCharList[k].grade, slotCharList[k].costume.id);

						if(chSlotProperty.Position < chProperty.Position)
						{
							inserted = true;
							req.teams[j.ToString()].slots.Insert(k, teamCharInfo);
							break;
						}
					}
					if(!inserted)
					{
						req.teams[j.ToString()].slots.Add(teamCharInfo);
					}

					if(j == 3)
						currentTargetTeamNum = 1;
					else
						currentTargetTeamNum = j+1;

					break;
				}
			}

			// Saves each generated team's character groups under its local key. The selected team
			// index is set before each save and reset to 1 afterwards.
			if(exceptionDataTeam)
			{
				List<int>		critterCharGroups = new List<int>();
				for(int i=1;i<=3;i++)
				{
					critterCharGroups.Clear();

					foreach(GameStart.Req.Team.Character	critterChar in req.teams[i.ToString()].slots)
					{
						critterCharGroups.Add(critterChar.charGrp);
					}

					GameManager.instance.GamedataManager.SetSelectMultiPVPTeamIndex(i);
					GameManager.instance.GamedataManager.SetSelectCharacterList(critterCharGroups.ToArray(),GameManager.instance.GamedataManager.GetSelectDungeonData(1901).DungeonID.ToString()+i.ToString(), true);
				}
			
				GameManager.instance.GamedataManager.SetSelectMultiPVPTeamIndex(1);
			}
		
			if(exceptionNetTeam)
			{
				// Caches each team and its strength in net data and shows it before sending, so
				// MultiPVPTeamSet can total the teams from that cache when the reply arrives.
				for(int i=1;i<=3;i++)
				{
					int	teamStrength = GetMyMultiPvPTeamBP(req.teams[i.ToString()]);
					GameManager.instance.NetdataManager.SetMultiPVPTeamInfo(i, req.teams[i.ToString()], teamStrength);
					DeffenceTeamList[i-1].Set(req.teams[i.ToString()], teamStrength);
				}
			
				req.SetCallBack(MultiPVPTeamSet);
				GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
			}
		}
	}

	/// <summary>
	/// Recomputes the total strength label by summing Util.GetTeamStrength over every cached team,
	/// looking each slot up by character group.
	/// </summary>
	private	void	MultiPVPTeamSet(string data)
	{
		EFMultiPvPDefendTeamSet.Ack	ack = NJson.Decode<EFMultiPvPDefendTeamSet.Ack>(data);

		int	teamStrength = 0;

		foreach(string teamKey in GameManager.instance.NetdataManager.GetMultiPVPTeamInfo().Keys)
		{
			List<Character>	charList = new List<Character>();

			foreach(Account.Team.Character	teamChar in GameManager.instance.NetdataManager.GetMultiPVPTeamInfo()[teamKey].slots)
			{
				Character	ch = GameManager.instance.NetdataManager.GetCharacter(teamChar.charGrp);

				charList.Add(ch);
			}

			teamStrength += Util.GetTeamStrength(charList);
		}

		TeamStrengthLabel.text = teamStrength.ToString();
	}

	/// <summary>
	/// Strength comes from the player's owned characters found by each slot's charGrp, not from the
	/// stats carried in the team request.
	/// </summary>
	public	static	int	GetMyMultiPvPTeamBP(GameStart.Req.Team	team)
	{
		List<Character>	charList = new List<Character>();

		foreach(GameStart.Req.Team.Character	teamChar in team.slots)
		{
			Character	ch = GameManager.instance.NetdataManager.GetCharacter(teamChar.charGrp);

			charList.Add(ch);
		}

		return Util.GetTeamStrength(charList);
	}

	/// <summary>
	/// Account header and defence slots come from cached net data. Each team key is parsed as a
	/// one-based number, and the strengths of all teams are summed into the total label.
	/// </summary>
	private	void	SetMyAccountInfo()
	{
		GameManager.instance.UIManager.SetAccountIcon(MyAccountIcon, MyAccountBack, GameManager.instance.NetdataManager.GetDelegatee());

		MyAccountNameLabel.text = GameManager.instance.NetdataManager.GetNickName();
		MyAccountLevelLabel.text = GameManager.instance.NetdataManager.GetAccLevel().ToString();

		int	TeamStrength = 0;
		
		foreach(string teamKey in GameManager.instance.NetdataManager.GetMultiPVPTeamInfo().Keys)
		{
			List<Character>	charList = new List<Character>();

			foreach(Account.Team.Character	teamChar in GameManager.instance.NetdataManager.GetMultiPVPTeamInfo()[teamKey].slots)
			{
				Character	ch = GameManager.instance.NetdataManager.GetCharacter(teamChar.charGrp);

				charList.Add(ch);
			}

			DeffenceTeamList[int.Parse(teamKey)-1].Set(GameManager.instance.NetdataManager.GetMultiPVPTeamInfo()[teamKey]);

			TeamStrength += Util.GetTeamStrength(charList);
		}

		TeamStrengthLabel.text = TeamStrength.ToString();
	}

	/// <summary>
	/// Sends two requests: the battle list of the given type, answered in RefreshDataAck, and the
	/// player's own rank keyed by account UID, answered in SetMyPVPInfo.
	/// </summary>
	private	void	RefreshData(int	RefreshType)
	{
		EFMultiPvPBattleList.Req	req = new EFMultiPvPBattleList.Req();
		req.type = RefreshType;
		req.SetCallBack(RefreshDataAck);
		
		GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);

		EFGameRankData.Req	req2 = new EFGameRankData.Req();
		req2.rankType = 16;
		req2.key = GameManager.instance.NetdataManager.GetAccountUID();
		req2.SetCallBack(SetMyPVPInfo);

		GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req2, false);

		// Uses the cached reward count, so it does not wait for either reply.
		CheckPVPNewLabel();
	}

	private	void	UpdateMultiPVPData(object data)
	{
		RefreshDataAck((string)data);
	}

	private	void	RefreshDataAck(string data)
	{
		MultiPVPData	= NJson.Decode<EFMultiPvPBattleList.Ack>(data);

		SetData();
	}

	public	void	CheckPVPNewLabel()
	{
		// Pending rewards mark the history button as new; SelectHistoryButton removes the mark.
		if(GameManager.instance.NetdataManager.GetMultiPvP().rewards > 0)
		{
			GameManager.instance.UIManager.AddNewObj(HistoryButton, 0.8f, -30, 30, 0, false);
		}
	}

	/// <summary>
	/// Runs every frame, so the countdown text is rebuilt each frame.
	/// </summary>
	private	void	Update()
	{
		UpdatePVPTime();
	}

	private	void	UpdatePVPTime()
	{
		// Past the end date the span is negative, Days is not above zero, and the second branch
		// shows negative components.
		TimeSpan	diffTime = GameManager.instance.NetdataManager.GetMultiPvP().endDate - GameManager.instance.NetdataManager.GetServerTime();

		// One day or more left, the days/hours/minutes string is used; otherwise
		// hours/minutes/seconds. Both branches take the TimeSpan components, so Days is never
		// carried into the hours.
		if(diffTime.Days > 0)
		{
			DescLabel.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_4"), diffTime.Days.ToString(), 
			                                       diffTime.Hours.ToString(),
			                                       diffTime.Minutes.ToString());
		}
		else
		{
			DescLabel.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_5"), 
		                  diffTime.Hours.ToString(),
		                  diffTime.Minutes.ToString(),
		                  diffTime.Seconds.ToString());
		}

		// The notice text is appended after either countdown form.
		DescLabel.text += LDStringParser.Format(TableManager.ParseUICode("PVP_Notice_UI_01"));
	}

	/// <summary>
	/// Only the points label depends on the battle list reply.
	/// </summary>
	private	void	SetData()
	{
		MyPVPPointLabel.text = MultiPVPData.points.ToString();
	}

	/// <summary>
	/// A ranking of 0 shows "-" and hides the reward. Otherwise the rank-reward row for that
	/// ranking is looked up and only the first reward entry is shown. A missing row or reward
	/// passes an empty set.
	/// </summary>
	private	void	SetMyPVPInfo(string	data)
	{
		EFGameRankData.Ack	myRankAck = NJson.Decode<EFGameRankData.Ack>(data);

		if(myRankAck != null)
		{
			MyPVPRankLabel.text = (myRankAck.ranking == 0) ? "-" : myRankAck.ranking.ToString();
			// Stores the ranking in net data for other panels.
			GameManager.instance.NetdataManager.SetMyMultiPVPRanking(myRankAck.ranking);

			if(myRankAck.ranking == 0)
			{
				RewardCurrencyGroup.gameObject.SetActive(false);
			}
			else
			{
				RewardCurrencyGroup.gameObject.SetActive(true);

				List<CurrencyGroup.CurrencySet>	set = new List<CurrencyGroup.CurrencySet>();
				
				RowDataContainer.RankReward.DataSegment	rankReward = TableManager.GetRankRewardByRankClassNTypeNMinMax(91, 1, myRankAck.ranking);
				if(rankReward != null)
				{
					RowDataContainer.Reward.DataSegment[]	reward = TableManager.GetRewardByRewardIndex(rankReward.RewardID);
					if(reward != null && reward.Length > 0)
					{
						set.Add(new CurrencyGroup.CurrencySet(reward[0].Type, (int)reward[0].Count, (long)reward[0].Value));
					}
				}
				
				RewardCurrencyGroup.SetRewardCurrency(set.ToArray());
			}
		}
	}

	public void SelectHelpButton()
	{
		GameManager.instance.UIManager.ShowHelpPopup(25);
	}

	public void SelectHistoryButton()
	{
		GameManager.instance.UIManager.ShowPanel(UI_PANEL.PVP_RECORD_PANEL, new BaseUIRelayData(UI_PANEL.PVP_RECORD_PANEL, EFTopRankerList.RankType.ePVP_MULTI_MODE));

		GameManager.instance.UIManager.RemoveNewObj(HistoryButton);
	}

	public void SelectRankReward()
	{
		GameManager.instance.UIManager.ShowPanel(UI_PANEL.PVP_RANK_REWARD_PANEL, new BaseUIRelayData(UI_PANEL.PVP_RANK_REWARD_PANEL, EFTopRankerList.RankType.ePVP_MULTI_MODE));
	}

	public	void	SelectShop()
	{
		GameManager.instance.UIManager.ShowPanel(UI_PANEL.SHOP_PANEL, new BaseUIRelayData(UI_PANEL.SHOP_PANEL, 53));
	}

	public	void	SelectBattleButton()
	{
		// More than three members are required because the ready panel cycles opponents over
		// indices 0 to 3.
		if(MultiPVPData != null && MultiPVPData.members != null && MultiPVPData.members.Count > 3)
		{
			GameManager.instance.UIManager.ShowPanel(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL, new BaseUIRelayData(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL, MultiPVPData));
		}
		else
		{
			// Refetches the list when it is missing or too short, then decides in
			// BattleRefreshDataAck.
			EFMultiPvPBattleList.Req	req = new EFMultiPvPBattleList.Req();
			req.type = 1;
			req.SetCallBack(BattleRefreshDataAck);

			GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
	}

	private void BattleRefreshDataAck(string data)
	{
		// Goes through RefreshDataAck so MultiPVPData and the points label update before the
		// member count is checked.
		RefreshDataAck(data);

		if(MultiPVPData != null && MultiPVPData.members != null && MultiPVPData.members.Count > 3)
		{
			GameManager.instance.UIManager.ShowPanel(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL, new BaseUIRelayData(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL, MultiPVPData));
		}
		else
		{
			GameManager.instance.PopupManager.ShowMessageByCode("__pvp_empty");
		}
	}
	
	public	void	SelectTeam(GameObject go)
	{
		// The button object's name holds a zero-based index; name "0" selects team 1 for the team
		// select panel.
		GameManager.instance.GamedataManager.SetSelectMultiPVPTeamIndex(int.Parse(go.name) + 1);

		GameManager.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);
	}

	public override void Hide()
	{
		base.Hide();

		// Unregisters the handler added in Init, so a hidden panel does not receive battle list
		// updates.
		EventListener.RemoveEvent(UpdateMultiPVPData);
	}
}
