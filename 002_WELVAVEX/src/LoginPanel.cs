/*
 * Runs the login screen and the chain of network calls that follows login. Start sets up the logo,
 * music, buttons and platform-specific ID input, shows the last used server, and sends a login
 * request at once. The login reply requests the server list. Pressing the login button raises the
 * SelectServer event with the last server group, and that step enters the server. From there the
 * chain checks withdrawal status, loads account data, then the friends list, and ends in nickname
 * creation, the intro stage or the character list. Button colliders, the stored LastLoginID and
 * ServerSelectPanel.serverChange decide what can be tapped after each server list reply.
 */
using UnityEngine;

public class LoginPanel : BasePanel
{
	public GameObject upGroup;

	public UIInput idInput;

	public UILabel loginLabel;

	public GameObject LoginButton;

	public UILabel touchExplainLabel;

	public UILabel versionLabel;

	public LDBGMPlayableSound bgmSound;

	public UITexture LogoImage;

	/// <summary>
	/// Resources paths indexed by language: 0 KOR, 1 ENG (also the fallback), 2 JPN, 3 CHN, 4 TW.
	/// It needs at least five entries.
	/// </summary>
	public string[] LogoTexturePathArray;

	public Renderer LogoEffectRenderer;

	public GameObject OstLabelObj;

	public GameObject CloseButton;

	public UILabel CountryLabel;

	public UILabel ServerLabel;

	public GameObject ServerSelectButton;

	/// <summary>
	/// Set when the login button is pressed with an ID other than the stored LastLoginID. The next
	/// server list reply then disables both buttons and clears it.
	/// </summary>
	private bool isLoginLabelChange;

	public UILabel AccountChangeLabel;

	/// <summary>
	/// Static flag, set true when a server list arrives while ServerSelectPanel.serverChange is
	/// set; this class never clears it.
	/// </summary>
	public static bool isNickButtonExitWhileserverChange;

