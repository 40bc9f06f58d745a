using WELVAVEX;
using UnityEngine;

/// <summary>
/// Leaderboard row used for weekly, immortal, clan-exp and guild dungeon rankings; the Set call
/// that is used picks what a click opens.
/// </summary>
public class PVPUserListItem : BaseUIObject
{
    public UISprite arrow;
	public UILabel rankFrontLabel;
	public UILabel rankBackLabel;
	public GameObject accGroup;
	public UISprite accColorBgSprite;
	public UISprite accIconSprite;
	public UILabel accLevelLabel;
	public UILabel topLabel;
	public UILabel botLabel;
	public UISprite clanIconSprite;
	public UIButton button;

	private EFTopRankerList.ImmortalRank immortalRankInfo;
	private EFTopRankerList.ClanExpRank clanExpRankInfo;
    private EFTopRankerList.WeeklyRank weeklyrankData;
    private GuildDungeonEnterPanel.ScoreData scoreData;
    /// <summary>
    /// The rank type of the weekly row; SelectButton uses it to pick the view panel.
    /// </summary>
    private int type;

	private void Init()
	{
		accGroup.SetActive(true);
		clanIconSprite.gameObject.SetActive(false);
	}

    /// <summary>
    /// Clears the other data fields so SelectButton acts only on the weekly entry.
    /// </summary>
    public void Set(EFTopRankerList.WeeklyRank weeklyRankInfo, int type)
    {
        immortalRankInfo = null;
        clanExpRankInfo = null;
        weeklyrankData = weeklyRankInfo;
        scoreData = null;
        this.type = type;

        Init();

        // The arrow marks the player's own row, and that row's button is disabled so the player
        // cannot open their own profile.
        arrow.gameObject.SetActive(weeklyRankInfo.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()));

