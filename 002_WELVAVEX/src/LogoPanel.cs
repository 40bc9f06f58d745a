/*
 * Runs the startup logo screen: while one logo group fades out and another fades in on a timer, it
 * resolves server endpoints, checks for an urgent notice, sends a client-login request and, on the
 * WELMEZA platform, signs in through DradevoSessionManager before loading the GameLoading scene.
 * Init starts the chain, possibly after a storage-permission prompt, and LoginStart branches on
 * platform type. Network callbacks set bClientLogin, and Update polls the clock and that flag, so
 * the next stage starts only after the logo timing has passed and client login has succeeded. On
 * WELMEZA, login, profile, push and billing setup run as nested callbacks; a failure either shows
 * a popup or arms a tap-to-retry prompt handled by BackImageClick. strLog gathers a trace of these
 * steps, which goes into the crash log if the scene load is requested twice.
 */
using System;
using System.Collections;
using JsonFx.Json;
using SimpleJSON;
using UnityEngine;

public class LogoPanel : BasePanel
{
	/// <summary>
	/// Seconds the first logo stays fully visible before any fading, counted from StartTime.
	/// </summary>
	public float LogoLoadTime = 2.5f;

	public float FadeInTime = 0.5f;

	public float FadeOutTime = 0.5f;

	/// <summary>
	/// Time.time captured in Init; every phase in Update is measured as an offset from it.
	/// </summary>
	private float StartTime;

	public GameObject PriviTiaGroup;

	public GameObject LastdragonGroup;

	public UITexture LogoImage;

	public string[] LogoTexturePathArray;

	/// <summary>
	/// Set only by ClientLoginEnd after a successful client-login reply; Update waits on it before
	/// any platform login or scene load.
	/// </summary>
	private bool bClientLogin;

	/// <summary>
	/// Makes the final branch of Update run once, even though Update keeps being called every
	/// frame.
	/// </summary>
	private bool bLoadReq;

	/// <summary>
	/// Guards LoadNextLevel so the scene is reserved and loaded only once; the login failure paths
	/// also check it so they do not show the retry prompt after loading has started.
	/// </summary>
	private bool bLoadFirst;

	/// <summary>
	/// Marks that PlatformLogin has been started from Update; OnEscape checks it.
	/// </summary>
	private bool bUpdatePlatformLogin;

	public UILabel InputLabel;

	/// <summary>
	/// Indexed by the integer value of the current language in SetInputLogin, so its order must
	/// follow that enum.
	/// </summary>
	public string[] strInputStrings;

	/// <summary>
	/// Trace of login steps appended by each stage; it is only written out by LoadNextLevel on a
	/// repeated call.
	/// </summary>
	private string strLog = string.Empty;

	/// <summary>
	/// True while the retry prompt is showing; BackImageClick only retries when it is set.
	/// </summary>
	private bool bInputLogin;