	public override void Start()
	{
		base.Start();
		// Destroy removes the same SelectServer handler, so registration and removal must stay
		// paired.
		EventListener.RegistEvent(new EventListener.OneParameterFunc(SelectServer));
		if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			DradevoWrapper.SetPromotion(TableManager.GetPromotionCodes());
		}
		SetLogo();
		PlayBGM();
		var loadingTextOnOff = TableManager.GetFixCByParameter("LODING_TEXT_ONOFF");
		// The OST label is shown only when the LODING_TEXT_ONOFF row exists and its value is 0. A
		// missing row hides it.
		if (loadingTextOnOff != null && loadingTextOnOff.Value == 0f)
		{
			OstLabelObj.SetActive(true);
		}
		else
		{
			OstLabelObj.SetActive(false);
		}
		UIEventListener.Get(LoginButton).onClick = go => StartImmediatelyGame();
		// Server selection stays untouchable until a server list reply turns it on.
		SetTouchSelectServerState(false);
		UIEventListener.Get(ServerSelectButton).onClick = go => ServerSelectPanelLoad();
		if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.NONE)
		{
			// Pre-fills the ID field with the ID that UserLogin stored. "ID" is the placeholder
			// that the other methods treat as no ID.
			string lastLoginId = PlayerPrefs.GetString("LastLoginID", "ID");
			idInput.value = lastLoginId;
			SetTouchSelectServerState(false);
		}
		else if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			// The SDK path logs in with tokens, so the typed ID field is hidden.
			idInput.gameObject.SetActive(false);
			SetTouchSelectServerState(false);
		}
		versionLabel.text = BuildVersion.GetServerVersion() + BuildVersion.GetVersion();
		UIEventListener.Get(CloseButton).onClick = SelectLogOut;
		GetLastUserServerInformation();
		// Login starts as soon as the panel opens, without any tap.
		SelectLogin();
		AccountChangeLabel.text = TableManager.ParseUICode("Login_UI_7", true);
	}

	/// <summary>
	/// Chooses the logo by language, falling back to the ENG entry. It then feeds the same texture
	/// to the effect material's _BlendTex.
	/// </summary>
	private void SetLogo()
	{
		switch (Singleton<GameManager>.instance.CurLanguageType)
		{
		case LANGUAGE_TYPE.KOR:
			LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[0]) as Texture;
			break;
		case LANGUAGE_TYPE.ENG:
			LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[1]) as Texture;
			break;
		case LANGUAGE_TYPE.JPN:
			LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[2]) as Texture;
			break;
		case LANGUAGE_TYPE.CHN:
			LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[3]) as Texture;
			break;
		case LANGUAGE_TYPE.TW:
			LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[4]) as Texture;
			break;
		default:
			LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[1]) as Texture;
			break;
		}
		// sharedMaterial changes the material used by every renderer that shares it, not a
		// per-renderer copy.
		LogoEffectRenderer.sharedMaterial.SetTexture("_BlendTex", LogoImage.mainTexture);
	}

	private void PlayBGM()
	{
		bgmSound.OnPlaySound(LDBGMPlayableSound.SoundKeyType.SndKey_Default);
	}

	public override void Destroy()
	{
		base.Destroy();
		EventListener.RemoveEvent(new EventListener.OneParameterFunc(SelectServer));
	}

	public void Submit()
	{
		// Logs in again only when no nickname panel is open, the ID is neither empty nor the
		// placeholder, and it differs from the string stored as LastLoginUserUID.
		if (null == Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.NICKNAME_CHANGE_PANEL)
			&& idInput.value != "ID"
			&& !string.IsNullOrEmpty(idInput.value)
			&& idInput.value != PlayerPrefs.GetString("LastLoginUserUID"))
		{
			SelectLogin();
		}
	}

	public void SendUserLogin()
	{
		Debug.Log("SendUserLogin");
		// Each branch builds and sends its own EFUserLogin request; any other platform type sends
		// nothing.
		if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.NONE)
		{
			// A typed ID must be at least two characters and not the "ID" placeholder.
			if (idInput.value == "ID" || string.IsNullOrEmpty(idInput.value) || idInput.value.Length < 2)
			{
				return;
			}
			// Strips carriage returns and newlines that the input can pick up, so "ab\r\n" is sent
			// as "ab".
			if (idInput.value.Contains("\r"))
			{
				idInput.value = idInput.value.Replace("\r", string.Empty);
			}
			if (idInput.value.Contains("\n"))
			{
				idInput.value = idInput.value.Replace("\n", string.Empty);
			}
			SetTouchSelectServerState(false);
			WELVAVEX.EFUserLogin.Req request = new WELVAVEX.EFUserLogin.Req();
			request.language = Util.GetLanguageString();
			request.userKey = idInput.value;
			request.SetCallBack(UserLogin);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request, true);
		}
		else if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			// The SDK request carries the session tokens, MCC and five service URLs under the keys
			// sys, bill, account, content and push. SDKLoginRetry builds the same request and must
			// be kept in step.
			SetTouchSelectServerState(false);
			WELVAVEX.EFUserLogin.Req request = new WELVAVEX.EFUserLogin.Req();
			request.accessToken = DradevoSessionManager.getAccessToken();
			request.refreshToken = DradevoSessionManager.getRefreshToken();
			request.mcc = Welmeza.DradevoManager.GetMCC();
			request.language = Util.GetLanguageString();
			request.urls.Add("sys", NetworkMessenger.WelmezaSys);
			request.urls.Add("bill", NetworkMessenger.WelmezaBill);
			request.urls.Add("account", NetworkMessenger.WelmezaAccount);
			request.urls.Add("content", NetworkMessenger.WelmezaContent);
			request.urls.Add("push", NetworkMessenger.WelmezaPush);
			request.SetCallBack(UserLogin);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request, true);
		}
	}

	private void UserLogin(string data)
	{
		Debug.Log("UserLogin : " + data);
		// Stores the field's value even on the SDK path, where the field is hidden.
		PlayerPrefs.SetString("LastLoginID", idInput.value);
		WELVAVEX.EFUserLogin.Ack ack = NJson.Decode<WELVAVEX.EFUserLogin.Ack>(data);
		// An iFlag of 99 runs the SDK login again instead of continuing. Any other value sets
		// server time and fetches the server list.
		if (ack.iFlag == 99)
		{
			SDKLoginRetry();
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.SetServerTime(ack.serverTime);
			WELVAVEX.EFUserServerListGet.Req request = new WELVAVEX.EFUserServerListGet.Req();
			request.SetCallBack(UserServerListGetAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request, false);
		}
	}

	private void SDKLoginRetry()
	{
		// Re-opens the SDK session. On OPEN or TOKEN_REISSUED it fetches the profile and resends
		// the login with UserLogin as callback, so another 99 repeats the cycle. Any other state,
		// or a failed profile fetch, shows the login error popup and the chain stops.
		DradevoSessionManager.Login(AuthType.NONE, new LDSystem.LDAction<SessionState, DradevoException>((state, exception) =>
		{
			if (state == SessionState.OPEN || state == SessionState.TOKEN_REISSUED)
			{
				DradevoSessionManager.GetProfile(new LDSystem.LDAction<bool, DradevoException>((success, profileException) =>
				{
					if (success)
					{
						WELVAVEX.EFUserLogin.Req request = new WELVAVEX.EFUserLogin.Req();
						request.accessToken = DradevoSessionManager.getAccessToken();
						request.refreshToken = DradevoSessionManager.getRefreshToken();
						request.mcc = Welmeza.DradevoManager.GetMCC();
						request.language = Util.GetLanguageString();
						request.urls.Add("sys", NetworkMessenger.WelmezaSys);
						request.urls.Add("bill", NetworkMessenger.WelmezaBill);
						request.urls.Add("account", NetworkMessenger.WelmezaAccount);
						request.urls.Add("content", NetworkMessenger.WelmezaContent);
						request.urls.Add("push", NetworkMessenger.WelmezaPush);
						request.SetCallBack(UserLogin);
						Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request, true);
					}
					else
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__welmeza_login(undefined)", (object[])null, (System.Action)null, (System.Action)null, true);
					}
				}));
			}
			else
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__welmeza_login(undefined)", (object[])null, (System.Action)null, (System.Action)null, true);
			}
		}));
	}

	private void UserServerListGetAck(string data)
	{
		// Keeps the decoded list in the static ServerSelectPanel.serverListGetAck, so the server
		// select panel can use it.
		ServerSelectPanel.serverListGetAck = NJson.Decode<WELVAVEX.EFUserServerListGet.Ack>(data);
		if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.NONE)
		{
			// After an ID change or with an empty ID, both buttons stay off and the change flag
			// resets. With no server change pending, both turn on. During a server change only
			// login turns on.
			if (isLoginLabelChange || idInput.value == string.Empty)
			{
				SetTouchLoginState(false);
				SetTouchSelectServerState(false);
				isLoginLabelChange = false;
			}
			else if (!ServerSelectPanel.serverChange)
			{
				SetTouchLoginState(true);
				SetTouchSelectServerState(true);
			}
			else
			{
				SetTouchLoginState(true);
				SetTouchSelectServerState(false);
				isNickButtonExitWhileserverChange = true;
			}
		}
		else if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			if (!ServerSelectPanel.serverChange)
			{
				SetTouchLoginState(true);
				SetTouchSelectServerState(true);
			}
			else
			{
				SetTouchLoginState(true);
				SetTouchSelectServerState(false);
				isNickButtonExitWhileserverChange = true;
			}
		}
	}

	public void StopDelay()
	{
	}

	private void SetTouchLoginState(bool isTouchLogin)
	{
		// While the field holds the "ID" placeholder, the button collider and hint label are left
		// exactly as they are, whether enabling or disabling.
		if (idInput.value == "ID")
		{
			return;
		}
		if (isTouchLogin)
		{
			LoginButton.collider.enabled = true;
			touchExplainLabel.gameObject.SetActive(true);
		}
		else
		{
			LoginButton.collider.enabled = false;
			touchExplainLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shared entry point for Start and Submit; it just starts the login request.
	/// </summary>
	public void SelectLogin()
	{
		SendUserLogin();
	}

	private void SelectServer(object serverGroup)
	{
		WELVAVEX.EFUserServerListIn.Req request = new WELVAVEX.EFUserServerListIn.Req();
		// The event argument arrives as object and must be a boxed int, or the unboxing cast
		// throws.
		request.serverGroup = (int)serverGroup;
		request.SetCallBack(UserServerListInAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request, false);
		// Updates the labels right away, without waiting for the server entry reply.
		GetLastUserServerInformation();
	}

	private void UserServerListInAck(string data)
	{
		LDStatsCollector.CollectStats("Server_Select", string.Empty);
		WELVAVEX.EFUserServerListIn.Ack ack = NJson.Decode<WELVAVEX.EFUserServerListIn.Ack>(data);
		// Applies the server's time offset and pushes the event version into EventManager before
		// asking for withdrawal status.
		Singleton<GameManager>.instance.NetdataManager.SetTimeOffset(ack.offset);
		Singleton<GameManager>.instance.EventManager.SetEventVersion(Singleton<GameManager>.instance.NetdataManager.GetEventVersion());
		WELVAVEX.EFUserWithdrawStatus.Req request = new WELVAVEX.EFUserWithdrawStatus.Req();
		request.SetCallBack(UserStatusCheckAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request, false);
	}

	private void UserStatusCheckAck(string data)
	{
		WELVAVEX.EFUserWithdrawStatus.Ack ack = NJson.Decode<WELVAVEX.EFUserWithdrawStatus.Ack>(data);
		// Only status 1 interrupts the flow with a popup; any other status goes on to GetUserData.
		if (ack.status == 1)
		{
			// Remaining time is ack.date plus 7 days minus server time, and TimeSpan.Days
			// truncates. Example: ack.date 2 days before server time gives 5 days left, so the
			// cancel offer shows "5 days". If ack.date equals server time, Days is 7 and the wait
			// message shows instead.
			System.DateTime withdrawDate = ack.date.AddDays(7d);
			System.TimeSpan remain = withdrawDate - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
			if (remain.Days < 7)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Game_Drop_Out_Cancel", new object[] { Util.ParseDateTimeRemain(remain) }, () =>
				{
					// Accepting sends EFUserWithdrawCancel; WithdrawCancel then resumes the login
					// chain.
					WELVAVEX.EFUserWithdrawCancel.Req request = new WELVAVEX.EFUserWithdrawCancel.Req();
					request.SetCallBack(WithdrawCancel);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request, false);
				}, () =>
				{
					// Declining logs out through the SDK on WELMEZA, or reloads the ReStart scene
					// elsewhere.
					if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
					{
						Util.DradevoLogout(true);
					}
					else
					{
						Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
					}
				}, true);
			}
			else
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Game_Drop_Out_Cancel_Wait", () =>
				{
					if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
					{
						Util.DradevoLogout(true);
					}
					else
					{
						Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
					}
				}, true);
			}
		}
		else
		{
			GetUserData();
		}
	}

	private void WithdrawCancel(string data)
	{
		// The cancel reply body is not read. Confirming the popup continues with account data.
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Game_Drop_Out_Cancel_OK", (object[])null, () => GetUserData(), (System.Action)null, true);
	}

	private void GetUserData()
	{
		if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			// On WELMEZA the comeback push is set before account data is requested.
			LDNotiManager.SetComeBackUserPush();
		}
		WELVAVEX.EFAccountData.Req request = new WELVAVEX.EFAccountData.Req();
		request.SetCallBack(AccountData);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request, false);
	}

	private void AccountData(string data)
	{
		WELVAVEX.EFAccountData.Ack ack = NJson.Decode<WELVAVEX.EFAccountData.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetAccount(ack.account);
		string uid = ack.account.uid.ToString();
		// Runs only when the per-uid flag "LastLoginUserUID" + uid is already nonzero. If the
		// stored LastLoginUserUID string names a different uid, push options are switched on as
		// well.
		if (PlayerPrefs.GetInt("LastLoginUserUID" + uid, 0) != 0)
		{
			if (PlayerPrefs.GetString("LastLoginUserUID", "0") == uid)
			{
				PlayerPrefs.SetInt("LastLoginUserUID" + uid, 1);
			}
			else
			{
				Singleton<GameManager>.instance.OptionManager.SetPushOnOFF(true, true, false);
				PlayerPrefs.SetInt("LastLoginUserUID" + uid, 1);
			}
		}
		// Sets the clan chat flag from clan membership and starts the heartbeat before asking for
		// the friends list.
		Singleton<GameManager>.instance.ChatManager.newGuildChat = Singleton<GameManager>.instance.NetdataManager.IsJoinClan();
		Singleton<GameManager>.instance.EventManager.SetShowEventPopupList();
		Singleton<GameManager>.instance.NetworkManager.HeartBeat();
		WELVAVEX.EFFriendsList.Req request = new WELVAVEX.EFFriendsList.Req();
		request.SetCallBack(FriendsListAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request, false);
	}

	private void FriendsListAck(string data)
	{
		WELVAVEX.EFFriendsList.Ack ack = NJson.Decode<WELVAVEX.EFFriendsList.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetFriendsList(ack);
		// An empty nickname opens the nickname panel. Its endCallback records the stat and then
		// finishes the login, and Submit refuses to log in again while that panel exists.
		if (string.IsNullOrEmpty(Singleton<GameManager>.instance.NetdataManager.GetNickName()))
		{
			GameObject panel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.NICKNAME_CHANGE_PANEL, new BaseUIRelayData(UI_PANEL.NICKNAME_CHANGE_PANEL, false));
			panel.GetComponent<NicknameChangePanel>().endCallback = () =>
			{
				LDStatsCollector.CollectStats("Name_Creation", string.Empty);
				ExitLoginPanel();
			};
		}
		else
		{
			ExitLoginPanel();
		}
	}

	private void ExitLoginPanel()
	{
		WELVAVEX.Account account = Singleton<GameManager>.instance.NetdataManager.GetAccount();
		string showIntro = PlayerPrefs.GetString("ShowIntro_" + account.uid, string.Empty);
		// The intro runs only when no ShowIntro_<uid> value is stored and lastQuestIdx, quest.idx
		// and quest.value1 are all at most 1. A new account with 0, 0, 0 gets the intro; quest.idx
		// 2 goes to the character list.
		if (string.Empty == showIntro && account.lastQuestIdx <= 1 && account.quest.idx <= 1 && account.quest.value1 <= 1)
		{
			StartIntro();
		}
		else
		{
			Singleton<GameManager>.instance.NetworkManager.CharacterListReq();
		}
	}

	private void StartIntro()
	{
		// Reserves the game-loading state, then selects the first dungeon of type 1201 and that
		// dungeon's first stage. Both tables must return at least one row, or the [0] index
		// throws. The scene loads last, so the selection is set before loading starts.
		Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[] { "intronew", UI_PANEL.BASE_GAME_PANEL, GameLoadingPanel.LoadType.TYPE_GAME });
		Singleton<GameManager>.instance.GamedataManager.SetDungeonMode(1201);
		RowDataContainer.DungeonInfo.DataSegment[] dungeonInfos = TableManager.GetDungeonInfoByType(1201);
		RowDataContainer.StageInfo.DataSegment[] stageInfos = TableManager.GetStageInfoByDungeonID(dungeonInfos[0].DungeonID);
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(dungeonInfos[0].DungeonID));
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(stageInfos[0].StageID));
		Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
	}

	public override void OnEscape()
	{
		base.OnEscape();
		// The back key opens the ending popup instead of closing the panel.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL);
	}

	public void SelectLogOut(GameObject go)
	{
		// Asks for confirmation first, then logs out through the SDK on WELMEZA or reloads the
		// ReStart scene.
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Login_Another", () =>
		{
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
			{
				Util.DradevoLogout(true);
			}
			else
			{
				Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
			}
		}, true);
	}

	private void GetLastUserServerInformation()
	{
		// Goes from the last server group to its item, and from that item's idx to its server
		// list. The country label comes from the list and the server label from the item name.
		// GetServerListItem must return an item, since serverItem is used without a check.
		int lastServerGroup = Singleton<GameManager>.instance.NetdataManager.GetLastServerGroup();
		WELVAVEX.ServerGroup.ServerList.Item serverItem = Singleton<GameManager>.instance.NetdataManager.GetServerListItem(lastServerGroup);
		WELVAVEX.ServerGroup.ServerList serverList = Singleton<GameManager>.instance.NetdataManager.GetServerList((int)serverItem.idx);
		CountryLabel.text = Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(serverList);
		ServerLabel.text = Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(serverItem.name);
	}

	private void StartImmediatelyGame()
	{
		// A changed ID starts a fresh login with both buttons disabled. The method does not return
		// here, so it still goes on to enter the last server group.
		if (idInput.value != PlayerPrefs.GetString("LastLoginID"))
		{
			SetTouchLoginState(false);
			SetTouchSelectServerState(false);
			isLoginLabelChange = true;
			SelectLogin();
		}
		int lastServerGroup = Singleton<GameManager>.instance.NetdataManager.GetLastServerGroup();
		// -1 means no server group is known, so nothing is entered.
		if (lastServerGroup == -1)
		{
			return;
		}
		PlayerPrefs.SetInt("LastServerGroup", lastServerGroup);
		// The group is saved to PlayerPrefs and the event raised before the group index is set in
		// NetdataManager.
		EventListener.TriggerEvent("SelectServer", lastServerGroup);
		Singleton<GameManager>.instance.NetdataManager.SetServerGroupIndex(lastServerGroup);
	}

	private void SetTouchSelectServerState(bool isTouchServerSelect)
	{
		// Only the collider changes; the button's look is left alone.
		if (isTouchServerSelect)
		{
			ServerSelectButton.collider.enabled = true;
		}
		else
		{
			ServerSelectButton.collider.enabled = false;
		}
	}

	private void ServerSelectPanelLoad()
	{
		// Reachable only after a server list reply has enabled the button's collider.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SERVER_SELECT_PANEL);
	}
}