        button.isEnabled = !weeklyRankInfo.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID());

        SetRankLabel((int) weeklyRankInfo.ranking);
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, weeklyRankInfo.delegatee);
        accLevelLabel.text = weeklyRankInfo.level.ToString();
        topLabel.text = weeklyRankInfo.nick;

        botLabel.text = GetBotLabelString(type, weeklyRankInfo.value);
    }


    public void Set(EFTopRankerList.ImmortalRank immortalRankInfo)
	{
		this.immortalRankInfo = immortalRankInfo;
		clanExpRankInfo = null;
        weeklyrankData = null;
        scoreData = null;

        Init();

        arrow.gameObject.SetActive(immortalRankInfo.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()));

        button.isEnabled = !immortalRankInfo.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID());

        SetRankLabel((int) immortalRankInfo.ranking);
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, immortalRankInfo.delegatee);
		accLevelLabel.text = immortalRankInfo.level.ToString();
		topLabel.text = immortalRankInfo.nick;

        string strMaxLevel = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_32", false), immortalRankInfo.maxLvl.ToString());
        // lapTime is taken as seconds. TotalHours keeps hours beyond 24 and may show a fraction,
        // so 90061 seconds shows as 25:01:01.
        System.TimeSpan ts = new System.TimeSpan(0, 0, immortalRankInfo.lapTime);
        string strTime = "[FFFFFF] / " + ts.TotalHours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00") + "[-]";
		botLabel.text = strMaxLevel + strTime; 
	}

	public void Set(EFTopRankerList.ClanExpRank clanExpRankInfo)
	{
		immortalRankInfo = null;
		this.clanExpRankInfo = clanExpRankInfo;
        weeklyrankData = null;
        scoreData = null;

		Init();
		// Clan rows hide the account group and show the clan icon instead; Init has just reset
		// both.
		accGroup.gameObject.SetActive(false);
		clanIconSprite.gameObject.SetActive(true);
        // A clan row gets the arrow when its gid matches the joined clan.
        arrow.gameObject.SetActive(clanExpRankInfo.gid.Equals(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid));
        SetRankLabel((int)clanExpRankInfo.ranking);
		accLevelLabel.text = clanExpRankInfo.level.ToString();
		topLabel.text = clanExpRankInfo.name + "(Lv." + clanExpRankInfo.level.ToString() + ")";
		botLabel.text = TableManager.ParseUICode("Rank_Page_Guild_UI_1") + " : " + clanExpRankInfo.exp;
	}

	/// <summary>
	/// Shows the player's own rank row; the button is hidden, and unlike the other setters this
	/// does not call Init or clear the stored entries.
	/// </summary>
	public void SetGameRankData(EFGameRankData.Ack ack)
	{
        arrow.gameObject.SetActive(false);
		SetRankLabel(ack.ranking);
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, Singleton<GameManager>.instance.NetdataManager.GetDelegatee());
		accLevelLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();
		topLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName();
		botLabel.text = GetBotLabelString(ack.rankType, ack.value);
		button.gameObject.SetActive(false);
	}

	/// <summary>
	/// A null or empty nick falls back to the player's own nickname.
	/// </summary>
	public void SetImmortalGameRankData(EFGameRankData.Ack ack, string nick = null)
	{
		if (string.IsNullOrEmpty(nick))
		{
			nick = Singleton<GameManager>.instance.NetdataManager.GetNickName();
		}
		Init();
        arrow.gameObject.SetActive(false);
		SetRankLabel(ack.ranking);
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, Singleton<GameManager>.instance.NetdataManager.GetDelegatee());
		accLevelLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();
		topLabel.text = nick;

		string strMaxLevel = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_32", false), Singleton<GameManager>.instance.NetdataManager.GetImmortalMaxLevel(ack.subKey).ToString());
        System.TimeSpan ts = new System.TimeSpan(0, 0, Singleton<GameManager>.instance.NetdataManager.GetImmortalLapTime(ack.subKey));
        string strTime = "[FFFFFF] / " + ts.TotalHours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00") + "[-]";
		botLabel.text = strMaxLevel + strTime;
		button.gameObject.SetActive(false);
	}

    public void SetGuildDungeonRankData(int rank, GuildDungeonEnterPanel.ScoreData scoreData) 
    {
        immortalRankInfo = null;
        clanExpRankInfo = null;
        weeklyrankData = null;
        this.scoreData = scoreData;
        // The member lookup is keyed by the score's uid and throws if that member is not in the
        // clan.
        ClanMember tmpMemeber = Singleton<GameManager>.instance.NetdataManager.GetClan().members[scoreData.uid];
        Init();
        arrow.gameObject.SetActive(false);
        button.isEnabled = !tmpMemeber.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID());

        SetRankLabel(rank);
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, tmpMemeber.delegatee);
        accLevelLabel.text = tmpMemeber.level.ToString();
        topLabel.text = tmpMemeber.nick;
        botLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_17") + " : " + scoreData.score;
    }

	/// <summary>
	/// Rank 0 shows "-". Ranks 1 to 3 get a gradient colour of their own, and any other rank shows
	/// number and suffix in a wider label.
	/// </summary>
	private void SetRankLabel(int rank)
	{
		rankFrontLabel.text = string.Empty;
		rankBackLabel.applyGradient = false;
		rankBackLabel.color = Variable.GetColor(253, 204, 137);
		rankBackLabel.width = 40;
		if (rank == 0)
		{
			rankBackLabel.text = "-";
		}
		else if (rank == 1)
		{
			rankFrontLabel.gradientBottom = Variable.GetColor(216, 127, 38);
			rankBackLabel.applyGradient = true;
			rankBackLabel.color = Variable.GetColor(255, 255, 255);
			rankBackLabel.gradientBottom = Variable.GetColor(216, 127, 38);
			rankFrontLabel.text = "1";
			rankBackLabel.text = Util.GetOrdinal(rank);
		}
		else if (rank == 2)
		{
			rankFrontLabel.gradientBottom = Variable.GetColor(186, 186, 186);
			rankBackLabel.applyGradient = true;
			rankBackLabel.color = Variable.GetColor(255, 255, 255);
			rankBackLabel.gradientBottom = Variable.GetColor(186, 186, 186);
			rankFrontLabel.text = "2";
			rankBackLabel.text = Util.GetOrdinal(rank);
		}
		else if (rank == 3)
		{
			rankFrontLabel.gradientBottom = Variable.GetColor(57, 132, 255);
			rankBackLabel.applyGradient = true;
			rankBackLabel.color = Variable.GetColor(255, 255, 255);
			rankBackLabel.gradientBottom = Variable.GetColor(57, 132, 255);
			rankFrontLabel.text = "3";
			rankBackLabel.text = Util.GetOrdinal(rank);
		}
		else
		{
			rankBackLabel.text = rank.ToString() + Util.GetOrdinal(rank);
			rankBackLabel.width = 80;
		}
	}

	public void SelectButton()
	{
		if (immortalRankInfo != null)
		{
            Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(immortalRankInfo.uid);
		}
		else if (clanExpRankInfo != null)
		{
			EFClanFind.Req req = new EFClanFind.Req();
			req.name = clanExpRankInfo.name;
			req.SetCallBack(FindClanAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
        else if(weeklyrankData != null)
        {
            // Types 6 and 11 open the single PVP view and types 16 and 18 the multi view, each
            // only if that content is unlocked.
            if (type == 6 || type == 11)    // 싱글PVP
            {
                if (ContentOpenManager.IsUseableContennt(ContentOpenManager.ConentType.CONTENT_PVP, true))
                {
                    Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_VIEW_PANEL, new BaseUIRelayData(UI_PANEL.PVP_VIEW_PANEL, weeklyrankData, type));
                }
            }
            else if(type == 16 || type == 18) // 멀티PVP
            {
                if (ContentOpenManager.IsUseableContennt(ContentOpenManager.ConentType.CONTENT_MULTI_PVP, true))
                {
                    Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MULTI_PVP_VIEW_PANEL, new BaseUIRelayData(UI_PANEL.MULTI_PVP_VIEW_PANEL, weeklyrankData, type));
                }
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(weeklyrankData.uid);
            }
        }
        else if(scoreData != null)
        {
            // The score uid is a string here, so it must parse as a long or this throws.
            Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(long.Parse(scoreData.uid));
        }
	}

	private void FindClanAck(string data)
	{
		// 보여줄 리스트 가져오기
		EFClanFind.Ack ack = NJson.Decode<EFClanFind.Ack>(data);
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_MAIN_PANEL, new BaseUIRelayData(UI_PANEL.GUILD_MAIN_PANEL, ack.clan));
	}

	/// <summary>
	/// Picks the caption for the row's value by rank type; unknown types show the bare number.
	/// </summary>
	private string GetBotLabelString(int type, long point)
	{
		switch (type)
		{
            case (int)EFTopRankerList.RankType.ePVP_SINGLE_MODE:
                return TableManager.ParseUICode("PVP_UI_22") + " : " + point.ToString();
            case (int)EFTopRankerList.RankType.ePVP_MULTI_MODE:
                return TableManager.ParseUICode("Hall_of_Victory_UI_05") + " : " + point.ToString();
            case (int)EFTopRankerList.RankType.ePVP_SINGLE_MODE_WEEK:
            case (int)EFTopRankerList.RankType.ePVP_MULTI_MODE_WEEK:
                return TableManager.ParseUICode("Rank_Page_UI_18") + " : " + point.ToString();
            case (int)EFTopRankerList.RankType.eImmortal:
				return TableManager.ParseUICode("Rank_Page_UI_19") + " : " + point.ToString();
			case (int)EFTopRankerList.RankType.eArena:
				return TableManager.ParseUICode("Rank_Page_UI_20") + " : " + point.ToString();
			case (int)EFTopRankerList.RankType.eTotalAbility:
				return TableManager.ParseUICode("Rank_Page_UI_21") + " : " + point.ToString();
			case (int)EFTopRankerList.RankType.eClanExp:
				return TableManager.ParseUICode("Rank_Page_UI_22") + " : " + point.ToString();
			default:
				return point.ToString();
        }
	}
}
