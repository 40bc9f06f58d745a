/*
 * Shows the pre-battle screen against one opponent from the battle list, one team number at a
 * time. Opponents and points come from the static MultiPVPBattleListPanel.MultiPVPData. The chosen
 * opponent is the static selectPVPMember, which MultiPVPPanel.Init clears and the member buttons
 * here replace. TeamNo picks both the opponent team shown and which of the player's saved teams
 * fills the grid; team buttons cycle it over 1 to 3. Member buttons cycle listIndex over 0 to 3,
 * and each change reapplies the opponent, labels and grid. Rank and reward load asynchronously.
 */
using UnityEngine;
using System.Collections.Generic;
using TextInterpretor;
using WELVAVEX;

public	class	MultiPVPReadyPanel : BasePanel
{
	public UISprite		MyAccountIcon;
	public UISprite		MyAccountBack;
	public UILabel		MyAccountNameLabel;
	public UILabel		MyAccountLevelLabel;
	public UILabel		MyPVPRankLabel;
	public UILabel		MyPVPPointLabel;
	public CurrencyGroup	RewardCurrencyGroup;

	public UIScrollView		scrollView;
	public UIGrid 			grid;
	public GameObject		commonCharacterPref;
	public UILabel			MyAttackTeamBPLabel; //내팀전투력

	public UILabel			CurrentTeamTitleLabel;
	public UILabel			LeftTeamTitleLabel;
	public UILabel			RightTeamTitleLabel;

	public UILabel			CurrentTeamAttributeLabel;
	public UILabel			LeftTeamAttributeLabel;
	public UILabel			RightTeamAttributeLabel;

	public PVPOtherGroup	readyOtherGroup;
	
	public UILabel			honorLabel;

	/// <summary>
	/// Team number 1 to 3, compared on screen; SetPVPMember resets it to 1.
	/// </summary>
	private int TeamNo = 1;

