/*
 * Shows a ranked opponent's multi-team PVP lineup beside the player's own account details, rank,
 * reward and saved team. Init fills the player's labels and sends a rank request, whose reply
 * fills rank, points and reward. It then reads the opponent's ranking entry and rank mode from the
 * relay data and requests that user's summary. When the summary arrives, the panel resets to team
 * 1 and draws the opponent group, the three team headers and the player's team. SelectTeamNo
 * cycles over 1 to 3 through the left and right handlers. Both SetMyPVPInfo and SetMyPVPTeam set
 * RewardCurrencyGroup's visibility, so whichever runs later decides it.
 */
using System;
using System.Collections.Generic;

using TextInterpretor;

using WELVAVEX;

public class MultiPVPViewPanel : BasePanel
{
    public UISprite			MyAccountIcon;
    public UISprite			MyAccountBack;
    public UILabel			MyAccountNameLabel;
    public UILabel			MyAccountLevelLabel;
    public UILabel			MyPVPRankLabel;
    public UILabel			MyPVPPointLabel;

	public CurrencyGroup    RewardCurrencyGroup = null;

	// Team
	public UIScrollView scrollView;
	public UIGrid grid;
	public UnityEngine.GameObject commonCharacterPref;

	public UILabel MyAttackTeamBPLabel;

	public UILabel CurrentTeamTitleLabel;
	public UILabel LeftTeamTitleLabel;
	public UILabel RightTeamTitleLabel;

	public UILabel CurrentTeamAttributeLabel;
	public UILabel LeftTeamAttributeLabel;
	public UILabel RightTeamAttributeLabel;

	public UnityEngine.GameObject RankingGroup;
	public UnityEngine.GameObject PointGroup;

	public UIGrid InfoGrid;

    public UISprite         guildIcon;
    public UILabel          guildNameLabel;
    public UnityEngine.GameObject GuildGroup;

    // ready
    public PVPOtherGroup readyOtherGroup;

	/// <summary>
	/// Selected team number, kept between 1 and 3 by the select handlers and reset to 1 on each
	/// summary reply.
	/// </summary>
	int SelectTeamNo = 1;

    /// <summary>
    /// Opponent summary, set only once UserSummaryAck runs.
    /// </summary>
    UserSummary         targetInfo;
    EFTopRankerList.WeeklyRank ranking;
    int rankingMode;

    // -------------------------------------------
    // Super override
	//--------------------------------------------

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        SetMyAccountInfo();
		UpdateMyPvpInfo();

        // The relay value must be an object array holding the ranker entry at index 0 and the rank
        // mode as an int at index 1; the casts throw otherwise.
        object[] value = data.relayValue as object[];

        ranking = (EFTopRankerList.WeeklyRank)value[0];
        rankingMode = (int)value[1];

        EFUserSummary.Req req = new EFUserSummary.Req();
        req.uid = ranking.uid;
        req.SetCallBack(UserSummaryAck);

        // UserSummaryAck receives the reply and carries on the setup.
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    void UserSummaryAck(string data)
    {
        EFUserSummary.Ack ack = NJson.Decode<EFUserSummary.Ack>(data);
        targetInfo = ack.summary;

        SetPVPMember();
    }

    void SetPVPMember()
    {
        // Each new summary starts the view at team 1, whatever team was shown before.
        SelectTeamNo = 1;

        readyOtherGroup.Set(targetInfo, ranking, SelectTeamNo, (EFTopRankerList.RankType)rankingMode);
        UpdateTeamLabel();

        SetMyPVPTeam();
    }

    void UpdateTeamLabel()
    {
        // 현재 팀
        CurrentTeamTitleLabel.text                  = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19"), SelectTeamNo.ToString());
        // The fixed parameter key is built from the team number, so team 2 reads
        // "TEAMPVP_TEAM2_ATTRIBUTE".
        int nAttribute                              = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + SelectTeamNo.ToString() + "_ATTRIBUTE").Value;

        string text                                 = string.Empty;

        string[] strAttributes = Util.GetAttributeStrings(nAttribute);

        // Joins the attribute names with "/", so ["A","B","C"] becomes "A/B/C"; an empty array
        // leaves the text empty.
        for (int i = 0; i < strAttributes.Length; ++i)
        {
            if (i == strAttributes.Length - 1)
            {
                text += strAttributes[i];
            }
            else
            {
                text += strAttributes[i] + "/";
            }
        }

