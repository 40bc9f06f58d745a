using WELVAVEX;
using UnityEngine;

/// <summary>
/// One row in a PVP battle record list; holds either a single-mode or a multi-mode history entry,
/// and the Set overload used decides which.
/// </summary>
public class PVPRecordListItem : BaseUIObject
{
	public GameObject winGroup;
	public GameObject defeatGroup;
	public UISprite accColorBgSprite;
	public UISprite accIconSprite;
	public UILabel accLevelLabel;
	public UILabel topLabel;
	public UILabel botLabel;
	public UISprite clanIconSprite;

	/// <summary>
	/// Only one of these is expected to be non-null; SelectBattleStats, SelectVisit and
	/// Receive_ReplayData branch on which one is set.
	/// </summary>
	private EFPvPHistory.Result result;
	private EFMultiPvPHistory.Result multiresult;

	public override void Start()
	{
		base.Start();
	}

	public void Set(EFPvPHistory.Result result)
	{
		this.result = result;
		// Win and defeat groups are driven separately, so a bWin value other than 0 or 1 leaves
		// both hidden.
		winGroup.SetActive(result.bWin == 1);
		defeatGroup.SetActive(result.bWin == 0);

		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, result.delegatee);
		accLevelLabel.text = result.opLevel.ToString();
		topLabel.text = result.opNick;

		if (result.bWin == 1)
		{
			// Wins wrap the points in an NGUI colour tag that the closing "[-]" ends; defeats show
			// the raw value with no sign added.
			botLabel.text = Util.ParseDateTimeLastAccess(result.joinDate) + " : " + "[99FA00]+" + result.points.ToString() + TableManager.ParseUICode("PVP_UI_26") + "[-]";
		}
		else
		{
			botLabel.text = Util.ParseDateTimeLastAccess(result.joinDate) + " : " + result.points.ToString() + TableManager.ParseUICode("PVP_UI_26");
		}
	}

	/// <summary>
	/// Mirrors the single-mode overload field for field, but stores into multiresult so the row
	/// later opens the multi-mode stats panel.
	/// </summary>
	public void Set(EFMultiPvPHistory.Result result)
	{
		multiresult = result;
		winGroup.SetActive(result.bWin == 1);
		defeatGroup.SetActive(result.bWin == 0);

		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, result.delegatee);
		accLevelLabel.text = result.opLevel.ToString();
		topLabel.text = result.opNick;

		if (result.bWin == 1)
		{
			botLabel.text = Util.ParseDateTimeLastAccess(result.joinDate) + " : " + "[99FA00]+" + result.points.ToString() + TableManager.ParseUICode("PVP_UI_26") + "[-]";
		}
		else
		{
			botLabel.text = Util.ParseDateTimeLastAccess(result.joinDate) + " : " + result.points.ToString() + TableManager.ParseUICode("PVP_UI_26");
		}
	}

	/// <summary>
	/// Single-mode rows go straight to replay; multi-mode rows open the battle stats panel with the
	/// history entry instead.
	/// </summary>
	public void SelectBattleStats()
	{
		if (result != null)
			SelectReplay();
		else if (multiresult != null)
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BATTLE_STATS_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_STATS_PANEL, multiresult));
	}

	public void SelectReplay()
	{
		EFReplayDataGet.Req req = new EFReplayDataGet.Req();
		req.SetCallBack(Receive_ReplayData);
		// Takes the key from whichever history entry is set; with neither set this dereferences
		// null.
		req.historyKey = result == null ? multiresult.historyKey : result.historyKey;
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	public void SelectVisit()
	{
		if(result != null)
			Singleton<GameManager>.instance.UIManager.ShowVisitPanel(result.opUid);
		else if(multiresult != null)
			Singleton<GameManager>.instance.UIManager.ShowVisitPanel(multiresult.opUid);
	}

	public void Receive_ReplayData(string strData)
	{
		// Clears any earlier replay first so a failed fetch does not leave stale replay data
		// behind.
		Singleton<GameManager>.instance.NetdataManager.SetReplayData(null);
		EFReplayDataGet.Ack recv_data = NJson.Decode<EFReplayDataGet.Ack>(strData);
		// A null decode or a zero flag is treated as an expired replay and stops here.
		if (recv_data == null || recv_data.flag == 0)
		{

			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Replay_Expired");
			return;
		}

		// Only the first replay entry is used; an empty replay array would throw here.
		Singleton<GameManager>.instance.GamedataManager.SetReplayEventSet(NJson.Decode<ReplayLinkEventSet>(recv_data.replay[0].data));
		// If the event set cannot be decoded the replay is abandoned silently, before any game
		// state is changed.
		if (Singleton<GameManager>.instance.GamedataManager.GetReplayEventSet() == null)
		{
			return;
		}

		Singleton<GameManager>.instance.NetdataManager.SetReplayData(recv_data);
		Singleton<GameManager>.instance.GamedataManager.SetIndexBasedRandom(recv_data.random);
		// The game key is fixed at -2 for replays here, and the replay style is set further down.
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(-2L);
		Singleton<GameManager>.instance.GamedataManager.GameReady();

		RowDataContainer.StageInfo.DataSegment stageInfo = null;
		// The dungeon and stage IDs pair with the mode: 1701 with 170101 for single, 1901 with
		// 190101 for multi.
		if (result != null)
		{
			Singleton<GameManager>.instance.GamedataManager.SetDungeonMode(1701);
			Singleton<GameManager>.instance.NetdataManager.GetNetData().replayPVPHistory = result;
			Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1701L));
			Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(170101L));
			stageInfo = Singleton<GameManager>.instance.GamedataManager.GetSelectStage(1701);
		}
		else if (multiresult != null)
		{
			Singleton<GameManager>.instance.GamedataManager.SetDungeonMode(1901);
			Singleton<GameManager>.instance.NetdataManager.GetNetData().replayMultiPVPHistory = multiresult;
			// Multi-mode replays are always set up from the attacking team's side.
			Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(EFPvPRequest.Team.eATK);
			Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1901L));
			Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(190101L));
			stageInfo = Singleton<GameManager>.instance.GamedataManager.GetSelectStage(1901);
		}
		Singleton<GameManager>.instance.GamedataManager.SetPvpVersusData(recv_data.replay[0].def);
		Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(recv_data.replay[0].atk.slots);
        Singleton<GameManager>.instance.GamedataManager.SetReplayFuncStyle(GameBase.ReplayFuncStyle.Style_Replays);
		// stageInfo stays null if neither history entry is set, and this line would then throw.
		Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[] { stageInfo.Stage_Resource, UI_PANEL.BASE_GAME_PANEL, GameLoadingPanel.LoadType.TYPE_GAME });
		Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
	}
}