	/// <summary>
	/// Set when no server redirection is pending, telling the LoginStart callback it may start the
	/// urgent-notice check itself.
	/// </summary>
	private bool bFinishedRedirection;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		// Clears the prompt label before anything else, so a reused panel does not show a stale
		// retry message.
		ResetInputLogin();
		StartTime = Time.time;
		bClientLogin = false;
		LastdragonGroup.SetActive(false);
		PriviTiaGroup.SetActive(true);
		SetLogo();
		// When the stored version code differs from the current one, the stored value is updated;
		// a result of -1 skips this check entirely. Only when the new code is 4 is all of
		// PlayerPrefs deleted first, which also removes LastVersion before it is rewritten below.
		int versionCode = Util.GetVersionCode();
		if (versionCode != -1 && versionCode != PlayerPrefs.GetInt("LastVersionCode", 0))
		{
			if (versionCode == 4)
			{
				PlayerPrefs.DeleteAll();
			}
			PlayerPrefs.SetInt("LastVersionCode", versionCode);
		}
		if (BuildVersion.GetVersion() != PlayerPrefs.GetString("LastVersion", string.Empty))
		{
			PlayerPrefs.SetString("LastVersion", BuildVersion.GetVersion());
		}
		int sDKLevel = Util.GetSDKLevel();
		Debug.Log("SDKLevel : " + sDKLevel + " , WRITE_EXTERNAL_STORAGE Permission Result : " + Welmeza.DradevoManager.CheckRuntimePermission("WRITE_EXTERNAL_STORAGE"));
		// From SDK level 23 the storage permission is requested at runtime; LoginStart runs from
		// the callback whether or not it was granted, so a refusal does not block login.
		if (sDKLevel >= 23 && !Welmeza.DradevoManager.CheckRuntimePermission("WRITE_EXTERNAL_STORAGE"))
		{
			Welmeza.DradevoManager.GetRuntimePermission("WRITE_EXTERNAL_STORAGE", true, delegate(bool success, string stringValue)
			{
				Debug.Log("GetRuntimePermission - success : " + success + " , stringValue : " + stringValue);
				if (success)
				{
					Debug.LogWarning("========== persistentDataPath ===========" + Application.persistentDataPath);
				}
				LoginStart();
			});
		}
		else
		{
			LoginStart();
		}
	}

	/// <summary>
	/// PRIVITIA goes straight to the client-login request. WELMEZA first fetches global server
	/// info, applies it, and then handles redirection before the urgent notice. Any other platform
	/// type does nothing here, so bClientLogin stays false and Update never moves past the logo.
	/// </summary>
	private void LoginStart()
	{
		try
		{
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.PRIVITIA)
			{
				ClientLoginReq();
				return;
			}
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
			{
				DradevoWrapper.ConfigurSDKWithGlobalInfo();
				DradevoWrapper.SetGameLanguage();
				DradevoWrapper.GetGlobalServerInfo(delegate(bool t1, string t2)
				{
					OnEvent_AdjustConnectionInfo(t1, t2);
					RedirectConnection();
					// For non-branch servers RedirectConnection has already set the flag, so the
					// notice check starts here. For branch servers
					// OnEvent_ForwardSheetLoadFinished starts it instead.
					if (bFinishedRedirection)
					{
						StartCoroutine(UrgentNotice());
					}
				});
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Logo Start Error = " + ex.Message);
			bool flag = Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session");
			if (!flag)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError(TableManager.GetExternalLocalizeString("Network_Error_String_01", Util.GetLanguage()));
			}
		}
	}

	/// <summary>
	/// Only the three branch server types fetch a forwarding sheet from the CDN path built from the
	/// NetworkMessenger settings. The CDN address and port it uses are the ones
	/// OnEvent_AdjustConnectionInfo has just set.
	/// </summary>
	private void RedirectConnection()
	{
		if (Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_QA_SERVER || Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER || Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_LIVE_SERVER)
		{
			Singleton<RedirectionPropLoader>.instance.LoadForwardContentAsync("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + NetworkMessenger.CDNServType + "/Dependencys/Redirections/" + RedirectionPropLoader.strForwardContentName, OnEvent_ForwardSheetLoadFinished);
		}
		else
		{
			bFinishedRedirection = true;
		}
	}

	/// <summary>
	/// Picks the getzone endpoint from the current server type: fixed hosts for REV and LIVE, and
	/// otherwise the PlatformURL setting with a fixed path appended.
	/// </summary>
	private string GetBranchURL(SERVER_TYPE enServerType)
	{
		if (Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER)
		{
			return "https://gbranchrev.gameservice.example/branch/getzone";
		}
		if (Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_LIVE_SERVER)
		{
			return "https://gbranch.gameservice.example/branch/getzone";
		}
		return NetworkMessenger.Settings["PlatformURL"] + "/gbranch/branch/getzone";
	}

	/// <summary>
	/// Looks up the forwarding entry for this build version. It keeps the current server when there
	/// is no entry, when the entry names the current server, or when forwarding is switched off for
	/// the running OS (iPhone or Android). Otherwise it switches CurServerType and fetches global
	/// server info again for the new server before the notice check.
	/// </summary>
	private void OnEvent_ForwardSheetLoadFinished(ForwardContent kLoadedContent)
	{
		ConnectionProperty connectionPropertyByVersion = kLoadedContent.GetConnectionPropertyByVersion(BuildVersion.GetVersion());
		if (connectionPropertyByVersion != null)
		{
			SERVER_TYPE sERVER_TYPE = ForwardContent.ConvValidateTypeToServerType(connectionPropertyByVersion.enServer);
			if (sERVER_TYPE == Singleton<GameManager>.instance.CurServerType || (Application.platform == RuntimePlatform.IPhonePlayer && !connectionPropertyByVersion.bForwardIOS) || (Application.platform == RuntimePlatform.Android && !connectionPropertyByVersion.bForwardAOS))
			{
				bFinishedRedirection = true;
				StartCoroutine(UrgentNotice());
			}
			else
			{
				Singleton<GameManager>.instance.CurServerType = sERVER_TYPE;
				DradevoWrapper.GetGlobalServerInfo(delegate(bool bSuccess, string strValue)
				{
					OnEvent_AdjustConnectionInfo(bSuccess, strValue);
					StartCoroutine(UrgentNotice());
				});
			}
		}
		else
		{
			bFinishedRedirection = true;
			StartCoroutine(UrgentNotice());
		}
	}

	private void OnEvent_AdjustConnectionInfo(bool bSuccess, string strValue)
	{
		Debug.Log("<== Request Global Server : success =" + bSuccess + ", stringValue =" + strValue);
		Debug.Log("MCC =" + Welmeza.DradevoManager.GetMCC() + "Device Id = " + Welmeza.DradevoManager.GetDeviceId() + "Language = " + Welmeza.DradevoManager.GetCurrentLanguage());
		JSONNode jSONNode = JSON.Parse(strValue);
		try
		{
			NetworkMessenger.WelmezaSys = (string)jSONNode["sys"];
			NetworkMessenger.WelmezaBill = (string)jSONNode["bill"];
			NetworkMessenger.WelmezaAccount = (string)jSONNode["account"];
			NetworkMessenger.WelmezaContent = (string)jSONNode["content"];
			NetworkMessenger.WelmezaPush = (string)jSONNode["push"];
			if (Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_QA_SERVER || Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER || Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_LIVE_SERVER)
			{
				NetworkMessenger.SetServerPath(Singleton<GameManager>.instance.CurServerType);
				string text = (string)jSONNode["game_server"];
				Debug.Log("str1 = " + text);
				// The scheme is stripped so its own ':' does not become an extra split part;
				// game_cdn is split as it arrives.
				text = text.Replace("http://", string.Empty);
				string[] array = text.Split(':');
				for (int i = 0; i < array.Length; i++)
				{
					Debug.Log("str1 list : " + i + " : " + array[i]);
				}
				text = (string)jSONNode["game_cdn"];
				Debug.Log("str2 = " + text);
				string[] array2 = text.Split(':');
				for (int j = 0; j < array2.Length; j++)
				{
					Debug.Log("str2 list : " + j + " : " + array2[j]);
				}
				// Reading index 1 needs at least one ':' in each value; otherwise the index is out
				// of range and the catch below shows the error popup.
				NetworkMessenger.IPAddress = array[0];
				NetworkMessenger.Port = array[1];
				NetworkMessenger.WebsocketAddress = array[0];
				NetworkMessenger.WebsocketPort = array[1];
				NetworkMessenger.CDNAddress = array2[0];
				NetworkMessenger.CDNPort = array2[1];
				NetworkMessenger.GuestBookAddress = array[0];
				NetworkMessenger.GuestBookPort = "8032";
			}
		}
		catch (Exception ex)
		{
			Debug.LogWarning("GetGlobalServerInfo error : " + strValue);
			Debug.LogError("Logo Start Error = " + ex.Message);
			bool flag = Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session");
			if (!flag)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError(TableManager.GetExternalLocalizeString("Network_Error_String_01", Util.GetLanguage()));
			}
		}
	}

	/// <summary>
	/// Chooses the logo texture by language: KOR, ENG, JPN, CHN and TW use indices 0 to 4, and any
	/// other language reuses the ENG entry at index 1. The inspector array therefore needs at least
	/// five entries.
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
	}

	/// <summary>
	/// Decides whether an urgent notice applies to this install. It returns true only when
	/// result.info.platform exists and is 0, or is 1 on PlayStore, or is 2 on AppStore. The listed
	/// values 4, 5, 6, 11, 12, 21 and 22, and any other value, fall through to false.
	/// </summary>
	private bool UrgentNoticeMarketCheck(JSONNode jNode)
	{
		if (jNode["result"] != null && jNode["result"]["info"] != null && jNode["result"]["info"]["platform"] != null)
		{
			switch (jNode["result"]["info"]["platform"].AsInt)
			{
			case 0:
				return true;
			case 1:
				if (Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.PlayStore)
				{
					return true;
				}
				break;
			case 2:
				if (Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.AppStore)
				{
					return true;
				}
				break;
			case 4:
			case 5:
			case 6:
			case 11:
			case 12:
			case 21:
			case 22:
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// Asks the sys endpoint for an urgent notice before client login. A status of "0" is an error
	/// reply: error code "-700" lets login continue, and any other code shows the error type and
	/// quits on OK. Otherwise, a notice that does not apply lets login continue, and one that does
	/// is shown and then quits the app. A transport error shows the network popup and stops here.
	/// </summary>
	private IEnumerator UrgentNotice()
	{
		// When the log condition and the pass flag are both set, the notice request is skipped
		// entirely.
		if (Singleton<GameManager>.instance.CheckCondition(GameManager.GameCondition.CONDITION_SHOW_LOG) && Singleton<GameManager>.instance.bPassUrgentNotice)
		{
			ClientLoginReq();
			yield break;
		}
		string urlNotice = NetworkMessenger.WelmezaSys + "/urgent-notice/info?gcode=" + NetworkMessenger.DradevoGameCode + "&mcc=" + Welmeza.DradevoManager.GetMCC() + "&lan=" + Welmeza.DradevoManager.GetCurrentLanguage();
		WWW wwwNotice = new WWW(urlNotice);
		yield return wwwNotice;
		if (wwwNotice.error == null)
		{
			JSONNode jSONNode = JSON.Parse(wwwNotice.text);
			// Fallback texts used if the notice fields cannot be read; an exception message is
			// appended to the content.
			string title = "Error";
			string content = "Error Notice";
			string url = string.Empty;
			if ("0" == jSONNode["status"].Value)
			{
				if ("-700" == jSONNode["error"]["errorCode"].Value)
				{
					ClientLoginReq();
				}
				else
				{
					try
					{
						content = jSONNode["error"]["errorType"].Value;
					}
					catch (Exception e)
					{
						content += e.Message;
					}
					// url is still empty on this path, so OK only quits.
					Singleton<GameManager>.instance.PopupManager.ShowMessageByNoneMessageCode(title, content, TableManager.GetExternalLocalizeString("OK_String_01", Util.GetLanguage()), delegate
					{
						if (!string.IsNullOrEmpty(url))
						{
							Application.OpenURL(url);
						}
						Application.Quit();
					});
				}
			}
			else if (!UrgentNoticeMarketCheck(jSONNode))
			{
				ClientLoginReq();
			}
			else
			{
				try
				{
					title = jSONNode["result"]["info"]["title"].Value;
					content = jSONNode["result"]["info"]["content"].Value;
					url = jSONNode["result"]["info"]["url"].Value;
				}
				catch (Exception e2)
				{
					content += e2.Message;
				}
				// The lambda captures url, so it opens the notice link read above, if there was
				// one, before quitting.
				Singleton<GameManager>.instance.PopupManager.ShowMessageByNoneMessageCode(title, content, TableManager.GetExternalLocalizeString("OK_String_01", Util.GetLanguage()), delegate
				{
					if (!string.IsNullOrEmpty(url))
					{
						Application.OpenURL(url);
					}
					Application.Quit();
				});
			}
			wwwNotice.Dispose();
			yield break;
		}
		Debug.LogWarning("UrgentNotice error : ");
		bool isCode = Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session");
		if (!isCode)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError(TableManager.GetExternalLocalizeString("Network_Error_String_01", Util.GetLanguage()));
		}
	}

	/// <summary>
	/// Builds the game-server client-login request with version, OS, device id, platform name and
	/// market. Market types other than PlayStore and AppStore leave the request's default market
	/// value. The stored crash log travels in the error field, and the reply is handled by
	/// ClientLoginCallback.
	/// </summary>
	private void ClientLoginReq()
	{
		WELVAVEX.EFClientLogin.Req req = new WELVAVEX.EFClientLogin.Req();
		req.appId = "YOUR_APP_ID";
		req.appSecretKey = "YOUR_APP_SECRET_KEY";
		req.clientVersion = BuildVersion.GetVersionByClientLoginReq();
		req.os = SystemInfo.operatingSystem;
		req.deviceId = SystemInfo.deviceUniqueIdentifier;
		if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.PRIVITIA)
		{
			req.platform = "privitia";
		}
		else if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			req.platform = "welmeza";
		}
		switch (Singleton<GameManager>.instance.CurMarketType)
		{
		case MARKET_TYPE.PlayStore:
			req.market = 1;
			break;
		case MARKET_TYPE.AppStore:
			req.market = 2;
			break;
		}
		req.error = Util.GetCrashLog();
		req.SetCallBack(ClientLoginCallback);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	private void ClientLoginCallback(string data)
	{
		Debug.Log("ClientLogin : " + data);
		// A flag of 1 shows the store-update popup with the server's redirect and returns without
		// setting bClientLogin, so Update never leaves the logo screen.
		WELVAVEX.EFClientLogin.Ack ack = NJson.Decode<WELVAVEX.EFClientLogin.Ack>(data);
		if (ack.flag == 1)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByDifferentClientVersion(TableManager.GetExternalLocalizeString("Need_StoreUpdate_String_01", Util.GetLanguage()), string.Empty, ack.redirect);
			return;
		}
		Singleton<GameManager>.instance.NetdataManager.SetSessionKey(ack.appSessionKey);
		Singleton<GameManager>.instance.NetdataManager.SetService(ack.service);
		Singleton<GameManager>.instance.NetdataManager.SetServerGroupVersion(ack.serverGroupVersion);
		Singleton<GameManager>.instance.NetdataManager.SetEventVersion(ack.eventVersion);
		Singleton<GameManager>.instance.NetdataManager.SetDataVersion(ack.dataVersion);
		ClientLoginEnd();
	}

	private void ClientLoginEnd()
	{
		bClientLogin = true;
	}

	private void Update()
	{
		// Nothing happens until LogoLoadTime has passed. Example with the defaults 2.5, 0.5 and
		// 0.5: at 2.75 s the first group's alpha is 1 - 0.25/0.5 = 0.5, and at 3.25 s the second
		// group's alpha is (3.25 - 2.5 - 0.5)/0.5 = 0.5. From 3.5 s the last branch runs.
		if (!(Time.time - StartTime > LogoLoadTime))
		{
			return;
		}
		// Both fade phases are limited to WELMEZA, so on other platforms control reaches the login
		// branch as soon as LogoLoadTime has passed.
		if (Time.time - StartTime < LogoLoadTime + FadeOutTime && Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			UITexture[] componentsInChildren = PriviTiaGroup.GetComponentsInChildren<UITexture>(true);
			UITexture[] array = componentsInChildren;
			foreach (UITexture uITexture in array)
			{
				uITexture.alpha = 1f - (Time.time - StartTime - LogoLoadTime) / FadeOutTime;
			}
		}
		else if (Time.time - StartTime < LogoLoadTime + FadeOutTime + FadeInTime && Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			if (PriviTiaGroup.activeSelf)
			{
				PriviTiaGroup.SetActive(false);
			}
			if (!LastdragonGroup.activeSelf)
			{
				LastdragonGroup.SetActive(true);
			}
			UITexture[] componentsInChildren2 = LastdragonGroup.GetComponentsInChildren<UITexture>(true);
			UITexture[] array2 = componentsInChildren2;
			foreach (UITexture uITexture2 in array2)
			{
				uITexture2.alpha = (Time.time - StartTime - LogoLoadTime - FadeOutTime) / FadeInTime;
			}
		}
		else if (bClientLogin && !bLoadReq)
		{
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
			{
				bLoadReq = true;
				Debug.Log("DradevoSessionManager.hasAccount : " + DradevoSessionManager.hasAccount());
				Debug.Log("Social.localUser.authenticateds : " + Social.localUser.authenticated);
				if (!bUpdatePlatformLogin)
				{
					bUpdatePlatformLogin = true;
					PlatformLogin();
				}
			}
			else
			{
				LoadNextLevel();
				bLoadReq = true;
			}
		}
	}

	/// <summary>
	/// Retries platform login from the beginning, but only while the retry prompt raised by a
	/// failure path is active.
	/// </summary>
	public void BackImageClick()
	{
		if (bInputLogin)
		{
			ResetInputLogin();
			PlatformLogin();
		}
	}

	private void SetInputLogin()
	{
		bInputLogin = true;
		// A language index past the end of strInputStrings leaves the label unchanged, while
		// bInputLogin is still set.
		int languageIndex = (int)Util.GetLanguage();
		if (languageIndex < strInputStrings.Length)
		{
			InputLabel.text = strInputStrings[languageIndex];
		}
	}

	private void ResetInputLogin()
	{
		bInputLogin = false;
		InputLabel.text = string.Empty;
	}

	/// <summary>
	/// The first call reserves the loading state (table load, then the login panel) and loads the
	/// GameLoading scene. Later calls only log and store strLog in the crash log.
	/// </summary>
	private void LoadNextLevel()
	{
		Debug.Log("LoadNextLevel : " + strLog);
		if (!bLoadFirst)
		{
			bLoadFirst = true;
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Login", UI_PANEL.LOGIN_PANEL, GameLoadingPanel.LoadType.TYPE_TABLE_LOAD);
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
		}
		else
		{
			Debug.LogWarning(" Already Call LoadNextLevel = ");
			Util.AddCrashLog("LoadNextLevel : Already Call LoadNextLevel data = " + strLog);
		}
	}

	/// <summary>
	/// An unopened session with no earlier login shows the click-wrap first and then logs in with
	/// GOOGLE_PLUS. An earlier login uses NONE. An already open session skips login and goes to
	/// ProfileInit, or to PushInit if a local user is already loaded.
	/// </summary>
	private void PlatformLogin()
	{
		strLog += "Start PlatformLogin";
		if (!DradevoSessionManager.isOpened())
		{
			strLog += "DradevoSessionManager.isOpened() is false";
			AuthType authType = AuthType.GUEST;
			if (!DradevoSessionManager.isAlreadyLogin())
			{
				authType = AuthType.GOOGLE_PLUS;
				DradevoSessionManager.ShowClickWrap(delegate
				{
					Debug.Log("WelmezaSDKLogin : " + authType);
					WelmezaSDKLogin(authType);
				});
			}
			else
			{
				authType = AuthType.NONE;
				Debug.Log("WelmezaSDKLogin : " + authType);
				WelmezaSDKLogin(authType);
			}
		}
		else
		{
			strLog += "DradevoSessionManager.isOpened() is true";
			if (DradevoUser.Instance.LocalUser == null)
			{
				ProfileInit();
			}
			else
			{
				PushInit();
			}
		}
	}

	/// <summary>
	/// After the first login attempt: OPEN or TOKEN_REISSUED goes on to ProfileInit. Codes 400,
	/// 401, 404 and -1020 to -1000 show a network error and stop. -500 asks for a guest retry, and
	/// -501, -305 and -306 ask for one only after a GOOGLE_PLUS attempt, otherwise stopping
	/// silently. -11 shows nothing, and other codes show a popup.
	/// </summary>
	private void WelmezaSDKLogin(AuthType authType)
	{
		Debug.Log("==> Login " + authType);
		strLog = strLog + "==> Login " + authType;
		bool bGuestLogin = false;
		DradevoSessionManager.Login(authType, delegate(SessionState state, DradevoException exception)
		{
			Debug.Log("<== Login :: authType =" + authType + ", state =" + state + ", exception =" + exception);
			LogoPanel logoPanel = this;
			string text = logoPanel.strLog;
			logoPanel.strLog = text + "<== Login :: authType =" + authType + ", state =" + state + ", exception =" + exception;
			if (state == SessionState.OPEN || state == SessionState.TOKEN_REISSUED)
			{
				Debug.Log("Session Open!!!");
				ProfileInit();
				return;
			}
			if (exception != null)
			{
				Debug.Log("Login Exception error :: code =" + exception.getErrorCode() + ", errorMessage =" + exception.getErrorMessage());
				LogoPanel logoPanel2 = this;
				text = logoPanel2.strLog;
				logoPanel2.strLog = text + "Login Exception error :: code =" + exception.getErrorCode() + ", errorMessage =" + exception.getErrorMessage();
				bool flag = Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session");
				if (!flag)
				{
					if (exception.getErrorCode() == 400 || exception.getErrorCode() == 401 || exception.getErrorCode() == 404 || (exception.getErrorCode() <= -1000 && exception.getErrorCode() >= -1020))
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError(exception.getErrorMessage(), "Dradevo Login Fail (" + exception.getErrorCode() + ")");
						return;
					}
					if (exception.getErrorCode() == -500)
					{
						bGuestLogin = true;
					}
					else if (exception.getErrorCode() == -501 || exception.getErrorCode() == -305 || exception.getErrorCode() == -306)
					{
						if (authType != AuthType.GOOGLE_PLUS)
						{
							return;
						}
						bGuestLogin = true;
					}
					else if (exception.getErrorCode() != -11)
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessage(exception.getErrorMessage(), "Dradevo Login Fail (" + exception.getErrorCode() + ")");
					}
				}
			}
			// Any failed GOOGLE_PLUS attempt also falls back to guest login, even without an
			// exception. authType is a captured parameter, so setting it to GUEST here is what the
			// nested callback logs.
			if (authType == AuthType.GOOGLE_PLUS || bGuestLogin)
			{
				authType = AuthType.GUEST;
				DradevoSessionManager.Login(authType, delegate(SessionState guestloginstate, DradevoException guestloginexception)
				{
					Debug.Log("<== Login :: authType =" + authType + ", state =" + guestloginstate + ", exception =" + guestloginexception);
					LogoPanel logoPanel5 = this;
					string text2 = logoPanel5.strLog;
					logoPanel5.strLog = text2 + "<== Login :: authType =" + authType + ", state =" + guestloginstate + ", exception =" + guestloginexception;
					// Only OPEN counts as success for the guest attempt. On failure the same
					// network-error codes stop the flow, and the guest-related codes show no
					// popup.
					if (guestloginstate == SessionState.OPEN)
					{
						Debug.Log("Session Open!!!");
						ProfileInit();
					}
					else
					{
						if (guestloginexception != null)
						{
							Debug.Log("Login Exception error :: code =" + guestloginexception.getErrorCode() + ", errorMessage =" + guestloginexception.getErrorMessage());
							LogoPanel logoPanel6 = this;
							text2 = logoPanel6.strLog;
							logoPanel6.strLog = text2 + "Login Exception error :: code =" + guestloginexception.getErrorCode() + ", errorMessage =" + guestloginexception.getErrorMessage();
							bool flag2 = Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session");
							if (!flag2)
							{
								if (guestloginexception.getErrorCode() == 400 || guestloginexception.getErrorCode() == 401 || guestloginexception.getErrorCode() == 404 || (guestloginexception.getErrorCode() <= -1000 && guestloginexception.getErrorCode() >= -1020))
								{
									Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError(guestloginexception.getErrorMessage(), "Dradevo Login Fail (" + guestloginexception.getErrorCode() + ")");
									return;
								}
								if (guestloginexception.getErrorCode() != -500 && guestloginexception.getErrorCode() != -501 && guestloginexception.getErrorCode() != -305 && guestloginexception.getErrorCode() != -306)
								{
									Singleton<GameManager>.instance.PopupManager.ShowMessage(guestloginexception.getErrorMessage(), "Dradevo Login Fail (" + guestloginexception.getErrorCode() + ")");
								}
							}
						}
						Debug.Log("Login::bLoadFirst state =" + bLoadFirst);
						LogoPanel logoPanel7 = this;
						text2 = logoPanel7.strLog;
						logoPanel7.strLog = text2 + "Login::bLoadFirst state =" + bLoadFirst;
						if (!bLoadFirst)
						{
							SetInputLogin();
						}
					}
				});
				return;
			}
			Debug.Log("Login::bLoadFirst state =" + bLoadFirst);
			LogoPanel logoPanel8 = this;
			string text3 = logoPanel8.strLog;
			logoPanel8.strLog = text3 + "Login::bLoadFirst state =" + bLoadFirst;
			// Failures that reach this point arm the tap-to-retry prompt unless the scene load has
			// already started.
			if (!bLoadFirst)
			{
				SetInputLogin();
			}
		});
	}

	/// <summary>
	/// Loads the signed-in user's profile. Success continues to PushInit, and failure arms the
	/// retry prompt unless loading has already begun.
	/// </summary>
	private void ProfileInit()
	{
		Debug.Log("==> Profile");
		strLog += "==> Profile";
		DradevoSessionManager.GetProfile(delegate(bool success, DradevoException exception)
		{
			Debug.Log("<== Profile : success =" + success + ", exception =" + exception);
			LogoPanel logoPanel = this;
			string text = logoPanel.strLog;
			logoPanel.strLog = text + "<== Profile : success =" + success + ", exception =" + exception;
			if (success)
			{
				Debug.Log("User Key = " + DradevoUser.Instance.LocalUser.userKey);
				PushInit();
			}
			else
			{
				if (exception != null)
				{
					Debug.Log("GetProfile Exception error :: code =" + exception.getErrorCode() + ", errorMessage =" + exception.getErrorMessage());
					LogoPanel logoPanel2 = this;
					text = logoPanel2.strLog;
					logoPanel2.strLog = text + "GetProfile Exception error :: code =" + exception.getErrorCode() + ", errorMessage =" + exception.getErrorMessage();
				}
				Debug.Log("GetProfile::bLoadFirst state =" + bLoadFirst);
				strLog = strLog + "GetProfile::bLoadFirst state =" + bLoadFirst;
				if (!bLoadFirst)
				{
					SetInputLogin();
				}
			}
		});
	}

	/// <summary>
	/// Records the push-step markers in the log and strLog, then goes straight on to InAppInit.
	/// </summary>
	private void PushInit()
	{
		Debug.Log("PushInit Start");
		strLog += "PushInit Start";
		Debug.Log("PushInit End");
		strLog += "PushInit End";
		Debug.Log("RegisterPushToken Start");
		strLog += "RegisterPushToken Start";
		Debug.Log("RegisterPushToken End");
		strLog += "RegisterPushToken End";
		InAppInit();
	}

	/// <summary>
	/// Starts billing setup keyed by the local user's key. A null user logs an error and stops, so
	/// neither the scene load nor the retry prompt happens. Either billing outcome only sets
	/// IsInAppInitSucceed, so the scene still loads when setup fails.
	/// </summary>
	private void InAppInit()
	{
		Welmeza.LocalUser localUser = DradevoUser.Instance.LocalUser;
		if (localUser == null)
		{
			Debug.LogError("DradevoUser.Instance.LocalUser is null!!");
			return;
		}
		string text = localUser.userKey.ToString();
		Debug.Log("user Key2 = " + text);
		Debug.Log("==> InAppInit");
		strLog += "==> InAppInit";
		Welmeza.Billing.DradevoInAppManager.StartSetup(text, delegate(bool InAppSuccess, DradevoException InAppException)
		{
			Debug.Log("<== InAppInit :: InAppSuccess =" + InAppSuccess + ", InAppException =" + InAppException);
			LogoPanel logoPanel = this;
			string text2 = logoPanel.strLog;
			logoPanel.strLog = text2 + "<== InAppInit :: InAppSuccess =" + InAppSuccess + ", InAppException =" + InAppException;
			if (InAppSuccess)
			{
				Singleton<GameManager>.instance.IsInAppInitSucceed = true;
				Debug.Log("Success Start Billing Service");
			}
			else
			{
				if (InAppException != null)
				{
					Debug.Log("InAppException error :: code =" + InAppException.getErrorCode() + ", errorMessage =" + InAppException.getErrorMessage());
				}
				Singleton<GameManager>.instance.IsInAppInitSucceed = false;
			}
			LDStatsCollector.CollectStats("Dradevo_Login", string.Empty);
			LoadNextLevel();
		});
		// These markers are added when StartSetup returns, which need not be after its callback
		// has run.
		Debug.Log("IAP StartSetup End");
		strLog += "IAP StartSetup End";
	}

	/// <summary>
	/// Once platform login has started, Escape hides the Dradevo start screen, shows the ending
	/// popup and arms the retry prompt, so tapping the background restarts PlatformLogin.
	/// </summary>
	public override void OnEscape()
	{
		base.OnEscape();
		if (bUpdatePlatformLogin)
		{
			DradevoSessionManager.HideDradevoStart();
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL);
			SetInputLogin();
		}
	}
}