        // When the value equals the all-attributes value, a single UI string replaces the joined
        // list.
        CurrentTeamAttributeLabel.text              = nAttribute != Util.GetAllAttributeBit() ? text : TableManager.ParseUICode("Hall_of_Victory_UI_14", true);

        // 왼쪽 팀
        int nFlipTeamIndex                          = SelectTeamNo - 1;
        // The left header shows the previous team with wrap-around, so team 1 gives 0 and then 3.
        if (nFlipTeamIndex < 1) nFlipTeamIndex      = 3;
        LeftTeamTitleLabel.text                     = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19"), nFlipTeamIndex.ToString());
        nAttribute                                  = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + nFlipTeamIndex.ToString() + "_ATTRIBUTE").Value;
        
        text                                        = string.Empty;

        strAttributes                               = Util.GetAttributeStrings(nAttribute);

        // The side labels break the line after the first name, so ["A","B","C"] becomes "A/\nB/C".
        for (int i = 0; i < strAttributes.Length; ++i)
        {
            if (i == 0)
            {
                text += strAttributes[i] + "/\n";
            }
            else if (i == strAttributes.Length - 1)
            {
                text += strAttributes[i];
            }
            else
            {
                text += strAttributes[i] + "/";
            }
        }

        LeftTeamAttributeLabel.text                 = nAttribute != Util.GetAllAttributeBit() ? text : TableManager.ParseUICode("Hall_of_Victory_UI_14", true);

        // 오른쪽 팀
        nFlipTeamIndex                              = SelectTeamNo + 1;
        // The right header shows the next team with wrap-around, so team 3 gives 4 and then 1.
        if (nFlipTeamIndex > 3) nFlipTeamIndex      = 1;
        RightTeamTitleLabel.text                    = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19"), nFlipTeamIndex.ToString());
        nAttribute                                  = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + nFlipTeamIndex.ToString() + "_ATTRIBUTE").Value;

        text                                        = string.Empty;

        strAttributes                               = Util.GetAttributeStrings(nAttribute);

        for (int i = 0; i < strAttributes.Length; ++i)
        {
            if (i == 0)
            {
                text += strAttributes[i] + "/\n";
            }
            else if (i == strAttributes.Length - 1)
            {
                text += strAttributes[i];
            }
            else
            {
                text += strAttributes[i] + "/";
            }
        }

        RightTeamAttributeLabel.text                = nAttribute != Util.GetAllAttributeBit() ? text : TableManager.ParseUICode("Hall_of_Victory_UI_14", true);
    }

    void UpdateMyPvpInfo()
    {
        EFGameRankData.Req req = new EFGameRankData.Req();

        req.rankType = 16;
        // Asks for the player's own rank entry, keyed by account UID; SetMyPVPInfo handles the
        // reply.
        req.key = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
        req.SetCallBack(SetMyPVPInfo);

        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    void SetMyPVPInfo(string data)
    {
        EFGameRankData.Ack ack = NJson.Decode<EFGameRankData.Ack>(data);

        if (ack != null)
        {
            // A ranking of 0 is shown as "-", and the reward group is then hidden.
            MyPVPRankLabel.text = ack.ranking == 0 ? "-" : ack.ranking.ToString();
            MyPVPPointLabel.text = ack.value.ToString();
            // Stores the ranking in NetdataManager so other code can read it.
            Singleton<GameManager>.instance.NetdataManager.SetMyMultiPVPRanking(ack.ranking);

			if (ack.ranking == 0)
			{
				RewardCurrencyGroup.gameObject.SetActive(false);
			}
			else
			{
				RewardCurrencyGroup.gameObject.SetActive(true);

				//보상
				List<CurrencyGroup.CurrencySet> rewardCurrencySetList = new List<CurrencyGroup.CurrencySet>();
				// Looks up the reward row that matches the player's ranking. Only the first reward
				// entry is shown. When there is no row or no rewards, an empty array is passed and
				// the group shows no currency.
				RowDataContainer.RankReward.DataSegment rankReward = TableManager.GetRankRewardByRankClassNTypeNMinMax(91, 1, ack.ranking);
				if(rankReward != null)
				{
					RowDataContainer.Reward.DataSegment[] reward = TableManager.GetRewardByRewardIndex(rankReward.RewardID);

					if(reward != null && reward.Length > 0)
					{
						rewardCurrencySetList.Add(new CurrencyGroup.CurrencySet(reward[0].Type, (int)reward[0].Count, reward[0].Value));
					}
				}

				RewardCurrencyGroup.SetRewardCurrency(rewardCurrencySetList.ToArray());
			}
        }
    }

    void SetMyAccountInfo()
    {

        Singleton<GameManager>.instance.UIManager.SetAccountIcon(MyAccountIcon, MyAccountBack, Singleton<GameManager>.instance.NetdataManager.GetDelegatee());
        MyAccountNameLabel.text     = Singleton<GameManager>.instance.NetdataManager.GetNickName();
        MyAccountLevelLabel.text    = Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();
        // Shows the name of the clan returned by GetJoinClan.
        guildNameLabel.text = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().name;
    }

    // _Function
    void SetMyPVPTeam()
	{
		// Clears the old cards first, so switching teams does not pile cards from several teams
		// into the grid.
		NGUITools.RemoveAllChild(grid.gameObject);

		List<Character> teamCharacter = new List<Character>();

		// Records the selected team index in GamedataManager before the saved list is read.
		Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(SelectTeamNo);

		// Uses the first dungeon row of type 1901. The save key joins its DungeonID with the team
		// number, so DungeonID 500 and team 2 give "5002".
		RowDataContainer.DungeonInfo.DataSegment dungeonInfo = TableManager.GetDungeonInfoByType(1901)[0];
		string[] memberIndexArray = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(dungeonInfo.DungeonID.ToString() + SelectTeamNo.ToString());

		foreach (string strIndex in memberIndexArray)
		{
			// int.Parse throws on a non-numeric entry. A character that is not found is still
			// added to teamCharacter as null, but it gets no card.
			Character charData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(strIndex));
			teamCharacter.Add(charData);

			if (charData == null) continue;

			Common_Character commonChar = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
			// Cards are scaled to 0.7 of the prefab size.
			commonChar.gameObject.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);
			commonChar.SetAttribute_Grade_BotInfo(charData);
			UIEventListener.Get(commonChar.gameObject).onPress = commonChar.CharInfoOnPress;
		}

		// The battle point text uses the whole list, including any null entries.
		MyAttackTeamBPLabel.text = LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1"), Util.GetTeamStrength(teamCharacter).ToString());

        // The rank mode decides which groups show; any other mode leaves them as they were.
        switch ((EFTopRankerList.RankType)rankingMode)
        {
            case EFTopRankerList.RankType.ePVP_MULTI_MODE:
                GuildGroup.SetActive(false);
                RewardCurrencyGroup.gameObject.SetActive(true);
                PointGroup.SetActive(true);
                break;
            case EFTopRankerList.RankType.eRANK_PVP_MULTI_BP:
                PointGroup.SetActive(false);
                GuildGroup.SetActive(true);
                RewardCurrencyGroup.gameObject.SetActive(false);
                break;
        }

		InfoGrid.repositionNow = true;

		// Resets the scroll view, lays the cards out again, and sets the horizontal drag amount to
		// halfway.
		scrollView.ResetPosition();
		grid.Reposition();
		scrollView.SetDragAmount(0.5f, 0.0f, false);
	}

	// _Event
	public void SelectTeamLeft()
	{
		// Steps back with wrap-around from 1 to 3, then redraws the same three parts as
		// SetPVPMember without resetting the team.
		--SelectTeamNo;

		if (SelectTeamNo < 1) SelectTeamNo = 3;

        readyOtherGroup.Set(targetInfo, ranking, SelectTeamNo, (EFTopRankerList.RankType)rankingMode);
        UpdateTeamLabel();

        SetMyPVPTeam();
    }

	public void SelectTeamRight()
	{
		// Steps forward with wrap-around from 3 to 1.
		++SelectTeamNo;

		if (SelectTeamNo > 3) SelectTeamNo = 1;

        readyOtherGroup.Set(targetInfo, ranking, SelectTeamNo, (EFTopRankerList.RankType)rankingMode);
        UpdateTeamLabel();

        SetMyPVPTeam();
    }
}