	public static	EFMultiPvPBattleList.Ack.Member	selectPVPMember;
	/// <summary>
	/// Position of selectPVPMember in the battle list, kept within 0 to 3 by SelectLeft and
	/// SelectRight.
	/// </summary>
	private	int	listIndex = 0;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		GameManager.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1901));
		GameManager.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(190101));

		SetMyAccountInfo();
		UpdateMyPvpInfo();

		ShowPanel();
	}
	
	/// <summary>
	/// Matching is by reference, so an opponent that is not in the current list leaves listIndex at
	/// its previous value. SetPVPMember runs first because it resets TeamNo, which SetMyPVPTeam
	/// reads.
	/// </summary>
	public	void	ShowPanel()
	{
		// 열 할 때 이전에 선택하였던 멤버 들을 찾아서 셋팅하자!!!
		for(int i=0;i<MultiPVPBattleListPanel.MultiPVPData.members.Count;i++)
		{
			if(MultiPVPBattleListPanel.MultiPVPData.members[i] == selectPVPMember)
			{
				listIndex = i;
				
				break;
			}
		}
		
		SetPVPMember(selectPVPMember);
		
		SetMyPVPTeam();
	}
	
	private	void	SetMyAccountInfo()
	{
		GameManager.instance.UIManager.SetAccountIcon(MyAccountIcon, MyAccountBack, GameManager.instance.NetdataManager.GetDelegatee());
		
		MyAccountNameLabel.text = GameManager.instance.NetdataManager.GetNickName();
		MyAccountLevelLabel.text = GameManager.instance.NetdataManager.GetAccLevel().ToString();

		MyPVPPointLabel.text = MultiPVPBattleListPanel.MultiPVPData.points.ToString();
	}

	/// <summary>
	/// Rebuilds the grid from the saved team under the key dungeon ID plus TeamNo. It also sets the
	/// selected team index, so the team select panel edits the team on screen.
	/// </summary>
	private	void	SetMyPVPTeam()
	{
		NGUITools.RemoveAllChild(grid.gameObject);

		List<Character>	MercList = new List<Character>();

		GameManager.instance.GamedataManager.SetSelectMultiPVPTeamIndex(TeamNo);
		string[] members = GameManager.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(GameManager.instance.GamedataManager.GetSelectDungeonData(1901).DungeonID.ToString()+ TeamNo.ToString());
		for(int i=0; i< members.Length; i++)
		{
			// An ID with no owned character still goes into MercList for the strength total but
			// gets no card.
			Character c = GameManager.instance.NetdataManager.GetCharacter(int.Parse(members[i]));
			MercList.Add(c);

			if (c != null)
			{
				Common_Character scc = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
				scc.gameObject.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);
				scc.SetAttribute_Grade_BotInfo(c);
				UIEventListener.Get(scc.gameObject).onPress = scc.CharInfoOnPress;
			}
		}

		MyAttackTeamBPLabel.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"), Util.GetTeamStrength(MercList).ToString());	

		scrollView.ResetPosition();
		grid.Reposition();
		// Drag is applied after ResetPosition and Reposition, centring the row horizontally.
		scrollView.SetDragAmount(0.5f, 0, false);
	}
	
	
	
	private	void	UpdateMyPvpInfo()
	{
		EFGameRankData.Req	req = new EFGameRankData.Req();
		req.rankType = 16;
		req.key = GameManager.instance.NetdataManager.GetAccountUID();
		req.SetCallBack(SetMyPVPInfo);
		
		GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}
	
	private	void	SetMyPVPInfo(string	data)
	{
		EFGameRankData.Ack	myRankAck = NJson.Decode<EFGameRankData.Ack>(data);
		
		if(myRankAck != null)
		{
			MyPVPRankLabel.text = (myRankAck.ranking == 0) ? "-" : myRankAck.ranking.ToString();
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

	/// <summary>
	/// The parameter shadows the static field. The honour text compares the player's points with
	/// this opponent's points.
	/// </summary>
	private	void	SetPVPMember(EFMultiPvPBattleList.Ack.Member selectPVPMember)
	{
		TeamNo = 1;

		//상대 팀 셋팅하기
		readyOtherGroup.Set(selectPVPMember, TeamNo);
		
		honorLabel.text = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_16", true), Util.GetTeamPVPRatingPoint(GameManager.instance.NetdataManager.GetMultiPvP().points, selectPVPMember.points).ToString());
		
		UpdateTeamLabel();
	}
	
	public	void	SelectReady()
	{
		GameManager.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);
	}
	
	public	void	SelectHelp()
	{
		GameManager.instance.UIManager.ShowHelpPopup(25);
	}
	
	public	void	SelectTeamLeft()
	{
		TeamNo--;
		
		if(TeamNo < 1)
			TeamNo = 3;
		
		//상대 팀 셋팅하기
		readyOtherGroup.Set(selectPVPMember, TeamNo);
		
		UpdateTeamLabel();
		
		SetMyPVPTeam();
	}
	
	public	void	SelectTeamRight()
	{
		TeamNo++;
		
		if(TeamNo > 3)
			TeamNo = 1;
		
		//상대 팀 셋팅하기
		readyOtherGroup.Set(selectPVPMember, TeamNo);
		
		UpdateTeamLabel();
		
		SetMyPVPTeam();
	}

	private	void	UpdateTeamLabel()
	{
		CurrentTeamTitleLabel.text = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19"), TeamNo.ToString());
		
		// The team's allowed attributes are a bit value read from a fixed parameter named by team
		// number.
		int	attribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM"+TeamNo.ToString()+"_ATTRIBUTE").Value;
		
		string	attributeString = string.Empty;
		
		string[]	attributes = Util.GetAttributeStrings(attribute);
		// Joins attribute names with "/", so ["A","B"] becomes "A/B".
		for(int i=0;i<attributes.Length;i++)
		{
			if(i == attributes.Length -1)
			{
				attributeString += attributes[i];
			}
			else
			{
				attributeString += attributes[i] + "/";
			}
		}
		
		// When every attribute bit is set, a single UI string replaces the joined list.
		CurrentTeamAttributeLabel.text = (attribute == Util.GetAllAttributeBit())? TableManager.ParseUICode("Hall_of_Victory_UI_14", true) : attributeString;
		
		// Side labels name the neighbouring teams with wrap: for TeamNo 1 the left label shows 3
		// and the right label shows 2.
		int	targetTeamNo = TeamNo - 1;
		if(targetTeamNo < 1)
			targetTeamNo = 3;
		
		LeftTeamAttributeLabel.text = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19"), targetTeamNo.ToString());
		
		targetTeamNo = TeamNo + 1;
		if(targetTeamNo > 3)
			targetTeamNo = 1;
		
		RightTeamAttributeLabel.text = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19"), targetTeamNo.ToString());
	}
	
	public	void	SelectLeft()
	{
		// Wraps from 0 to 3; the list must hold at least four members, which MultiPVPPanel checks
		// before this panel can open.
		if(listIndex == 0)
		{
			listIndex = 3;
		}
		else
		{
			listIndex--;
		}
		
		selectPVPMember = MultiPVPBattleListPanel.MultiPVPData.members[listIndex];
		// Changing opponent resets TeamNo to 1 before the grid is rebuilt.
		SetPVPMember(selectPVPMember);
		SetMyPVPTeam();
	}
	
	public	void	SelectRight()
	{
		// Wraps from 3 back to 0.
		if(listIndex == 3)
		{
			listIndex = 0;
		}
		else
		{
			listIndex++;
		}
		
		selectPVPMember = MultiPVPBattleListPanel.MultiPVPData.members[listIndex];
		SetPVPMember(selectPVPMember);
		SetMyPVPTeam();
	}
}
