/*
 * Acts as the app's persistent root object. Initialize builds each subsystem manager, keeps the
 * object alive across scene loads, and exposes the managers through read-only properties that
 * other code reaches via Singleton<GameManager>.instance. Update drives the network manager and
 * time modulator every frame. A coroutine started in Start, which restarts itself, handles the
 * once-per-second work. Native events from DradevoManager arrive at OnCallback_PipeEvent. On quit,
 * DestroyObjects clears and nulls the managers and releases resources, bundles and tables, and the
 * null checks in Update keep it from touching them afterwards.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using Welmeza;
using SimpleJSON;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksums;

public class GameManager : Singleton<GameManager>
{
	/// <summary>
	/// Each manager field is assigned in Initialize and set back to null in DestroyObjects; the
	/// properties below only read them.
	/// </summary>
	private AppStateManager appStateManager = null;
	private UIManager uiManager = null;
	private UIDirectionManager uiDirectionManager = null;
	private SceneManager sceneManager = null;
	private PopupManager popupManager = null;
	private LDNetworkManager networkManager = null;
	private ChatManager chatManager = null;
	private LDRepository ldRepository = null;
	private NetDataManager netDataManager = null;
	private GameDataManager gamedataManager = null;
	private OptionManager optionManager = null;
	private QuestManager questManager = null;
	private MailManager mailManager = null;
	private AchievementManager achievementManager = null;
	private TutorialManager tutorialManager = null;
	private PluginManager pluginManager = null;
	private EventManager eventManager = null;
	private PoolMgr ldPoolManager = null;
	private LDResourcePoolManager ldResourcePoolManager = null;
	private ApplicationManager applicationManager = null;
	private TimeModulator kTimeModulator = null;
	private InductionPaymentManager kInductionPaymentManager = null;

	// For Output unique ID
	public static int RandomValue = 0;

	public SDK_PLATFORM_TYPE CurPlatformType = SDK_PLATFORM_TYPE.WELMEZA;
	public MARKET_TYPE CurMarketType = MARKET_TYPE.PlayStore; // 현재 앱의 마켓타입
	public SERVER_TYPE CurServerType = SERVER_TYPE.ALPHA;
	public LANGUAGE_TYPE CurLanguageType = LANGUAGE_TYPE.KOR;
	public bool bGlobalLanguage = false;	// 현재 DradevoLanguage 설정이 전역 설정인지 (true : 글로벌 언어 false : 국내 언어)

	/// <summary>
	/// Set to false in both Initialize and DestroyObjects; nothing in this class sets it to true.
	/// </summary>
	public bool IsInAppInitSucceed = false;
	public bool bBundleLoad = false;

	public bool bPassGoogleLogo = false;

	[HideInInspector]
	public static bool bTryLogout = false;
	public bool bPassUrgentNotice = false;
	public static bool bGameCenterLoginTry = false;

	/// <summary>
	/// FrameRate를 고정해주는 변수
	/// </summary>
	public int iFixedFrameRate = 30;

	/// <summary>
	///  게임 컨디션 
	/// </summary>
	public GameCondition CurrentGameCondition;

	/// <summary>
	/// Each value is a single bit, so conditions can be OR-ed together into CurrentGameCondition
	/// and tested as a mask by CheckCondition.
	/// </summary>
	public enum GameCondition
	{
		CONDITION_SHOW_LOG = 0x00000001,
		CONDITION_SHOW_CHARACTER_STAT = 0x00000002,
		CONDITION_AUTO_CLEAR_LINK = 0x00000004,
	}

	/// <summary>
	/// UIManager.UISoundList indices of the bingo board; the values are UISound's.
	/// </summary>
	public enum UI_SOUND_LIST { SLOT_RESULT = UISound.GetReward, SHOP_ITEM = UISound.Buy_Reward, BINGO_SLOT = UISound.Ring, BINGO_SLOT_RESULT = UISound.GetReward, BINGO_CHANGE = UISound.Ring }

	/// <summary>
	/// True from Initialize until OnApplicationQuit begins teardown.
	/// </summary>
	public static bool bLive = false;

	#region property

	public AppStateManager AppStateManager { get { return appStateManager; } }
	public UIManager UIManager { get { return uiManager; } }
	public UIDirectionManager UIDirectionManager { get { return uiDirectionManager; } }
	public SceneManager SceneManager { get { return sceneManager; } }
	public PopupManager PopupManager { get { return popupManager; } }
	public LDNetworkManager NetworkManager { get { return networkManager; } }
	public ChatManager ChatManager { get { return chatManager; } }
	public LDRepository LDRepository { get { return ldRepository; } }
	public NetDataManager NetdataManager { get { return netDataManager; } }
	public GameDataManager GamedataManager { get { return gamedataManager; } }
	public OptionManager OptionManager { get { return optionManager; } }
	public QuestManager QuestManager { get { return questManager; } }
	public MailManager MailManager { get { return mailManager; } }
	public AchievementManager AchievementManager { get { return achievementManager; } }
	public TutorialManager TutorialManager { get { return tutorialManager; } }
	public PluginManager PluginManager { get { return pluginManager; } }
	public EventManager EventManager { get { return eventManager; } }
	public PoolMgr LDPoolManager { get { return ldPoolManager; } }
	public LDResourcePoolManager LDResourcePoolManager { get { return ldResourcePoolManager; } }
	public ApplicationManager ApplicationManager { get { return applicationManager; } }
	public TimeModulator timeModulator { get { return kTimeModulator; } }
	public InductionPaymentManager inductionPaymentManager { get { return kInductionPaymentManager; } }

	#endregion //For property

	/// <summary>
	/// 해당 게임 컨디션이 사용되고 있는지 체크하는 메서드
	/// </summary>
	/// <param name="CheckCondition">사용유무를 확인할 게임 컨디션</param>
	public bool CheckCondition(GameCondition CheckCondition)
	{
		// Passes only when every bit of the argument is set. With CurrentGameCondition = 0x5
		// (SHOW_LOG | AUTO_CLEAR_LINK), checking 0x1 gives 0x5 & 0x1 = 0x1, which is true, while
		// checking 0x2 gives 0, which is false. A zero mask always passes.
		return (CurrentGameCondition & CheckCondition) == CheckCondition;
	}

	#region Dradevo
	/// <summary>
	/// Handles native events forwarded by DradevoManager; the payload is JSON whose
	/// "result.eventKey" selects the branch, and unknown keys are ignored.
	/// </summary>
	public void OnCallback_PipeEvent(string strEventKey)
	{
		Debug.LogWarning("OnCallback_PipeEvent::strEventKey: " + strEventKey);
		// The key is read from a nested object, e.g. {"result":{"eventKey":"Withdraw"}} takes the
		// withdrawal branch.
		JSONNode result = JSONNode.Parse(strEventKey);
		JSONNode eventResult = result["result"];
		string eventKey = (string)eventResult["eventKey"];

		// Both spellings send the same withdrawal request to the game server. Only when the server
		// answers does the callback show the confirmation popup; closing it zeroes the stored
		// GooglePGSLogin pref and loads the "ReStart" scene.
		if (eventKey == "OnWithdraw" || eventKey == "Withdraw")
		{
			WELVAVEX.EFUserWithDraw.Req reqWithDraw = new WELVAVEX.EFUserWithDraw.Req();
			reqWithDraw.SetCallBack(delegate (string obj)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Game_Drop_Out_Ok", delegate ()
				{
					PlayerPrefs.SetInt("GooglePGSLogin", 0);
					Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
				}, true);
			});
			Singleton<GameManager>.instance.NetworkManager.Send(global::NetworkManager.HTTPServerType.ServerType_Game, reqWithDraw, false);
		}
		else if (eventKey == "OnChangedEmailPassword")
		{
			#region [Process Log-out]
			// A password or email change reported by the native side ends the session through the
			// shared logout helper.
			Util.DradevoLogout(true);
			#endregion [END OF Process Log-out]
		}
		else if (eventKey == "SIGN_OUT")
		{
			Debug.Log("=================> KB LOG ##001");

			Debug.Log("=================> KB LOG ##002");
		}
		else if (eventKey == "OnPromotionEvent")
		{
			// Only sets a flag here; the promotion item is handled later by whatever reads
			// DradevoWrapper.bReservePromotionItem.
			DradevoWrapper.bReservePromotionItem = true;
		}
		else if (eventKey == "OnClosedMain")
		{
		}
	}
	#endregion

	public override void Initialize()
	{
		//Initialize
		bLive = true;
		bTryLogout = false;
		bNeverCreate = true;

		SetRenderFramerate(iFixedFrameRate);

		// Keeps the device screen from dimming or sleeping while the game runs.
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

		CurLanguageType = Util.GetLanguage();

		if( Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			LDNotiManager.RemoveAllBadge();

			#region [Get-Dradevo-Event]
			// The native event handler is registered only on the WELMEZA platform, so
			// OnCallback_PipeEvent never fires on other platforms.
			DradevoManager.Instance.onHandleNativeEvent = this.OnCallback_PipeEvent;
			#endregion [END OF Get-Dradevo-Event]
		}


		// The object, and with it the UIManager and UIDirectionManager components attached to it,
		// survives scene loads.
		DontDestroyOnLoad(gameObject);

		appStateManager = new AppStateManager();

		// The int overload of Range excludes the upper bound, so the value is 0 to 99.
		RandomValue = UnityEngine.Random.Range(0, 100);

		// UIManager is expected to be on this object already; UIDirectionManager is added only if
		// it is missing, so a second component is never created.
		uiManager = this.GetComponent<UIManager>();
		if (this.gameObject.GetComponent<UIDirectionManager>() == null)
			uiDirectionManager = this.gameObject.AddComponent<UIDirectionManager>();
		else
			uiDirectionManager = this.gameObject.GetComponent<UIDirectionManager>();

		// Log printing is on only when the inspector-set condition mask has the SHOW_LOG bit, and
		// it is decided before the managers below are built.
		Debug.IsPrintLog = CheckCondition(GameCondition.CONDITION_SHOW_LOG);

		// Managers with an Init or load method are initialized right after construction; the
		// others are only constructed here.
		sceneManager = new SceneManager();
		popupManager = new PopupManager();
		networkManager = new LDNetworkManager();
		networkManager.Init();

		ldRepository = new LDRepository();
		ldRepository.Init();

		netDataManager = new NetDataManager();
		netDataManager.Init();
		chatManager = new ChatManager();
		chatManager.Init();

		gamedataManager = new GameDataManager();
		gamedataManager.Init();

		optionManager = new OptionManager();
		optionManager.LoadEnvironmentSetting();

		questManager = new QuestManager();

		mailManager = new MailManager();
		achievementManager = new AchievementManager();

		tutorialManager = new TutorialManager();

		pluginManager = new PluginManager();

		eventManager = new EventManager();

		ldPoolManager = new PoolMgr();

		ldResourcePoolManager = new LDResourcePoolManager();

		applicationManager = new ApplicationManager();

		kTimeModulator = new TimeModulator();
		kTimeModulator.Reset();

		kInductionPaymentManager = new InductionPaymentManager();

		kTimeModulator.CreateScaleLayer("InGame_Projectile", 1.0f, 0.0f, true);

		IsInAppInitSucceed = false;

        // Starts the game at normal speed whatever scale was in effect before.
        Time.timeScale = 1.0f;
	}

	private void Start()
	{		
		#region [Get-Kochava-Attribution]
		// The registered static callback only logs the attribution data it receives.
		Kochava.AttributionCallback callback = new Kochava.AttributionCallback(AttributionCallback);
		Kochava.SetAttributionCallback (callback);
		#endregion [END OF Get-Kochava-Attribution]

		// Started by name so that the coroutine can start its next run under the same name.
		StartCoroutine("UpdatePerSecond");

	}

	#region [Method] SetRenderFramerate( int iSetFramerate )

	/// <summary>
	/// Static, so the frame-rate cap can be changed from anywhere; it sets Unity's target frame
	/// rate for the whole application.
	/// </summary>
	public static void SetRenderFramerate( int iSetFramerate )
	{
		Application.targetFrameRate = iSetFramerate;
	}
	#endregion

	/// <summary>
	/// 1초마다 불려지는 코루틴, 1초마다 해주어야할 작업을 여기에서 관리합니다.
	/// </summary>
	private IEnumerator UpdatePerSecond()
	{
		// The wait comes first, so the first tick lands about one second after Start.
		yield return new WaitForSeconds(1.0f);

		//EventManager에 OnPerSecond를 보내줍니다.
		eventManager.UpdatePerSecond();

		networkManager.CheckResetDate();

		// Instead of looping, each run starts a fresh copy of itself and then ends, so the work
		// repeats about once per second for as long as this object can run coroutines.
		StartCoroutine("UpdatePerSecond");
	}

	/// <summary>
	/// Bundle Error시 OpenURL
	/// </summary>
	public void OnBundleError( string strError )
	{
		// The error is written to the crash log before any popup is shown.
		Util.AddCrashLog(Variable.GetString(new string[] { "OnBundleError : ", strError }));

		#region [Bundle Error]
		// Matching on the error text selects the low-storage message; every other bundle error
		// shows the generic bundle-load message.
		if (strError.Contains("Not enough empty space"))
			Singleton<GameManager>.instance.PopupManager.ShowMessage(TableManager.GetExternalLocalizeString("Need_Space_Alert_String_01", Util.GetLanguage()), String.Empty);
		else
			Singleton<GameManager>.instance.popupManager.ShowMessageByCode("Error_Bundle_Load", (object[])null, null, null, true);	// Bundle Version이 낮아 다운로드실패하였습니다. 재접속 해주십시오.
		#endregion
	}

	private void Update()
	{
		// Both per-frame updates are skipped once DestroyObjects has nulled the managers.
		if( networkManager != null )
		{
			networkManager.Update();
		}

		if (kTimeModulator != null)
		{
			kTimeModulator.Update();
		}		
	}

	/// <summary>
	/// Clears cached resources, repository data and tables and rereads the language, but keeps the
	/// manager objects in place, unlike DestroyObjects.
	/// </summary>
	public void Reset()
	{
		CurLanguageType = Util.GetLanguage();

		LDResourceManager.Clear();

		ldRepository.Clear();

		TableManager.Clear();
	}

	/// <summary>
	/// bLive goes false before teardown, and the base singleton quit logic runs last.
	/// </summary>
	public override void OnApplicationQuit()
	{

		bLive = false;

		DestroyObjects( );
		base.OnApplicationQuit();
	}

	/// <summary>
	/// Only pausing is handled: the messenger's socket is cleared, and resuming does nothing here.
	/// </summary>
	public void OnApplicationPause(bool bPause)
	{
		if (bPause)
		{
			if (networkManager != null)
			{
				if (networkManager.networkMessenger != null)
				{
					networkManager.networkMessenger.SocketClear();
				}
			}
		}
	}

	/// <summary>
	/// Expects Initialize to have run, because the managers are dereferenced without checks. Each
	/// manager with a Clear or ClearPool method is emptied before its field is nulled, and the rest
	/// are simply dropped. Shared resources, bundles and tables are released after that.
	/// </summary>
	public virtual void DestroyObjects( )
	{
		gamedataManager.Clear();
		gamedataManager = null;
		netDataManager.Clear();
		netDataManager = null;
		networkManager.Clear();
		networkManager = null;
		chatManager.Clear ();
		chatManager = null;
		ldRepository.Clear();
		ldRepository = null;
		appStateManager = null;
		uiManager = null;
		uiDirectionManager = null;
		kTimeModulator.Clear();
		kTimeModulator = null;
		sceneManager = null;
		optionManager = null;
		questManager.Clear( );
		questManager = null;
		mailManager = null;
		achievementManager = null;
		tutorialManager = null;
		pluginManager = null;
		eventManager = null;
		ldPoolManager.ClearPool( );
		ldPoolManager = null;
		ldResourcePoolManager.ClearPool( );
		ldResourcePoolManager = null;
		applicationManager = null;
		kInductionPaymentManager = null;
	
		LDResourceManager.Clear();
		// Bundles are unloaded only when a BundleManager instance already exists.
		if (Singleton<BundleManager>.HasReferences())
		{
			Singleton<BundleManager>.instance.UnloadBundles(true, true);
		}

		TableManager.Clear();

		IsInAppInitSucceed = false;
	}

	#region [Callback] : SetAttributionCallback
	private static void AttributionCallback( string data)
	{
		Debug.Log("Attribution Data " + data);
	}
	#endregion
}
