/*
 * Opens, stacks and closes NGUI panels for the whole UI and holds the helpers that act on them.
 * ShowPanel resolves a panel id through panelTable, has LoadPanel instantiate the prefab under
 * UIRoot, records it in activePanel and places it on z and NGUI depth by its PANEL_TYPE through
 * GetLastPanelDepth, ComparePanel and RefreshPanelDepth, then fires the show delegates. HidePanel
 * and HideAllPanel close panels, and closing a popup can release the next entry of a reserved
 * popup queue that ShowPopupPanel fills while another popup is open. Update routes
 * Escape/Backspace to the topmost panel of each layer, counts down delayed show requests and
 * sweeps tooltips whose anchor was destroyed. The remaining members share this state: tooltip
 * placement, sprite lookup across atlas lists, currency labels recolored on an EventListener
 * callback, badges and effects, quick navigation, and server round trips whose callbacks open
 * friend, guild and visit panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WELVAVEX;
using System;

//==============================================================//
// 개발자 전용. 아무나 추가하지 말 것.
//==============================================================//

public class UIManager : MonoBehaviour 
{	
	#region Const
	/// <summary>
	/// Step along z between stacked panels: each new panel is placed this far beyond the deepest
	/// panel of its layer or below, and its NGUI depth is set to the negated z.
	/// </summary>
	public const float PANEL_INTERVAL = -1000f;
	#endregion

	#region publicVariable
	/// <summary>
	/// Maps each open panel id to its instantiated root. An entry can outlive its object: a
	/// destroyed GameObject compares equal to null under Unity's ==, so GetPanel checks the value
	/// as well as the key, and LoadPanel and HideAllPanel drop such stale entries.
	/// </summary>
	public Dictionary<UI_PANEL, GameObject> activePanel = new Dictionary<UI_PANEL, GameObject>();
	private GameObject mUIRoot = null;
	/// <summary>
	/// Found by name on first use and cached; if the cached root is destroyed it compares null and
	/// the next access searches again. Yields null when no object named UIRoot exists.
	/// </summary>
	public GameObject UIRoot { get { if (mUIRoot == null) {mUIRoot = GameObject.Find("UIRoot");} return mUIRoot; } }
	private UICamera muiCamera = null;
	/// <summary>
	/// Resolved lazily from the child named UICamera under UIRoot and cached the same way, so
	/// UIRoot has to exist by the first access.
	/// </summary>
	public UICamera uiCamera { get { if (muiCamera == null) {muiCamera = UIRoot.transform.Find("UICamera").GetComponent<UICamera>();} return muiCamera; } }

	/// <summary>
	/// Id of the current PAGE or NOT_STACK_PAGE panel, set by ShowPanel when such a panel opens or
	/// is shown again; Escape falls back to it through GetCurPagePanel when no higher layer takes
	/// the key.
	/// </summary>
	public UI_PANEL curPagePanel;

	/// <summary>
	/// Read by HidePanel: a value of 1 becomes 2 when the friend main panel (for guildNewLabel, the
	/// guild main panel) is hidden; other values are left as they are.
	/// </summary>
	[HideInInspector]
	public int friendNewLabel;
	[HideInInspector]
	public int guildNewLabel;

	/// <summary>
	/// Raised by HidePanel after the panel is hidden and after any reserved popup it released has
	/// been shown.
	/// </summary>
	public delegate void _OnHidePanel (UI_PANEL panelType);
	public _OnHidePanel OnHidePanel;

	/// <summary>
	/// Both show delegates fire from ShowPanel, for a fresh load and for a panel that was already
	/// open, but not when loading fails.
	/// </summary>
	public delegate void _OnShowPanel (BasePanel.PANEL_TYPE panelType);
	public _OnShowPanel OnShowPanel;

	public delegate void _OnShowPanelDeatil (BasePanel.PANEL_TYPE panelType, UI_PANEL panel);
	public _OnShowPanelDeatil OnShowPanelDeatil;

	/// <summary>
	/// Entry of the reserved popup queue: the panel id and the raw relay value, wrapped into a
	/// BaseUIRelayData only when HidePanel finally shows it.
	/// </summary>
	public class PopupOpenInfo
	{
		public UI_PANEL panel;
		public System.Object Datas;

		public PopupOpenInfo() { }

		public PopupOpenInfo(UI_PANEL newPanel, System.Object NewDatas)
		{
			panel = newPanel;
			Datas = NewDatas;
		}
	}

	/// <summary>
	/// Queried through UIReserveActionCheck.
	/// </summary>
	public delegate bool _ReserveAction ();
	public _ReserveAction ReserveAction;


	public List<AudioClip> UISoundList = new List<AudioClip>(); 	//UISOund 리스트

	#endregion

	#region Variable
	/// <summary>
	/// atlasList is filled per context by AddAtlasFromPath and emptied by ClearAtlasList;
	/// buildatlasList is filled from Resources/BuildAtlas in Awake and is not cleared anywhere in
	/// this class. The icon setters search buildatlasList before atlasList.
	/// </summary>
	public List<UIAtlas> atlasList = new List<UIAtlas>();
	public List<UIAtlas> buildatlasList = new List<UIAtlas>();
	/// <summary>
	/// Id-to-Resources-path tables filled in Awake with Dictionary.Add, so each id may appear only
	/// once; a repeated id throws ArgumentException and stops the rest of Awake.
	/// </summary>
	Dictionary<UI_PANEL, string> panelTable = new Dictionary<UI_PANEL, string>();
	Dictionary<UI_OBJECT, string> ObjPathTable = new Dictionary<UI_OBJECT, string>();
	/// <summary>
	/// Time.time of the last tooltip sweep in Update, which keeps that sweep to at most once a
	/// second.
	/// </summary>
	private float LastUpdateTime = 0;
	
	/// <summary>
	/// Relay data history of page panels. In this class its entries are only filtered, updated and
	/// read.
	/// </summary>
	public Stack<BaseUIRelayData> pagePanelStack = new Stack<BaseUIRelayData>();

	/// <summary>
	/// Prefabs for the badge added by AddNewObj and the pointer added by AddPointObj; both need a
	/// UIPanel on their root, whose depth those methods set.
	/// </summary>
	public GameObject NewObj = null;
	public GameObject PointObj = null;
	/// <summary>
	/// Effect prefabs picked at random by AddJewelEffect; it starts null, so it has to be assigned
	/// and non-empty before that method runs.
	/// </summary>
	public List<GameObject> JewelEffectList = null;
	/// <summary>
	/// Labels tracked for affordability coloring; entries whose label was destroyed are purged on
	/// the next UpdateCurrencyCountLabel.
	/// </summary>
	public List<CurrencyLabel> checkCurrencyLabelList = new List<CurrencyLabel>();

	/// <summary>
	/// Panels waiting out a show delay, filled by the four-argument ShowPanel and advanced by
	/// Update every frame.
	/// </summary>
	public List<ReservedDelayPanel> ltReservedDelayPanels = new List<ReservedDelayPanel>();
	#endregion

	#region saveNextScenePanel
	/// <summary>
	/// Relay data captured by SaveNextScenePanel, replayed and then cleared by LoadNextScenePanel.
	/// </summary>
	public List<BaseUIRelayData> saveNextScenePanelList = new List<BaseUIRelayData>();
	#endregion

	#region Evolution
	/// <summary>
	/// Character groups collected by AddEvolutionCharacter, without duplicates; cleared when the
	/// stage entry team-set panel is hidden.
	/// </summary>
	[HideInInspector]
	public List<int> evolutionCharacterGroupList = new List<int>();
	#endregion

	#region newSpirit
	[HideInInspector]
	public List<long> newSpiritList = new List<long>();
	#endregion

	#region ReserveCenter
	/// <summary>
	/// Popups deferred by ShowPopupPanel while another popup is open, re-sorted with
	/// ComparePopupPanel on each insert; HidePanel shows them one at a time from index 0.
	/// </summary>
	private List<PopupOpenInfo> ReservePopupList = new List<PopupOpenInfo> () ;
	#endregion
	
	#region Awake/OnDestroy/Update
	/// <summary>
	/// The id tables must be filled before any ShowPanel or LoadUIObj call. UpdateAccInfo is
	/// registered with EventListener here and removed in OnDestroy, so tracked currency labels are
	/// re-evaluated whenever that event fires.
	/// </summary>
	void Awake()
	{
		InitPanel ();
		InitObjResource ();
		InitIconAtlas ();
		EventListener.RegistEvent (UpdateAccInfo);
	}
	
	void OnDestroy()
	{
		EventListener.RemoveEvent (UpdateAccInfo);
	}

	/// <summary>
	/// Runs three independent jobs each frame: a once-a-second sweep of tooltips with dead anchors,
	/// Escape/Backspace routing, and the delayed panel countdown.
	/// </summary>
	void Update ()
	{
		if (Time.time - LastUpdateTime > 1)
		{
			LastUpdateTime = Time.time;
			// Only the first dead anchor found is removed, and the loop breaks at once because
			// HideToolTip removes from TooltipList, which may not change while it is enumerated;
			// with three dead anchors the sweep needs three seconds to clear them all.
			foreach (Transform transform in TooltipList.Keys)
			{
				if(transform == null)
				{
					HideToolTip(transform);
					break;
				}
			}
		}

		// Both keys are handled the same. At most one handler takes each press, tried from the
		// highest layer down, and within a layer the panel with the largest UIPanel depth gets
		// OnEscape.
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Backspace))
		{
			// An indicator or input-block panel swallows the key entirely, so nothing behind a
			// loading state can be closed.
			if (GetPanel(UI_PANEL.INDICATOR_PANEL) != null ||GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) != null)
			{//로딩중인 상황
				return;
			}
			else if(CheckTooltipEscape())
			{
				return;
			}
			else
			{
				// Order from here: ending popup, then indicator (GetIndicatorPanel skips the daily
				// quest notification panel), then popup, then sub pages, then the current page.
				GameObject endingPopupPanel = GetEndingPopupPanel ();
				if (endingPopupPanel != null) {
					endingPopupPanel.GetComponent<BasePanel> ().OnEscape ();
				} else {
					GameObject indicatorPanel = GetIndicatorPanel ();
					if (indicatorPanel != null) {
						indicatorPanel.GetComponent<BasePanel> ().OnEscape ();
					} else {
						GameObject popupPanel = GetPopupPanel ();
						if (popupPanel != null) {
							popupPanel.GetComponent<BasePanel> ().OnEscape ();
						} else {
							// Sub pages other than the asset and auto-play panels come first; the
							// following call, with no exclusions, lets those two take the key only
							// when no other sub page is open.
							GameObject subPagePanel = GetSubPagePanel (UI_PANEL.ASSET_PANEL, UI_PANEL.AUTO_PLAY_PANEL);
							if (subPagePanel != null) {
								subPagePanel.GetComponent<BasePanel> ().OnEscape ();
							} else {
								GameObject subPagePanel2 = GetSubPagePanel ();
								if (subPagePanel2 != null) {
									subPagePanel2.GetComponent<BasePanel> ().OnEscape ();
								} else {
									GameObject curPagePanel = GetCurPagePanel ();
									if (curPagePanel != null) {
										curPagePanel.GetComponent<BasePanel> ().OnEscape ();
									}
								}
							}
						}
					}
				}
			}
		}
		
		

		// Iterates over a copy so finished entries can be removed from the list inside the loop.
		// Example: fShowDelay 0.5 at 60 fps accumulates about 0.0167 a frame and fires on roughly
		// the 30th frame.
		foreach (ReservedDelayPanel kReservedDelayPanel in ltReservedDelayPanels.ToArray())
		{
			kReservedDelayPanel.fAccumTime += Time.deltaTime;
			if(kReservedDelayPanel.fShowDelay <= kReservedDelayPanel.fAccumTime)
			{
				// The relay data is rebuilt from the stored id and argument; the callback receives
				// the shown root, or null if loading failed.
				GameObject kResultObject = ShowPanel(kReservedDelayPanel.enPanel, new BaseUIRelayData(kReservedDelayPanel.enPanel, kReservedDelayPanel.kArgument));
				if(kReservedDelayPanel.kResultCallback != null)
				{
					kReservedDelayPanel.kResultCallback(kResultObject);
				}

				kReservedDelayPanel.Clear();
				ltReservedDelayPanels.Remove(kReservedDelayPanel);
			}
		}
	}
	#endregion

	#region Init Function
	/// <summary>
	/// Registers the Resources path of each panel prefab by id. LoadPanel skips ids absent from
	/// this table, so ShowPanel returns null for them; the path is handed to
	/// ResourceManager.LoadPrefap.
	/// </summary>
	void InitPanel()
	{
		//로그인
		panelTable.Add (UI_PANEL.LOGIN_PANEL, "UI/LoginPanel");
		panelTable.Add (UI_PANEL.TEST_PANEL, "UI/TestPanel");
		panelTable.Add (UI_PANEL.TEST_PANEL_2, "UI/TestPanel2");

		//공통 패널
		panelTable.Add (UI_PANEL.MAIN_PANEL, "UI/MainPanel");
		panelTable.Add (UI_PANEL.ASSET_PANEL, "UI/AssetPanel");

		panelTable.Add (UI_PANEL.CHARACTER_LIST_PANEL, "UI/CharacterListPanel");
		panelTable.Add (UI_PANEL.INVEN_PANEL, "UI/InvenPanel");
		panelTable.Add (UI_PANEL.STAGE_MAP_PANEL, "UI/StagePanel");
		panelTable.Add (UI_PANEL.STAGE_MAP_ENTER_PAENL, "UI/StageMapEnterPanel");
		panelTable.Add (UI_PANEL.POPUP_PANEL, "UI/PopupPanel");

		//인게임
		panelTable.Add (UI_PANEL.BASE_GAME_PANEL, "UI/InGame/BaseGamePanel");
		panelTable.Add (UI_PANEL.PAUSE_PANEL, "UI/InGame/PausePanel");

		//인디게이터
		panelTable.Add (UI_PANEL.INDICATOR_PANEL, "UI/IndicatorPanel");

		//VIP
		panelTable.Add (UI_PANEL.VIP_INFO_PANEL, "UI/VipInfoPanel");

		//결과창
		panelTable.Add (UI_PANEL.RESULT_PANEL, "UI/Result/ResultPanel");
		panelTable.Add (UI_PANEL.STAGE_FAIL_PANEL, "UI/Result/StageFailPanel");
		panelTable.Add (UI_PANEL.NORMAL_CONTINUE_PANEL, "UI/Result/NormalContinuePanel");
		panelTable.Add (UI_PANEL.SKIP_RESULT_PANEL, "UI/Result/SkipResultPanel");
		panelTable.Add (UI_PANEL.SKIP_RESULT_ONE_PANEL, "UI/Result/SkipResultOnePanel");
		panelTable.Add (UI_PANEL.SKIP_VICTORY_PANEL, "UI/Result/SkipVictoryPanel");

		//치트 모드 승급 넘기기 패널
		panelTable.Add (UI_PANEL.CHEAT_PANEL, "UI/CheatPanel");

		//레벨업 UI
		panelTable.Add (UI_PANEL.ACCOUNT_LEVELUP_PANEL, "UI/AccountLevelUpPanel");
		
		//계정 정보
		panelTable.Add (UI_PANEL.ACCOUNT_INFO_PANEL, "UI/AccountInfoPanel");
		panelTable.Add (UI_PANEL.NICKNAME_CHANGE_PANEL, "UI/NicknameChangePanel");
		panelTable.Add (UI_PANEL.ACCOUNT_IMG_SELECT_PANEL, "UI/AccountImgSelectPanel");

		//단련
		panelTable.Add (UI_PANEL.TRAINING_PANEL, "UI/Training/TrainingPanel_N");

		//팀 선택 패널
		panelTable.Add (UI_PANEL.TEAM_SELECT_PANEL, "UI/TeamSelectPanel");
		
		//단련슬롯 확장
		panelTable.Add (UI_PANEL.TRAINING_SLOT_UPGRADE_PANEL, "UI/TrainingSlotUpgradePanel");

		//게임 로딩 패널
		panelTable.Add (UI_PANEL.GAME_LOADING_PANEL, "UI/GameLoadingPanel");

		//보상 패널
		panelTable.Add (UI_PANEL.COMMON_REWARD_PANEL, "UI/Common_RewardPanel");

		//옵션
		panelTable.Add (UI_PANEL.OPTION_PANEL, "UI/OptionPanel");

		//영웅의탑 맵
		panelTable.Add (UI_PANEL.HEROES_TOWER_MAP_PANEL, "UI/HeroesTowerMapPanel");

		//불멸의 성전
		panelTable.Add (UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL, "UI/ImmortalTempleMapPanel");
		panelTable.Add (UI_PANEL.IMMORTAL_RANK_PANEL, "UI/ImmortalRankPanel");
		panelTable.Add (UI_PANEL.IMMORTAL_JUMP_PANEL, "UI/ImmortalJumpPanel");
		panelTable.Add (UI_PANEL.IMMORTAL_REWARD_PANEL, "UI/ImmortalRewardPanel");

		//영웅의탑 인게임
		panelTable.Add (UI_PANEL.HEROES_TOWER_PANEL, "UI/HeroesTowerPanel");

		//영웅의탑 결과
		panelTable.Add (UI_PANEL.HEROES_TOWER_TODAY_PANEL, "UI/HeroesTowerTodayInfoPanel");
		
		//퀘스트
		panelTable.Add (UI_PANEL.QUEST_PANEL, "UI/QuestPanel");
		
		//상점
		panelTable.Add (UI_PANEL.SHOP_PANEL, "UI/ShopPanel");
		
		//할인상점
		panelTable.Add (UI_PANEL.SALE_SHOP_PANEL, "UI/SaleShopPanel");
		
		//상자보기
		panelTable.Add (UI_PANEL.BOX_LIST_PANEL, "UI/BoxListPanel");
		
		//골드상점
		panelTable.Add (UI_PANEL.GOLD_SHOP_PANEL, "UI/GoldShopPanel");
		
		//스태미나 구매
		panelTable.Add (UI_PANEL.ENERGY_SHOP_PANEL, "UI/EnergyShopPanel");

		//신전입장권 구매
		panelTable.Add (UI_PANEL.SANCTUN_TICKET_SHOP_PANEL, "UI/SanctumTicketShopPanel");

		//스태미나 Tip창
		panelTable.Add (UI_PANEL.ENERGY_TIP_PANEL, "UI/EnergyTipPanel");
		
		//일일퀘스트
		panelTable.Add (UI_PANEL.DAILY_QUEST_PANEL, "UI/DailyQuestPanel");
		
		//메일
		panelTable.Add (UI_PANEL.MAIL_PANEL, "UI/MailPanel");
		panelTable.Add (UI_PANEL.MAIL_WRITE_PANEL, "UI/MailWritePanel");
		panelTable.Add (UI_PANEL.MAIL_READ_PANEL, "UI/MailReadPanel");
		
		//업적
		panelTable.Add (UI_PANEL.ACHIEVEMENT_PANEL, "UI/AchievementPanel");
		
		//유저검색
		panelTable.Add (UI_PANEL.FIND_USER_PANEL, "UI/FindUserPanel");
		
		//업적 달성 패널
		panelTable.Add (UI_PANEL.ACHIEVEMENT_COMPLETE_PANEL, "UI/AchievementCompletePanel");
		
		//업적 팝업
		panelTable.Add (UI_PANEL.ACHIEVEMENT_POPUP_PANEL, "UI/AchievementPopupPanel");
		
		//가이드(와일드 몬스터)
		panelTable.Add (UI_PANEL.GUIDE_PANEL, "UI/GuidePanel");
		
		//길드
		panelTable.Add (UI_PANEL.GUILD_CREATE_PANEL, "UI/Guild/GuildCreatePanel");
		panelTable.Add (UI_PANEL.GUILD_MAIN_PANEL, "UI/Guild/GuildMainPanel");
		
		//전투(지도)
		panelTable.Add (UI_PANEL.BATTLE_MAP_PANEL, "UI/BattleMapPanel");
		
		//공통입력창(길드이름변경 등)
		panelTable.Add (UI_PANEL.COMMON_INPUT_PANEL, "UI/Common/Common_Input");
		
		//튜토리얼
		panelTable.Add (UI_PANEL.TUTORIAL_PANEL, "UI/TutorialPanel");
		
		//길드던전
		panelTable.Add (UI_PANEL.GUILD_DUNGEON_MAP_PANEL, "UI/Guild/GuildDungeonMapPanel");
		
		//신전
		panelTable.Add (UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL, "UI/SpiritSanctumMapPanel");
		panelTable.Add (UI_PANEL.SPIRIT_SANCTUM_READY_PANEL, "UI/SpiritSanctumReadyPanel");
		
		//영혼석흡수
		panelTable.Add (UI_PANEL.SOULSTONE_SUCTION_PANEL, "UI/SoulStoneSuctionPanel");
		
		//길드던전입장
		panelTable.Add (UI_PANEL.GUILD_DUNGEON_ENTER_PANEL, "UI/Guild/GuildDungeonEnterPanel");
		
		//길드던전보상
		panelTable.Add (UI_PANEL.GUILD_DUNGEON_REWARD_PANEL, "UI/Guild/GuildDungeonRewardPanel");
		
		//채팅
		panelTable.Add (UI_PANEL.CHAT_PANEL, "UI/ChatPanel");
		
		//길드 생성 팝업
		panelTable.Add (UI_PANEL.GUILD_CREATE_POPUP_PANEL, "UI/Guild/GuildCreatePopupPanel");
		panelTable.Add (UI_PANEL.GUILD_FIND_POPUP_PANEL, "UI/Guild/GuildFindPopupPanel");
		panelTable.Add (UI_PANEL.GUILD_NOTICE_POPUP_PANEL, "UI/Guild/GuildNoticePopupPanel");
		panelTable.Add (UI_PANEL.GUILD_EMBLEM_PANEL, "UI/Guild/GuildEmblemPanel");

		//로고 연출
		panelTable.Add (UI_PANEL.LOGO_PANEL, "UI/LogoPanel");

		//pvp
		panelTable.Add (UI_PANEL.PVP_BATTLE_LIST_PAENL, "UI/PVP/PVPBattleListPanel");
		panelTable.Add (UI_PANEL.PVP_READY_PANEL, "UI/PVP/PVPReadyPanel");
		panelTable.Add (UI_PANEL.PVP_VIEW_PANEL, "UI/PVP/PVPViewPanel");
		panelTable.Add (UI_PANEL.PVP_RANK_REWARD_PANEL, "UI/PVP/PVPRankRewardPanel");
		panelTable.Add (UI_PANEL.PVP_RECORD_PANEL, "UI/PVP/PVPRecordPanel");

		//친구
		panelTable.Add (UI_PANEL.FRIEND_MAIN_PANEL, "UI/Friend/FriendMainPanel");

		//헬프(좌측하단 물음표)
		panelTable.Add (UI_PANEL.UIHELP_POPUP_PANEL, "UI/UIHelpPopupPanel");
	
		//신들의영역 마일리지 도움말
		panelTable.Add (UI_PANEL.MILEAGE_HELP_POPUP_PANEL, "UI/MileageHelpPopupPanel");
		
		//보스 정보
		panelTable.Add (UI_PANEL.GUILD_BOSS_INFO_POPUP_PANEL, "UI/Guild/GuildBossInfoPopupPanel");

		//엔딩팝업
		panelTable.Add (UI_PANEL.ENDING_POPUP_PANEL, "UI/EndingPopupPanel");

		//인트로 엔딩
		panelTable.Add (UI_PANEL.INTRO_END_PANEL, "UI/IntroEndPanel");

		//캐릭터 획득 연출
		panelTable.Add (UI_PANEL.CHARACTER_GET_DIRECTION_PANEL, "UI/CharacterGetDirectionPanel");

		//신석 획득 연출
		panelTable.Add (UI_PANEL.SPIRIT_GET_DIRECTION_PANEL, "UI/SpiritGetDirectionPanel");

		//방문패널
		panelTable.Add (UI_PANEL.VISIT_PANEL, "UI/Visit/VisitPanel");
		
		//캐릭터 간단정보
		panelTable.Add (UI_PANEL.CHARACTER_SIMPLE_INFO_PANEL, "UI/CharacterSimpleInfoPanel");
		
		//VIP 레벨업
		panelTable.Add (UI_PANEL.VIP_LEVELUP_PANEL, "UI/VIPLevelUpPanel");

		//전투통계
		panelTable.Add (UI_PANEL.BATTLE_STATS_PANEL, "UI/BattleStatsPanel");
		
		//프리젠트팝업
		panelTable.Add (UI_PANEL.PRESENT_POPUP_PANEL, "UI/PresentPopupPanel");
		
		//펀드 (오픈이벤트)
		panelTable.Add (UI_PANEL.EVENT_MAIN_PAENL, "UI/Event/EventMainPanel");
		panelTable.Add (UI_PANEL.EVENT_POPUP_PANEL, "UI/Event/EventPopupPanel");
		panelTable.Add (UI_PANEL.DAILY_EVENT_PANEL, "UI/Event/DailyEventPanel");
		
		//랭킹 시스템
		panelTable.Add (UI_PANEL.RANKING_PANEL, "UI/RankingPanel");
		
		//공지사항
		panelTable.Add (UI_PANEL.NOTICE_POPUP_PANEL, "UI/NoticePopupPanel");
		
		//쿠폰
		panelTable.Add (UI_PANEL.COUPON_PANEL, "UI/CouponPanel");
		
		//문양
		panelTable.Add (UI_PANEL.JEWEL_ADMIN_PANEL, "UI/JewelAdminPanel");
		panelTable.Add (UI_PANEL.JEWEL_INFO_PANEL, "UI/JewelInfoPanel");
		
		//보물상자 도움말
		panelTable.Add (UI_PANEL.VIP_BOX_HELP_POPUP_PANEL, "UI/UIVIPBoxHelpPopupPanel");
		
		//출석보상
		panelTable.Add (UI_PANEL.ATTENDANCE_PANEL, "UI/Event/AttendancePanel");

		//단련 결과
		panelTable.Add (UI_PANEL.TRAINING_RESULT_PANEL, "UI/Training/TrainingResultPanel");

		//상점 기간제
		panelTable.Add (UI_PANEL.SHOP_PERIOD_PANEL, "UI/ShopPeriodPanel");

		//지원 게시판
		panelTable.Add (UI_PANEL.SUPPORT_BOARD_PANEL, "UI/SupportBoardPanel");

		//아이템 미리보기 패널
		panelTable.Add (UI_PANEL.ITEM_PREVIEW_PANEL, "UI/ItemPreviewPanel");
		//판매
		panelTable.Add(UI_PANEL.ITEM_SELL_PANEL, "UI/ItemSellPanel");
		//제작
		panelTable.Add(UI_PANEL.ITEM_MAKE_PANEL, "UI/ItemMakePanel");

		//서버선택
		panelTable.Add (UI_PANEL.SERVER_SELECT_PANEL, "UI/ServerSelectPanel");

		//캐릭터 도감
		panelTable.Add(UI_PANEL.COLLECTION_PANEL, "UI/Collection/CollectionPanel");
		panelTable.Add(UI_PANEL.CHARACTER_TOOLTIP_PANEL, "UI/CharacterTooltipPanel");
		//리뷰팝업
		panelTable.Add (UI_PANEL.REVIEW_POPUP_PANEL, "UI/ReviewPopupPanel");
		panelTable.Add (UI_PANEL.FADE_OUT_PANEL, "UI/FadeOutPanel");

		//만들기 연출창
		panelTable.Add (UI_PANEL.MAKE_DIRECTION_PANEL, "UI/MakeDirectionPanel");

		//문양 장착 연출창
		panelTable.Add (UI_PANEL.JEWEL_DIRECTION_PANEL, "UI/JewelDirectionPanel");

		//UI변경 연출창
		panelTable.Add (UI_PANEL.UI_DIRECTION_PANEL, "UI/UIDirectionPanel");

		//영혼석 Tooltip
		panelTable.Add (UI_PANEL.SOULSTONE_TOOLTIP_PANEL, "UI/SoulStoneTooltipPanel");

		//캐릭터 보상 팝업
		panelTable.Add (UI_PANEL.REWARD_CHARACTER_POPUP, "UI/Reward/RewardCharacterPopup");

		//아이템 Tooltip
		panelTable.Add (UI_PANEL.ITEM_TOOLTIP_PANEL, "UI/ItemTooltipPanel");

		//신석 Tooltip
		panelTable.Add (UI_PANEL.SPIRIT_TOOLTIP_PANEL, "UI/SpiritTooltipPanel");

		//스킬 Tooltip
		panelTable.Add(UI_PANEL.SKILL_TOOLTIP_PANEL, "UI/Collection/SkillTooltipPanel");

		//아이템 판매 팝업
		panelTable.Add (UI_PANEL.SHOP_POPUP_PANEL, "UI/ShopPopupPanel");

		//캐릭터 도감 상세
		panelTable.Add(UI_PANEL.COLLECTION_DETAIL_PANEL, "UI/Collection/CollectionDetailPanel");

		//설문조사
		panelTable.Add (UI_PANEL.SERVEY_POPUP_PANEL, "UI/ServeyPopupPanel");

		//일일퀘스트 (조각백 연출 대체)
		panelTable.Add (UI_PANEL.DAILY_QUEST_NEW_PANEL, "UI/DailyQuest/DailyQuestNewPanel");

		//오늘의 알림창 (조각백 진입 시 띄움)
		panelTable.Add (UI_PANEL.NOTIFICATION_PANEL, "UI/NotificationPanel");

		//유저정보공개
		panelTable.Add (UI_PANEL.USER_SUMMARY_POPUP_PANEL, "UI/UserSummaryPopupPanel");

		//주간 가챠
		panelTable.Add (UI_PANEL.WEEKLY_GACHA_PANEL, "UI/WeeklyGacha/WeeklyGachaPanel");

		//캐릭터 선택 박스
		panelTable.Add (UI_PANEL.CHARACTER_SELECT_PANEL, "UI/CharacterSelectBoxPanel");
		panelTable.Add (UI_PANEL.JEWEL_SELECT_PANEL, "UI/JewelSelectBoxPanel");
		panelTable.Add (UI_PANEL.SPIRIT_SELECT_PANEL, "UI/SpiritSelectBoxPanel");

		//입력제어
		panelTable.Add (UI_PANEL.INPUT_BLOCK_PANEL, "UI/InputBlockPanel");
		panelTable.Add (UI_PANEL.CHAT_NOTIFICATION_PANEL, "UI/ChatNotificationPanel");

		//선탐 던전
		panelTable.Add (UI_PANEL.FRIENDBOSS_MAIN_PANEL, "UI/FriendBoss/FriendBossMainPanel");
		panelTable.Add (UI_PANEL.FRIENDBOSS_RUINS_PANEL, "UI/FriendBoss/RuinsDepotPanel");

		//선탐 던전 발굴
		panelTable.Add (UI_PANEL.FRIENDBOSS_FOUND_POPUP_PANEL, "UI/FriendBoss/FriendBossFoundPopupPanel");

		//선탐 던전 보상
		panelTable.Add (UI_PANEL.FRIENDBOSS_REWARD_POPUP_PANEL, "UI/FriendBoss/FriendBossRewardPopupPanel");

		//주간 던전맵
		panelTable.Add (UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL, "UI/WeeklyDungeonMapPanel");

		//문양의 숲 맵
		panelTable.Add (UI_PANEL.JEWEL_FOREST_PANEL, "UI/JewelForestTreePanel");

		//문양 나무 정제 정보
		panelTable.Add (UI_PANEL.JEWELTREE_INFO_PANEL, "UI/JewelTreeInfoPanel");

		//유도 결재 패널
		panelTable.Add (UI_PANEL.INDUCTION_PAYMENT_PANEL, "UI/InductionPaymentPanel");

		//데일리 퀘스트위한 화면을 구성하는 창
		panelTable.Add (UI_PANEL.DAILY_QUEST_NOTIFICATION_PANEL, "UI/DailyQuest/DailyQuestNotificationPanel");

		//영웅전 입장
		panelTable.Add (UI_PANEL.HEROES_BATTLE_MAIN_PANEL, "UI/HeroesBattleMainPanel");

		//럭키박스
		panelTable.Add (UI_PANEL.LUCKY_BOX_PANEL, "UI/LuckyBox/LuckyBoxPanel");
		panelTable.Add (UI_PANEL.LUCKY_BOX_RESULT_PANEL, "UI/LuckyBox/LuckyBoxResultPanel");
		panelTable.Add (UI_PANEL.SPIRIT_LUCKY_BOX_PANEL, "UI/LuckyBox/SpiritLuckyBoxPanel");
		panelTable.Add (UI_PANEL.SPIRIT_LUCKY_BOX_RESULT_PANEL, "UI/LuckyBox/SpiritLuckyBoxResultPanel");

		//캐릭터 Big Panel (강화,진화)
		panelTable.Add (UI_PANEL.CHARACTER_BIG_PANEL, "UI/CharacterBigPanel");

		panelTable.Add (UI_PANEL.DIALOGUE_PANEL, "UI/Common/DialoguePanel");

		//길드던전 랭킹 보상창
		panelTable.Add (UI_PANEL.GUILD_DUNGEON_RANK_PANEL, "UI/Guild/GuildDungeonRankPanel");

		//빙고
		panelTable.Add (UI_PANEL.BINGO_PANEL, "UI/BingoPanel");
		panelTable.Add (UI_PANEL.BINGO_CLEAR_RESULT_PANEL, "UI/BingoClearResultPanel");
		panelTable.Add (UI_PANEL.BINGO_REWARD_PANEL, "UI/BingoRewardPanel");

		//로고스팟
		panelTable.Add (UI_PANEL.SPLASH_LOGO_PANEL, "UI/SplashLogoPanel");
		//구글 로고
		panelTable.Add (UI_PANEL.GOOGLE_LOGO_PANEL, "UI/GoogleLogoPanel");

		panelTable.Add (UI_PANEL.AUTO_PLAY_PANEL, "UI/AutoPlayPanel");

		panelTable.Add (UI_PANEL.RECOMMEND_CHARACTER_PANEL, "UI/RecommendCharacterPanel");
		panelTable.Add (UI_PANEL.STAGE_CLEAR_TEAM_PANEL, "UI/StageClearTeamPanel");

		panelTable.Add (UI_PANEL.LUCKYBOX_CHARACTER_HELP_POPUP_PANEL, "UI/LuckyBox/LuckyBoxCharacterHelpPopupPanel");

		panelTable.Add (UI_PANEL.CHARACTER_CHANGE_PANEL, "UI/CharacterChangePanel");//캐릭터 교체

		//신석
		panelTable.Add (UI_PANEL.SPIRIT_ADMIN_PANEL, "UI/SpiritAdminPanel");
		panelTable.Add (UI_PANEL.SPIRIT_INFO_PANEL, "UI/SpiritInfoPanel");
		panelTable.Add (UI_PANEL.SPIRIT_DIRECTION_PANEL, "UI/SpiritDirectionPanel");
		panelTable.Add (UI_PANEL.SPIRIT_BREAK_PANEL, "UI/SpiritBreakPanel");
		panelTable.Add (UI_PANEL.SPIRIT_AWAKE_PANEL, "UI/SpiritAwakePanel");

		//pvp
		panelTable.Add (UI_PANEL.MULTI_PVP_PANEL, "UI/MultiPVP/MultiPVPPanel");
		panelTable.Add (UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL, "UI/MultiPVP/MultiPVPBattleListPanel");
		panelTable.Add (UI_PANEL.MULTI_PVP_READY_PANEL, "UI/MultiPVP/MultiPVPReadyPanel");
		panelTable.Add (UI_PANEL.MULTI_PVP_VIEW_PANEL, "UI/MultiPVP/MultiPVPViewPanel");

		panelTable.Add( UI_PANEL.MAIN_CAMERA_RENDER_TARGET_PANEL, "UI/MainCameraRenderTargetPanel");
		panelTable.Add( UI_PANEL.BLUR_PANEL, "UI/BlurPanel");


		panelTable.Add(UI_PANEL.UI_TEST_PANEL, "UI/UITestPanel");

		//[Step2] 캐릭터 상세 정보
		panelTable.Add(UI_PANEL.CHARACTER_INFO_PANEL, "UI/CharacterInfo/CharacterInfoPanel");
		panelTable.Add(UI_PANEL.CHARACTER_INFO_DETAIL_PANEL, "UI/CharacterInfo/CharacterInfoDetailPanel");
		panelTable.Add(UI_PANEL.CHARACTER_INFO_BOARD_PANEL, "UI/CharacterInfo/CharacterInfoBoardPanel");
		panelTable.Add(UI_PANEL.CHARACTER_INFO_SOULSTONE_SERACH_PANEL, "UI/CharacterInfo/CharacterInfoSoulStoneSearchPanel");
		panelTable.Add(UI_PANEL.CHARACTER_INFO_EVOLUTION_PANEL, "UI/CharacterInfo/CharacterInfoEvolutionPanel");

		panelTable.Add(UI_PANEL.CHARACTER_INFO_MATERIAL_SERACH_PANEL, "UI/CharacterInfo/CharacterInfoMaterialSearchPanel");
		panelTable.Add(UI_PANEL.CHARACTER_INFO_MATERIAL_MAKE_PANEL, "UI/CharacterInfo/CharacterInfoMaterialMakePanel");
		panelTable.Add(UI_PANEL.CHARACTER_INFO_ADVENCE_INFO_PANEL, "UI/CharacterInfo/CharacterInfoAdvenceInfoPanel");

		panelTable.Add(UI_PANEL.CHARACTER_ADVENCE_RESULT_PANEL, "UI/CharacterInfo/CharacterAdvenceResultPanel");

		//판매대행
		panelTable.Add (UI_PANEL.CASH_SHOP_PANEL, "UI/CashShop/CashShopPanel");

		//스킬 정보 창
		panelTable.Add (UI_PANEL.SKILL_INFO_PANEL, "UI/SkillInfoPanel");

		panelTable.Add (UI_PANEL.PVPTICKET_TIP_PANEL, "UI/PVPTicketTipPanel");

		panelTable.Add (UI_PANEL.MULTI_PVPTICKET_TIP_PANEL, "UI/MultiPVPTicketTipPanel");

		panelTable.Add (UI_PANEL.WEB_VIEW_PANEL, "UI/WebView/WebViewPanel");

		panelTable.Add (UI_PANEL.COSTUME_INFO_PANEL, "UI/CostumeInfoPanel");
	}

	/// <summary>
	/// Registers paths for in-game UI objects loaded by LoadUIObj, which indexes this table
	/// directly, so an id not added here throws KeyNotFoundException there.
	/// </summary>
	void InitObjResource()
	{
		//플레이어 UI 정보 창
		ObjPathTable.Add (UI_OBJECT.PLAYER_INFO_UI, "UI/InGame/PlayerInfoUI");
		//적 UI 정보 창
		ObjPathTable.Add (UI_OBJECT.ENEMY_PAWN_INFO_UI, "UI/InGame/EnemyPawnInfoUI");
		ObjPathTable.Add (UI_OBJECT.ELITE_PAWN_INFO_UI, "UI/InGame/ElitePawnInfoUI");
		ObjPathTable.Add (UI_OBJECT.BOSS_PAWN_INFO_UI,  "UI/InGame/BossPawnInfoUI");

		//Damage 정보
		ObjPathTable.Add (UI_OBJECT.DAMAGE_INFO_UI, "UI/InGame/DamageInfoUI");
		ObjPathTable.Add (UI_OBJECT.ENEMY_DAMAGE_INFO_UI, "UI/InGame/EnemyDamageInfoUI");
		ObjPathTable.Add (UI_OBJECT.BOSS_DAMAGE_INFO_UI, "UI/InGame/BossDamageInfoUI");

		ObjPathTable.Add (UI_OBJECT.SKILL_GROUP_UI, "UI/InGame/SkillGroupUI");
		ObjPathTable.Add (UI_OBJECT.SKILL_USE_DIRECTION_UI, "UI/InGame/SkillUseDirUI");
		ObjPathTable.Add (UI_OBJECT.BOSS_SKILL_INGAME, "UI/Common/Common_BossSkillInGame");
	}
	#endregion

	#region atlas 설정 함수
	//아틀라스 설정 함수
	public void InitIconAtlas()
	{
		// Keeps only loaded GameObjects that carry a UIAtlas. The list is not cleared first, so
		// each call appends what it finds.
		UnityEngine.Object[] newObj = Resources.LoadAll ("BuildAtlas", typeof(GameObject));
		
		for (int i = 0; i < newObj.Length; i++)
		{
			if(((GameObject)newObj[i]).GetComponent<UIAtlas>() != null)
			{
				buildatlasList.Add (((GameObject)newObj[i]).GetComponent<UIAtlas>());
			}
		}
	}

	//경로에서 찾기
	public void AddAtlasFromPath (string InResourcePath)
	{
		// Every GameObject under the path that carries a UIAtlas is appended to atlasList; SetIcon
		// searches these after buildatlasList, in the order added.
		List<UnityEngine.Object> newObj = new List<UnityEngine.Object>(Resources.LoadAll (InResourcePath, typeof(GameObject)));
		
		foreach(UnityEngine.Object unityObj in newObj.ToArray())
		{
			if(((GameObject)unityObj).GetComponent<UIAtlas>() != null)
			{
				atlasList.Add (((GameObject)unityObj).GetComponent<UIAtlas>());
			}
		}
	}

	//아틀라스 초기화 함수
	public void ClearAtlasList ()
	{
		// Empties only atlasList; the build atlases stay.
		atlasList.Clear ();
	}
	#endregion

	#region Reserved Center Function
	//예약된 팝업 클리어
	public void ClearReserverdPopup()
	{
		// Drops all deferred popups without showing them.
		ReservePopupList.Clear ();
	}

	//예약된 팝업 제거
	public void RemoveReserverdPopup(UI_PANEL checkPanel)
	{
		// Removes only the first queued entry for the id; a second queued copy stays.
		for (int i = 0; i < ReservePopupList.Count; ++i)
		{
			if (ReservePopupList[i].panel == checkPanel)
			{
				ReservePopupList.RemoveAt (i);
				return;
			}
		}
	}
	
	//해당 팝업이 예약 되었는가 검사
	public bool IsReservedPopup(UI_PANEL checkPanel)
	{
		// Linear scan; the event, attendance and other popup gates use it to stand aside while a
		// tutorial or quest popup is still pending.
		for (int i = 0; i < ReservePopupList.Count; ++i)
		{
			if (ReservePopupList[i].panel == checkPanel)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Comparison for List.Sort of the reserved popups: negative puts A ahead of B, positive
	/// behind. Identical ids give -1, not 0. As A, POPUP_PANEL and ids without a case return -1;
	/// QUEST_PANEL is behind POPUP_PANEL only; ACCOUNT_LEVELUP_PANEL is behind POPUP_PANEL and
	/// QUEST_PANEL; TUTORIAL_PANEL always returns 1. Example: A = TUTORIAL_PANEL, B = POPUP_PANEL
	/// returns 1, so the tutorial waits behind the popup.
	/// </summary>
	int ComparePopupPanel(PopupOpenInfo A, PopupOpenInfo B)
	{
		//동일우선순위 튜토리얼(무한반복) 방지
		if (A.panel == B.panel)
		{
			return -1;
		}

		//무조건 우선할것
		switch (A.panel)
		{
		case UI_PANEL.POPUP_PANEL:
			{
				return -1;
			}
		case UI_PANEL.QUEST_PANEL:
			{
				if (B.panel == UI_PANEL.POPUP_PANEL)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			}
		case UI_PANEL.TUTORIAL_PANEL:
			{
				return 1;
			}
		case UI_PANEL.ACCOUNT_LEVELUP_PANEL:
			{
				if (B.panel == UI_PANEL.POPUP_PANEL || B.panel == UI_PANEL.QUEST_PANEL)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			}
		default:
			{
				return -1;
			}
		}
	}
	#endregion

	#region ShowPopupPanel
	public GameObject ShowPopupPanel(UI_PANEL panel, System.Object data = null)
	{
		// While any popup other than the pause popup is open, popups (messages included) are
		// queued and sorted rather than shown, so that they come one at a time; a message meant
		// over an open popup is opened with OpenPopup's popup false. The caller gets null when
		// queued and must not use the result.
		if (GetPopupPanel (UI_PANEL.PAUSE_PANEL) != null)
		{//인게임 내에서 퀘스트 창 띄울 경우
			// Re-sorted after every insert so the entry HidePanel takes from index 0 follows
			// ComparePopupPanel's ranking.
			ReservePopupList.Add (new PopupOpenInfo (panel, data));

			//정렬
			ReservePopupList.Sort (ComparePopupPanel);

			return null;
		}

		// No other popup is open: show at once. data is wrapped with the panel id here and
		// unwrapped again inside ShowPanel.
		return ShowPanel (panel, new BaseUIRelayData (panel, data));
	}

	/// <summary>
	/// Non-positive delays show immediately and return the root; otherwise the request is queued
	/// for Update and null is returned, so a caller that needs the panel has to pass
	/// kResultCallback.
	/// </summary>
	public GameObject ShowPanel(UI_PANEL panel, BaseUIRelayData data, float fShowDelay, delegate_DelayedShowPanel kResultCallback = null)
	{
		if(fShowDelay <= 0.0f)
		{
			return ShowPanel(panel, data);
		}
		else
		{
			// Only relayValue is kept; Update wraps it again with the requested id, and the data
			// object itself is not retained.
			System.Object kObj = null;
			if(data != null)
			{
				kObj = data.relayValue;
			}
			ltReservedDelayPanels.Add(new ReservedDelayPanel(panel, kObj, fShowDelay, kResultCallback));
			return null;
		}
	}

	#endregion

	#region Show / Hide Panel
	//패널 생성
	public GameObject ShowPanel(UI_PANEL panel)
	{
		// Shows with no relay data; LoadPanel then hands Init a BaseUIRelayData whose value is
		// null.
		return ShowPanel (panel, null);
	}

	/// <summary>
	/// Main entry for opening a panel. Returns the panel root, or null when the id has no table
	/// entry or its prefab fails to load. A panel that is already open is not reloaded but
	/// re-initialized where it stands.
	/// </summary>
	public GameObject ShowPanel(UI_PANEL panel, BaseUIRelayData data)
	{
		// Every open tooltip is destroyed first, whichever panel is shown.
		HideAllToolTip ();
		
		// Re-show path: depth placement, the asset panel and bundle unloading are skipped; only
		// curPagePanel, the show delegates and Init run, and data reaches Init as given rather
		// than rewrapped.
		if (GetPanel(panel) != null)
		{//Page일 경우 curPage 확정
			if (GetPanel(panel).GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.PAGE ||
			    GetPanel(panel).GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.NOT_STACK_PAGE)
			{
				curPagePanel = panel;
			}

			Debug.Log ("Already Open : " + panel);

			if (OnShowPanel != null)
			{
				OnShowPanel(GetPanel(panel).GetComponent<BasePanel>().panelType);
			}
			if (OnShowPanelDeatil != null)
			{
				OnShowPanelDeatil(GetPanel(panel).GetComponent<BasePanel>().panelType, panel);
			}

			GetPanel(panel).GetComponent<BasePanel>().Init (panel, data);
			return GetPanel(panel);
		}
		
		Debug.Log ("ShowPanel : " + panel);

		// LoadPanel takes the bare relay value and rewraps it with this panel's id.
		if (data != null) 
		{
			LoadPanel (data.relayValue,panel);
		}
		else 
		{
			LoadPanel (null, panel);
		}

		
		// Panels in either list bring the shared asset panel with them. Its relay value is the id
		// of the panel that pulled it in, since that id is LoadPanel's data argument here. If the
		// asset panel is already open and is not a page, it is moved to the front of its layer and
		// re-initialized.
		if (panel == UI_PANEL.DAILY_QUEST_PANEL
		    || panel == UI_PANEL.MAIL_PANEL
		    || panel == UI_PANEL.ACHIEVEMENT_PANEL
		    || panel == UI_PANEL.GUILD_CREATE_PANEL
		    || panel == UI_PANEL.GUILD_MAIN_PANEL
		    || panel == UI_PANEL.BATTLE_MAP_PANEL
		    || panel == UI_PANEL.GUILD_DUNGEON_MAP_PANEL
		    || panel == UI_PANEL.GUILD_DUNGEON_ENTER_PANEL
		    || panel == UI_PANEL.WEEKLY_GACHA_PANEL
		    || panel == UI_PANEL.FRIENDBOSS_MAIN_PANEL
		    || panel == UI_PANEL.FRIENDBOSS_RUINS_PANEL
		    || panel == UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL
		    || panel == UI_PANEL.JEWEL_FOREST_PANEL
		    || panel == UI_PANEL.HEROES_BATTLE_MAIN_PANEL
		    || panel == UI_PANEL.LUCKY_BOX_PANEL
		    || panel == UI_PANEL.SPIRIT_LUCKY_BOX_PANEL
		    || panel == UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL
		    || panel == UI_PANEL.SPIRIT_SANCTUM_READY_PANEL
		    || panel == UI_PANEL.SOULSTONE_SUCTION_PANEL
		    || panel == UI_PANEL.SPIRIT_INFO_PANEL
		    || panel == UI_PANEL.MULTI_PVP_PANEL
		    || panel == UI_PANEL.MULTI_PVP_READY_PANEL
		    || panel == UI_PANEL.MULTI_PVP_VIEW_PANEL
		    || panel == UI_PANEL.CHARACTER_INFO_PANEL
		)
		{
			LoadPanel (panel, UI_PANEL.ASSET_PANEL);
		}
		else if (panel == UI_PANEL.MAIN_PANEL
		         || panel == UI_PANEL.CHARACTER_LIST_PANEL
		         || panel == UI_PANEL.INVEN_PANEL
		         || panel == UI_PANEL.STAGE_MAP_PANEL
		         || panel == UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL
		         || panel == UI_PANEL.TEAM_SELECT_PANEL
		         || panel == UI_PANEL.PVP_BATTLE_LIST_PAENL
		         || panel == UI_PANEL.PVP_READY_PANEL
		         || panel == UI_PANEL.PVP_VIEW_PANEL
		         || panel == UI_PANEL.FRIEND_MAIN_PANEL
		         || panel == UI_PANEL.EVENT_MAIN_PAENL
		         || panel == UI_PANEL.RANKING_PANEL
		         || panel == UI_PANEL.HEROES_TOWER_MAP_PANEL
		         || panel == UI_PANEL.HEROES_TOWER_PANEL
		         || panel == UI_PANEL.SHOP_PANEL
		         || panel == UI_PANEL.SALE_SHOP_PANEL
		         || panel == UI_PANEL.TRAINING_PANEL
		         || panel == UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL
		         || panel == UI_PANEL.VISIT_PANEL
		         || panel == UI_PANEL.JEWEL_INFO_PANEL
		         || panel == UI_PANEL.COLLECTION_PANEL
		         || panel == UI_PANEL.COLLECTION_DETAIL_PANEL
		         || panel == UI_PANEL.BINGO_PANEL
		         || panel == UI_PANEL.RECOMMEND_CHARACTER_PANEL
		         || panel == UI_PANEL.CASH_SHOP_PANEL
		)
		{
			LoadPanel (panel, UI_PANEL.ASSET_PANEL);
		}
		
		// Also covers an id absent from panelTable, which LoadPanel skips without a warning.
		if (GetPanel(panel) == null)
		{//로드 실패시 넘어감
			return null;
		}
		
		if (OnShowPanel != null)
		{
			OnShowPanel(GetPanel(panel).GetComponent<BasePanel>().panelType);
		}
		if (OnShowPanelDeatil != null)
		{
			OnShowPanelDeatil(GetPanel(panel).GetComponent<BasePanel>().panelType, panel);
		}
		// Opening a page frees unused character bundles when bundle loading is enabled, then marks
		// it current; other panel types leave curPagePanel alone.
		if (GetPanel(panel).GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.PAGE || GetPanel(panel).GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.NOT_STACK_PAGE)
		{
			if (Singleton<GameManager>.instance.bBundleLoad)
			{
				LDResourceManager.UnloadUnusedCharacterBundle();
			}

			curPagePanel = panel;
		}
				
		return GetPanel(panel);
	}

	//패널 로드
	void LoadPanel(System.Object data, params UI_PANEL[] args)
	{
		// Loads each id in args with the same data. The restack branch returns after the first
		// already-open id, so later ids in args are not loaded; ShowPanel passes one id per call.
		for (int i = 0; i < args.Length; ++i)
		{
			UI_PANEL panel = args[i];

			Debug.Log ("LoadPanel : " + panel);
			
			if (panelTable.ContainsKey (panel))
			{
				UnityEngine.GameObject newPanel;
				float depth;
				// Open and still alive: a page is fully reset, anything else is brought to the
				// front of its layer.
				if (activePanel.ContainsKey (panel) 
				    && activePanel[panel] != null)
				{
					// 페이지 패널을 다시 부를경우 리셋후 재실행
					if(activePanel[panel].GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.PAGE ||
				     	activePanel[panel].GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.NOT_STACK_PAGE)
					{
						// A page asked for again closes every panel not marked HIDE_MANUAL and
						// then loads afresh through the same call; the recursion ends only if that
						// hide leaves this id without a live entry in activePanel.
						HideAllPanel ();
						LoadPanel(data, args);
						return;
					}
					// Goes one PANEL_INTERVAL beyond the deepest panel at or below this layer.
					// Example: a popup over a page at z -1000 and a popup at z -2000 gets z -3000
					// and NGUI depth 3000; RefreshPanelDepth then lifts indicators and ending
					// popups above it.
					depth = GetLastPanelDepth(activePanel[panel].GetComponent<BasePanel>().panelType) + PANEL_INTERVAL;
					activePanel[panel].transform.localPosition = Variable.GetVector3 (0f, 0f, depth);
					SetPanelDepth (activePanel[panel], (int)-depth);
					RefreshPanelDepth (activePanel[panel].GetComponent<BasePanel>().panelType);
					
					activePanel[panel].GetComponent<BasePanel>().Init (panel, new BaseUIRelayData (panel, data));
					return;
				}
				else
				{
					// Not open, or only a stale entry remains: instantiate the prefab from its
					// path.
					newPanel = ResourceManager.LoadPrefap (panelTable[panel]);
					
					if (newPanel != null)
					{
						if (newPanel.GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.PAGE ||
						    newPanel.GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.NOT_STACK_PAGE)
						{//Page는 모두 닫아버림
							// A new page closes all panels except HIDE_MANUAL ones before it is
							// registered and placed.
							HideAllPanel (false);
						}
						
						//예외상황 처리
						if (activePanel.ContainsKey (panel) && activePanel[panel] == null)
						{
							// Drops a stale entry so the Add below does not throw on a duplicate
							// key.
							activePanel.Remove (panel);
						}
						
						activePanel.Add (panel, newPanel);
						
						// Parented under UIRoot with unit scale before its depth is computed.
						newPanel.transform.parent = UIRoot.transform;
						newPanel.transform.localScale = Vector3.one;
						newPanel.transform.localScale = Vector3.one;
						
						// Same placement rule as the restack branch; Init runs last, after the
						// panel has its final z and depth.
						depth = GetLastPanelDepth(newPanel.GetComponent<BasePanel>().panelType) + PANEL_INTERVAL;
						newPanel.transform.localPosition = Variable.GetVector3 (0f, 0f, depth);
						SetPanelDepth (newPanel, (int)-depth);
						RefreshPanelDepth (newPanel.GetComponent<BasePanel>().panelType);
						
						newPanel.GetComponent<BasePanel>().Init (panel, new BaseUIRelayData (panel, data));
					}
					else
					{
						Debug.LogWarning ("Not Found Panel!!!");
					}
				}
			}
		}
	}
	
	//현재 활성화된 패널 종료
	public void HidePanel()
	{
		// Hides the id that enumeration of activePanel yields last; with no open panels it passes
		// UI_PANEL.NONE, which does nothing unless NONE is a key.
		UI_PANEL panel = UI_PANEL.NONE;
		foreach (UI_PANEL activeUiPanel in activePanel.Keys)
		{
			panel = activeUiPanel;
		}
		HidePanel (panel);
	}
	
	//해당 패널 종료
	public void HidePanel(UI_PANEL panel)
	{
		// Per-panel side effects run before the hide, while activePanel[panel] is still the live
		// object. An id that is not a key does nothing, and OnHidePanel is not raised for it.
		Debug.Log ("HidePanel : " + panel);
		if (activePanel.ContainsKey (panel))
		{
			if(panel == UI_PANEL.EVENT_POPUP_PANEL)
			{
				// Closing the event popup chains into the attendance check, which may send a
				// request and later show the attendance popup.
				Singleton<GameManager>.instance.UIManager.ShowAttendancePanel();
			}
			else if(panel == UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL)
			{
				Singleton<GameManager>.instance.UIManager.evolutionCharacterGroupList.Clear();
			}
			else if (panel == UI_PANEL.FRIEND_MAIN_PANEL)
			{
				// Only the value 1 is advanced, to 2.
				if(friendNewLabel == 1)
				{
					friendNewLabel = 2;
				}
			}
			else if (panel == UI_PANEL.GUILD_MAIN_PANEL)
			{
				if(guildNewLabel == 1)
				{
					guildNewLabel = 2;
				}
			}
			else if (panel == UI_PANEL.EVENT_MAIN_PAENL)
			{
				// Saves the event panel's selected item into its page stack entries, so
				// GetPagePanelData can hand it back when the page returns.
				Singleton<GameManager>.instance.UIManager.SetPagePanelData(UI_PANEL.EVENT_MAIN_PAENL, activePanel[panel].GetComponent<EventMainPanel>().selectEventItem);
			}

			// Read before Hide so the panel type comes from a live object; only a closing POPUP
			// with queued entries can release one.
			bool bPopupWait = false;
			if (activePanel[panel].GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.POPUP
			    && ReservePopupList.Count > 0)
			{
				bPopupWait = true;
			}
			
			activePanel[panel].GetComponent<BasePanel>().Hide ();
			
			// Exactly one reserved popup is shown for each popup closed, taken from the front of
			// the sorted queue. Nothing is taken while another popup (the pause popup aside) is
			// still open. The queue is counted again, as closing the popup (the event popup's
			// check) can drop its entries.
			if (bPopupWait && ReservePopupList.Count > 0 && GetPopupPanel(UI_PANEL.PAUSE_PANEL) == null)
			{
				PopupOpenInfo newPopupOpenInfo = ReservePopupList[0];
				ReservePopupList.RemoveAt (0);
				ShowPanel (newPopupOpenInfo.panel, new BaseUIRelayData (newPopupOpenInfo.panel, newPopupOpenInfo.Datas));
			}

			if (OnHidePanel != null)
			{
				OnHidePanel(panel);
			}
		}
	}
	
	// 페이지를 넘어갈 경우 팝업류는 제외하고 다 지워준다.
	public void HideAllPanel(bool Immediate = false)
	{
		// Closes every open panel except HIDE_MANUAL ones. Keys are gathered first and acted on
		// afterwards, so activePanel is not modified while being enumerated. Immediate destroys
		// through BasePanel.DestroyImmediate and bypasses HidePanel's side effects, the reserved
		// popup release and OnHidePanel.
		var enumerator = activePanel.GetEnumerator();
		
		List<UI_PANEL> deleteKeyList = new List<UI_PANEL>();
		List<UI_PANEL> noObjKeyList = new List<UI_PANEL>();
		
		while (enumerator.MoveNext())
		{
			// Entries whose object is already destroyed are removed outright.
			if (enumerator.Current.Value == null)
			{
				noObjKeyList.Add(enumerator.Current.Key);
				continue;
			}
			
			if (enumerator.Current.Value.GetComponent<BasePanel>() != null)
			{
				if (enumerator.Current.Value.GetComponent<BasePanel>().panelHideType == BasePanel.HIDE_TYPE.HIDE_MANUAL)
				{
					continue;
				}
			}
			
			deleteKeyList.Add (enumerator.Current.Key);
		}
		
		for (int i=0; i<noObjKeyList.Count; i++)
		{
			activePanel.Remove (noObjKeyList[i]);
		}

		for (int i=0; i<deleteKeyList.Count; i++)
		{
			if (Immediate)
			{
				activePanel[deleteKeyList[i]].GetComponent<BasePanel>().DestroyImmediate ();
			}
			else
			{
				HidePanel (deleteKeyList[i]);
			}
		}
	}
	#endregion
	
	#region Panel Manage Function
	public bool IsActivePanel(UI_PANEL panel)
	{
		// True while the key exists, even if its object has been destroyed; GetPanel also requires
		// a live object.
		if (activePanel.ContainsKey (panel))
		{
			return true;
		}
		return false;
	}

	public int GetActivePanelCount()
	{
		// Counts keys, stale entries included.
		return activePanel.Count;
	}

	public GameObject GetPanel(UI_PANEL panel)
	{
		// Null for an unknown id and for a destroyed panel alike; this is the open check used
		// throughout this class.
		if (activePanel.ContainsKey (panel) 
		    && activePanel[panel] != null)
		{
			return activePanel[panel];
		}
		
		return null;
	}
	
	public GameObject GetCurPagePanel()
	{
		// Null when the id in curPagePanel has no live panel.
		return GetPanel(curPagePanel);
	}

	public GameObject GetEndingPopupPanel()
	{
		// Topmost ENDING_POPUP by UIPanel depth. biggerDepth starts at 0, but the findPanel ==
		// null test lets the first match win even with a negative depth; on equal depth the first
		// one found stays.
		GameObject findPanel = null;
		int biggerDepth = 0;

		foreach (GameObject panel in activePanel.Values)
		{
			if (panel.GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.ENDING_POPUP)
			{
				if (findPanel == null || biggerDepth < panel.GetComponent<UIPanel>().depth)
				{
					biggerDepth = panel.GetComponent<UIPanel>().depth;
					findPanel = panel;
				}
			}
		}

		return findPanel;
	}

	public GameObject GetIndicatorPanel(List<GameObject> ExceptObjs = null)
	{
		GameObject findPanel = null;
		int biggerDepth = 0;

		foreach (GameObject panel in activePanel.Values)
		{
			// Panels listed in ExceptObjs are skipped by object identity.
			if (ExceptObjs != null && ExceptObjs.Contains(panel))
			{
				continue;
			}

			// The daily quest notification panel is INDICATOR-typed but excluded, so it is never
			// returned here and never takes Escape through this path.
			if (panel.GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.INDICATOR
				&& panel.GetComponent<DailyQuestNotificationPanel>() == null)
			{
				if (findPanel == null || biggerDepth < panel.GetComponent<UIPanel>().depth)
				{
					biggerDepth = panel.GetComponent<UIPanel>().depth;
					findPanel = panel;
				}
			}
		}

		return findPanel;
	}

	public GameObject GetPopupPanel(params UI_PANEL[] ExceptObjs)
	{
		GameObject findPanel=null;
		int biggerDepth=0;

		// Topmost POPUP by UIPanel depth, skipping ids listed in ExceptObjs (matched through
		// BasePanel.GetPanel). ShowPopupPanel and HidePanel pass PAUSE_PANEL, so an open pause
		// popup never counts as blocking.
		List<UI_PANEL> ltExceptObjs = new List<UI_PANEL>(ExceptObjs);

		foreach (GameObject panel in activePanel.Values)
		{
			if (ExceptObjs != null && ltExceptObjs.Contains(panel.GetComponent<BasePanel>().GetPanel()))
			{
				continue;
			}

			if (panel.GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.POPUP)
			{
				if (findPanel == null || biggerDepth < panel.GetComponent<UIPanel>().depth)
				{
					biggerDepth = panel.GetComponent<UIPanel>().depth;
					findPanel = panel;
				}
			}
		}

		return findPanel;
	}

	public GameObject GetSubPagePanel(params UI_PANEL[] ExceptPanels)
	{
		GameObject findPanel=null;
		int biggerDepth=0;

		// Same search for SUB_PAGE panels; with no arguments no id is excluded.
		List<UI_PANEL> ltExceptPanels = new List<UI_PANEL>(ExceptPanels);
		
		foreach (GameObject panel in activePanel.Values)
		{
			if (ExceptPanels != null && ltExceptPanels.Contains(panel.GetComponent<BasePanel>().GetPanel()))
			{
				continue;
			}

			if (panel.GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.SUB_PAGE)
			{
				if (findPanel == null || biggerDepth < panel.GetComponent<UIPanel>().depth)
				{
					biggerDepth = panel.GetComponent<UIPanel>().depth;
					findPanel = panel;
				}
			}
		}
		
		return findPanel;

	}

	public void RefreshPanelDepth(BasePanel.PANEL_TYPE panelType)
	{
		// Raises every open panel whose layer ComparePanel puts above panelType by 1000 NGUI depth
		// and sets its z to minus the new depth. Example: an indicator at depth 2000 becomes 3000
		// at z -3000 after a popup opens.
		foreach (GameObject panel in activePanel.Values)
		{
			if (ComparePanel (panelType, panel.GetComponent<BasePanel>().panelType) > 0)
			{
				Debug.Log ("Open :" + panelType + " , RePoisition Panel : " + panel);
				float depth = panel.GetComponent<UIPanel>().depth + 1000;
				panel.transform.localPosition = Variable.GetVector3 (0f, 0f, -depth);
				SetPanelDepth (panel, (int)depth);
			}
		}
	}

	public static void SetPanelDepth(GameObject go, int depth)
	{
		// Net effect is one depth step per nesting level: root 3000, a child panel 3001, a
		// grandchild 3002. The loop's assignment to a child is overwritten by the recursive call,
		// which sets that child's own panel to depth + 1.
		UIPanel panel = go.transform.GetComponent<UIPanel>();
		
		if (panel != null)
		{
			panel.depth = depth;
		}
		
		for (int i = 0; i < go.transform.childCount; i++)
		{
			Transform child = go.transform.GetChild(i);
			panel = child.GetComponent<UIPanel>();
			
			if (panel != null)
			{
				panel.depth = depth;
			}
			
			SetPanelDepth(child.gameObject, depth + 1);
		}
	}
	
	public float GetLastPanelDepth(
		BasePanel.PANEL_TYPE panelType = BasePanel.PANEL_TYPE.INDICATOR)
	{
		// Returns the smallest z among open panels at or below panelType's layer (ComparePanel <=
		// 0), or 0 when none qualify; each new panel goes PANEL_INTERVAL beyond this value.
		float depth = 0;
		
		foreach (GameObject panel in activePanel.Values)
		{
			// A destroyed entry ends the scan early and returns the smallest z seen up to that
			// point.
			if (panel == null)
			{
				return depth;
			}

			if (ComparePanel (panelType, panel.GetComponent<BasePanel>().panelType) <= 0)
			{//비교해서 더 깊을경우,
				if (panel.transform.localPosition.z <= depth)
				{
					depth = panel.transform.localPosition.z;
				}
			}
		}
		
		return depth;
	}

	//비교
	public int ComparePanel(BasePanel.PANEL_TYPE A, BasePanel.PANEL_TYPE B)
	{
		// Ranks layers from A's side: positive means B belongs above A, 0 the same layer, negative
		// below. PAGE, SUB_PAGE and NOT_STACK_PAGE share the bottom layer; POPUP sits above them;
		// INDICATOR is below only ENDING_POPUP; ENDING_POPUP is above everything. A type without a
		// case returns 1.
		switch (A)
		{
		case BasePanel.PANEL_TYPE.PAGE:
		case BasePanel.PANEL_TYPE.SUB_PAGE:
		case BasePanel.PANEL_TYPE.NOT_STACK_PAGE:
		{
			if (B == BasePanel.PANEL_TYPE.PAGE ||
			    B == BasePanel.PANEL_TYPE.NOT_STACK_PAGE ||
			    B == BasePanel.PANEL_TYPE.SUB_PAGE)
			{
				return 0;
			}
			return 1;
		}
		case BasePanel.PANEL_TYPE.POPUP:
		{
			if (B == BasePanel.PANEL_TYPE.PAGE ||
			    B == BasePanel.PANEL_TYPE.NOT_STACK_PAGE ||
			    B == BasePanel.PANEL_TYPE.SUB_PAGE)
			{
				return -1;
			}
			else if (B == BasePanel.PANEL_TYPE.POPUP)
			{
				return 0;
			}
			return 1;
		}
		case BasePanel.PANEL_TYPE.INDICATOR:
		{
			if (B == BasePanel.PANEL_TYPE.ENDING_POPUP)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		}
		case BasePanel.PANEL_TYPE.ENDING_POPUP:
		{
			return -1;
		}
		}
		return 1;
	}
	#endregion

	#region Sprite
	public void SetIcon(UISprite sprite, string spriteName)
	{
		
		//화면에 있을때 가장 빠름
		if (sprite.atlas != null &&
		    sprite.atlas.texture != null
		    && sprite.atlas.GetSprite(spriteName)!=null)
		{
			SetIcon(sprite.atlas, sprite, spriteName);
			return;
		}

		//동적으로 만든 Atlas 우선사용
		for (int i = 0; i < buildatlasList.Count; ++i)
		{
			if (buildatlasList[i] != null &&
			    buildatlasList[i].texture != null
			    && buildatlasList[i].GetSprite(spriteName)!=null)
			{
				SetIcon(buildatlasList[i], sprite, spriteName);
				return;
			}
		}
		
		//나머지 아틀라스
		for (int i = 0; i < atlasList.Count; ++i)
		{
			if (atlasList[i] != null &&
			    atlasList[i].texture != null
			    && atlasList[i].GetSprite(spriteName)!=null)
			{
				SetIcon(atlasList[i], sprite, spriteName);
				return;
			}
		}
	}
	
	public void SetIcon(UIAtlas atlas, UISprite sprite, string spriteName)
	{
		// No lookup here: the caller vouches that atlas holds spriteName.
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
	}

	public void SetIconMakePixelPerfect(UISprite sprite, string spriteName, float sizeRatio = 1.0f)
	{
		//동적으로 만든 Atlas 우선사용
		for (int i = 0; i < buildatlasList.Count; ++i)
		{
			if (buildatlasList[i] != null &&
			    buildatlasList[i].GetSprite(spriteName)!=null)
			{
				sprite.atlas = buildatlasList[i];
				sprite.spriteName = spriteName;
				sprite.MakePixelPerfect(sizeRatio);
				return;
			}
		}
		
		//나머지 아틀라스
		for (int i = 0; i < atlasList.Count; ++i)
		{
			if (atlasList[i] != null &&
			    atlasList[i].GetSprite(spriteName)!=null)
			{
				sprite.atlas = atlasList[i];
				sprite.spriteName = spriteName;
				sprite.MakePixelPerfect(sizeRatio);
				return;
			}
		}
	}

	public void SetAccountIcon(UISprite iconSprite, UISprite bgSprite, Account.Delegatee delegatee)
	{
		if(iconSprite != null)
		{
			// Goes through the GameManager's UIManager rather than this instance; the icon name
			// comes from the table by delegatee.idx and the background tint by delegatee.bg.
			Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, TableManager.GetAccountImgString(delegatee.idx));
		}
		
		if(bgSprite != null)
		{
			bgSprite.color = TableManager.GetAccountBGColor(delegatee.bg);
		}
	}
	#endregion
	
	#region Util
	//UI관련 요소들을 띄워준다.
	public GameObject AttachUI(GameObject UIPrefab, UI_PANEL panel)
	{
		// Instantiates through ResourceManager.LoadPrefap and, when the panel is open, parents the
		// object there at z 1 with the prefab's own scale; otherwise it is returned unparented.
		GameObject UIPrefabObj = ResourceManager.LoadPrefap (UIPrefab);

		GameObject uiPanel = GetPanel (panel);


		if (uiPanel != null)
		{
			UIPrefabObj.transform.parent = uiPanel.transform;
			UIPrefabObj.transform.localScale = UIPrefab.transform.localScale;
			UIPrefabObj.transform.localPosition = Variable.GetVector3 (0f, 0f, 1f);
		}

		return UIPrefabObj;
	}

	//UI 오브젝트 로드하기
	public GameObject LoadUIObj(UI_OBJECT uiObj)
	{
		// Returns what ResourceManager.ResourcesLoad yields for the registered path, cast with as,
		// so a result that is not a GameObject becomes null.
		GameObject newObj = ResourceManager.ResourcesLoad(ObjPathTable[uiObj]) as GameObject;
		return newObj;
	}
	#endregion

	#region Evolution
	public void AddEvolutionCharacter(WELVAVEX.Character charInfo)
	{
		// Each count is the number of skills of one kind listed up to this item advance minus
		// those up to the level below, so it counts skills gained by the last advance. Example: 3
		// skills up to advance 4 and 2 up to advance 3 give 1.
		int beforeCount = TableManager.GetCharSkillsByBelowItemAdvance(charInfo.charGrp, charInfo.itemAdvance, 1).Length - TableManager.GetCharSkillsByBelowItemAdvance(charInfo.charGrp, charInfo.itemAdvance-1, 1).Length;
		int ultCount = TableManager.GetCharSkillsByBelowItemAdvance(charInfo.charGrp, charInfo.itemAdvance, 2).Length - TableManager.GetCharSkillsByBelowItemAdvance(charInfo.charGrp, charInfo.itemAdvance-1, 2).Length;

		// A group is added once, only for grade above 1 and at least one newly gained skill of
		// either kind.
		if (!evolutionCharacterGroupList.Contains(charInfo.charGrp)
			&& charInfo.grade > 1
			&& (beforeCount>0 || ultCount>0))
		{
			evolutionCharacterGroupList.Add(charInfo.charGrp);
		}
	}
	#endregion

	#region spirit
	public void AddNewSpirit(WELVAVEX.Spirit spirit)
	{
	}
	#endregion

	#region Page Panel Stack Function
	public void RemovePagePanelStack(UI_PANEL panel)
	{
		// Rebuilds the stack without entries for panel. ToArray lists the top first, so pushing
		// from the end keeps the order: top-to-bottom C, B, A with B removed becomes C, A.
		BaseUIRelayData[] newStackArr = pagePanelStack.ToArray ();
		pagePanelStack.Clear ();
		for (int i = newStackArr.Length - 1; i >= 0; --i)
		{
			if (newStackArr[i].panel != panel)
			{
				pagePanelStack.Push (newStackArr[i]);
			}
		}
	}

	public void SetPagePanelData(UI_PANEL panel, System.Object data)
	{
		// Updates every stacked entry for panel, not only the topmost.
		foreach (BaseUIRelayData stackData in pagePanelStack)
		{
			if (stackData.panel == panel)
			{
				stackData.SetRelayValue (data);
			}
		}
	}
	
	public System.Object GetPagePanelData(UI_PANEL panel)
	{
		// Stack enumeration runs top to bottom, so the most recently pushed entry for panel wins;
		// null when there is none.
		foreach (BaseUIRelayData stackData in pagePanelStack)
		{
			if (stackData.panel == panel)
			{
				return stackData.relayValue;
			}
		}
		return null;
	}
	#endregion

	#region QuickMove
	public void QuickMove(QUICK_DIRECTION_TYPE directionType, string Value, string SubValue = null)
	{
		// Navigates from a quick-link pair of strings. Value and SubValue are parsed with
		// int.Parse or long.Parse, which throw on non-numeric text. TYPE_STAGE does nothing.
		switch (directionType)
		{
		case QUICK_DIRECTION_TYPE.TYPE_STAGE:
			break;
		case QUICK_DIRECTION_TYPE.TYPE_UI:
			switch((QUICK_DIRECTION_UI)int.Parse(Value))
			{
			case QUICK_DIRECTION_UI.UI_WORLDMAP:
				// Picks the dungeon of this difficulty to focus. Rows with server data: the first
				// is kept unless a later one has stages and a dgIdx above the kept DungeonID. Rows
				// without: the first, or a later one with a smaller DungeonID. Example: 101 and
				// 102 known (102 with stages, dgIdx 102), 103 unknown: 101, then 102, and 103 is
				// not smaller, so 102.
				int difficulty = int.Parse(SubValue);
				RowDataContainer.DungeonInfo.DataSegment[] dungeonRows = TableManager.GetDungeonInfoByDifficulty(difficulty);
				RowDataContainer.DungeonInfo.DataSegment currentDungeonRow = null;

				if (dungeonRows != null)
				{
					for(int i=0; i<dungeonRows.Length; i++)
					{
						WELVAVEX.Dungeon net_dungeon = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(dungeonRows[i].DungeonID);

						if (net_dungeon != null)
						{
							if (currentDungeonRow == null)
							{
								currentDungeonRow = dungeonRows[i];
							}
							else if (currentDungeonRow != null && net_dungeon.stages.Count>0 && currentDungeonRow.DungeonID < net_dungeon.dgIdx)
							{
								currentDungeonRow = dungeonRows[i];
							}
						}
						else
						{
							if (currentDungeonRow == null)
							{
								currentDungeonRow = dungeonRows[i];
							}
							else if (currentDungeonRow.DungeonID > dungeonRows[i].DungeonID)
							{
								currentDungeonRow = dungeonRows[i];
							}
						}
					}
				}

				if (currentDungeonRow != null)
				{
					ShowPanel (UI_PANEL.STAGE_MAP_PANEL).GetComponent <StagePanel>().SetDungeonFocus(currentDungeonRow.DungeonID);
				}
				break;
			case QUICK_DIRECTION_UI.UI_TOWER:
				// Each content id passed to IsUseableContennt gates one destination; when it
				// refuses, nothing opens.
				if (ContentOpenManager.IsUseableContennt(2))
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.HEROES_TOWER_MAP_PANEL);
				}
				break;
			case QUICK_DIRECTION_UI.UI_TRAINING:
				if (ContentOpenManager.IsUseableContennt(1))
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.TRAINING_PANEL);
				}
				break;
			case QUICK_DIRECTION_UI.UI_GUILD:
				ShowGuildPanel ();
				break;
			case QUICK_DIRECTION_UI.UI_INFINITY_DUNGEON:
				if (ContentOpenManager.IsUseableContennt(9))
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL);
				}
				break;
			case QUICK_DIRECTION_UI.UI_GUILD_DUNGEON:
				// The level limit comes from the table and is printed without decimals in the
				// message. At or above it, the map opens only for a joined clan (non-zero gid)
				// whose grade is non-zero and no higher than 3; otherwise a message is shown.
				if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() < TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode ("Guild_Dungeon_Need_Levelup", new object[]{TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value.ToString("0")}, null, null, true);
				}
				else if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 0 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade <= 3)
				{
					ShowPanel(UI_PANEL.GUILD_DUNGEON_MAP_PANEL);
				}
				else
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode ("Need_Guild", null, null, null, true);
				}
				break;
			case QUICK_DIRECTION_UI.UI_PVP1VS1:
				if (ContentOpenManager.IsUseableContennt(3))
				{
					// The static battle list is cleared before the list page opens.
					PVPBattleListPanel.pvpBattleList = null;
					Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.PVP_BATTLE_LIST_PAENL);
				}
				break;
			case QUICK_DIRECTION_UI.UI_FRIEND:
				Singleton<GameManager>.instance.UIManager.ShowFriendPanel ();
				break;
			case QUICK_DIRECTION_UI.UI_GOLD_SHOP:
				Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.GOLD_SHOP_PANEL);
				break;
			case QUICK_DIRECTION_UI.UI_LUCKY_SHOP:
				if (ContentOpenManager.IsUseableContennt(1005))
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.LUCKY_BOX_PANEL);
				}
				break;
			case QUICK_DIRECTION_UI.UI_SHOP:
				// The integer relay value sets the shop's starting state; CASH_SHOP_PANEL below
				// receives 1 or 0 the same way.
				Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.SHOP_PANEL, new BaseUIRelayData(UI_PANEL.SHOP_PANEL, 7));
				break;
			case QUICK_DIRECTION_UI.UI_CHARACTER_PANEL:
				if (ContentOpenManager.IsUseableContennt(1004))
				{
					CharacterListPanel.InitIsOnSortList();
					Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.CHARACTER_LIST_PANEL);
				}
				break;
			case QUICK_DIRECTION_UI.UI_ENERGY_SHOP:
				Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.ENERGY_SHOP_PANEL);
				break;
			case QUICK_DIRECTION_UI.UI_FRIEND_DUNGEON:
				if (ContentOpenManager.IsUseableContennt(4))
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.FRIENDBOSS_MAIN_PANEL);
				}
				break;
			case QUICK_DIRECTION_UI.UI_WEEKLY_DUNGEON:
				if (ContentOpenManager.IsUseableContennt(6))
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL);
				}
				break;
			case QUICK_DIRECTION_UI.UI_HERO_BATTLE:
				if (ContentOpenManager.IsUseableContennt(5))
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.HEROES_BATTLE_MAIN_PANEL);
				}
				break;
			case QUICK_DIRECTION_UI.UI_FUND:
				Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.EVENT_MAIN_PAENL);
				break;
			case QUICK_DIRECTION_UI.UI_SALE_SHOP:

				Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.CASH_SHOP_PANEL, new BaseUIRelayData(UI_PANEL.CASH_SHOP_PANEL, 1) );
				break;

			case QUICK_DIRECTION_UI.UI_CASH_SHOP:

				Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.CASH_SHOP_PANEL, new BaseUIRelayData(UI_PANEL.CASH_SHOP_PANEL, 0) );

				break;
			case QUICK_DIRECTION_UI.UI_VICTORY_BATTLE_PANEL:
				if (ContentOpenManager.IsUseableContennt(10))
				{
					MultiPVPBattleListPanel.MultiPVPData = null;
					Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.MULTI_PVP_PANEL);
				}
				break;
			case QUICK_DIRECTION_UI.UI_SPIRIT_SANCTUM:
				if (ContentOpenManager.IsUseableContennt(8))
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL);
				}
				break;
			case QUICK_DIRECTION_UI.UI_ITEM_BAG:
				Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.INVEN_PANEL, new BaseUIRelayData(UI_PANEL.INVEN_PANEL, InvenPanel.InvenType.ITEM));
				break;
			case QUICK_DIRECTION_UI.UI_JEWEL_BAG:
				Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.INVEN_PANEL, new BaseUIRelayData(UI_PANEL.INVEN_PANEL, InvenPanel.InvenType.JEWEL));
				break;
			// Any other UI code falls back to the stage map.
			default:
				ShowPanel (UI_PANEL.STAGE_MAP_PANEL);
				break;
			}
			break;
		case QUICK_DIRECTION_TYPE.TYPE_DUNGEON:
				// Value is the dungeon id to focus.
				ShowPanel (UI_PANEL.STAGE_MAP_PANEL).GetComponent<StagePanel>().SetDungeonFocus(long.Parse(Value));
				break;
		case QUICK_DIRECTION_TYPE.TYPE_URL:
			// Value is again read as a QUICK_DIRECTION_UI code; only UI_EVENT opens an external
			// URL, looked up from the event manager by SubValue.
			switch((QUICK_DIRECTION_UI)int.Parse(Value))
			{
			case QUICK_DIRECTION_UI.UI_EVENT:
				Application.OpenURL(Singleton<GameManager>.instance.EventManager.GetURL(SubValue));
				break;
			}			
			break;
		}
	}

	public void ShowFriendPanel()
	{
		// Two-step fetch: the request carries the cached friend list version, and FriendTDataAck
		// either opens the panel from the returned data or first asks for the full list.
		WELVAVEX.EFFriendTData.Req newMessage = new WELVAVEX.EFFriendTData.Req ();
		newMessage.version = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().version;
		newMessage.SetCallBack (FriendTDataAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, newMessage, false);
	}
	
	void FriendTDataAck (string data)
	{
		WELVAVEX.EFFriendTData.Ack newAck = NJson.Decode<WELVAVEX.EFFriendTData.Ack> (data);
		// request == 1 asks for a full reload; FriendsListAck stores it and opens the panel
		// without touching FriendMainPanel.curTab, whereas the other path resets the tab to
		// MY_FRIEND.
		if(newAck.request == 1)
		{
			WELVAVEX.EFFriendsList.Req newMessage = new WELVAVEX.EFFriendsList.Req ();
			newMessage.SetCallBack (FriendsListAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, newMessage, false);
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.UpdateFriendTData(newAck);
			FriendMainPanel.curTab = FriendMainPanel.TAB.MY_FRIEND;
			ShowPanel (UI_PANEL.FRIEND_MAIN_PANEL);
		}
	}
	
	void FriendsListAck (string data)
	{
		WELVAVEX.EFFriendsList.Ack newAck = NJson.Decode<WELVAVEX.EFFriendsList.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetFriendsList (newAck);		
		ShowPanel (UI_PANEL.FRIEND_MAIN_PANEL);
	}
	
	public void FriendAddRequest(long uid)
	{
		WELVAVEX.EFFriendAdd.Req newMessage = new WELVAVEX.EFFriendAdd.Req ();
		newMessage.uid = uid;
		newMessage.SetCallBack (FriendAddAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, newMessage, false);
	}
	
	public void FriendAddAck(string data)
	{
		// The request sent joins the friend data that the friend panel lists on its return.
		Singleton<GameManager>.instance.NetworkManager.FriendTDataReq();
	}

	public void ShowGuildPanel()
	{
		// Three paths by the cached clan: none opens the create panel; the master first confirms
		// membership with a summary request; other members load clan info directly. Each path ends
		// in GetClanInfoAck or the create panel.
		if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == 0)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.GUILD_CREATE_PANEL);
		}
		else if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)CLAN_MEMBER_AUTHORITY.MAS)
		{
			WELVAVEX.EFClanSummaryGet.Req newMessage = new WELVAVEX.EFClanSummaryGet.Req ();
			newMessage.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
			newMessage.SetCallBack (ClanSummaryGetAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, newMessage, false);				
		}
		else
		{
			WELVAVEX.EFClanInfoGet.Req newMessage = new WELVAVEX.EFClanInfoGet.Req ();
			newMessage.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
			newMessage.SetCallBack (GetClanInfoAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, newMessage, false);
		}
	}
	
	void ClanSummaryGetAck (string data)
	{
		WELVAVEX.EFClanSummaryGet.Ack newAck = NJson.Decode<WELVAVEX.EFClanSummaryGet.Ack>(data);		
		// grade 0 in the reply means membership has ended: the cached clan is reset and the create
		// panel opens.
		if (newAck.grade == 0)
		{//방금 탈퇴했음							
			Singleton<GameManager>.instance.NetdataManager.ResetJoinClan ();
			Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.GUILD_CREATE_PANEL);
		}
		else if (newAck.grade == (int)CLAN_MEMBER_AUTHORITY.MAS)//길드장일때
		{
			// The whole clan is loaded, as for the other grades: the panel opens a summary as a
			// visitor's view, without the master's management.
			WELVAVEX.EFClanInfoGet.Req newMessage = new WELVAVEX.EFClanInfoGet.Req ();
			newMessage.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
			newMessage.SetCallBack (GetClanInfoAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, newMessage, false);
		}
		else //직위가 바뀜
		{
			// Any other grade differs from the cached master grade, so the cache is updated and
			// the chat channel reconnected before the clan is loaded.
			Singleton<GameManager>.instance.NetdataManager.GetJoinClan ().grade = newAck.grade;
			Singleton<GameManager>.instance.ChatManager.ConnectChannel (true);
			WELVAVEX.EFClanInfoGet.Req newMessage = new WELVAVEX.EFClanInfoGet.Req ();
			newMessage.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
			newMessage.SetCallBack (GetClanInfoAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, newMessage, false);	
		}
	}

	void GetClanInfoAck (string data)
	{
		// Caches the clan and passes the same object to the main panel as relay data.
		WELVAVEX.EFClanInfoGet.Ack newAck = NJson.Decode<WELVAVEX.EFClanInfoGet.Ack> (data);
		Singleton<GameManager>.instance.NetdataManager.SetClan (newAck.clan);
		Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.GUILD_MAIN_PANEL, new BaseUIRelayData(UI_PANEL.GUILD_MAIN_PANEL, newAck.clan));
	}

	public void ShowVisitPanel(long uid)
	{
		WELVAVEX.EFUserSummary.Req newMessage = new WELVAVEX.EFUserSummary.Req ();
		newMessage.uid = uid;
		newMessage.SetCallBack (UserSummaryAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, newMessage, false);
	}
	
	void UserSummaryAck (string data)
	{
		WELVAVEX.EFUserSummary.Ack newAck = NJson.Decode<WELVAVEX.EFUserSummary.Ack> (data);
		// An open visit panel is hidden first so ShowPanel loads it afresh instead of
		// re-initializing it in place.
		if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.VISIT_PANEL);
		}
		Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.VISIT_PANEL, new BaseUIRelayData(UI_PANEL.VISIT_PANEL, newAck.summary));
	}

	public void ShowUserSummaryPanel(long uid)
	{
		WELVAVEX.EFUserSummary.Req newMessage = new WELVAVEX.EFUserSummary.Req ();
		newMessage.uid = uid;
		newMessage.SetCallBack (ShowUserSummaryAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, newMessage, false);
	}
	
	void ShowUserSummaryAck (string data)
	{
		WELVAVEX.EFUserSummary.Ack newAck = NJson.Decode<WELVAVEX.EFUserSummary.Ack> (data);
		// A null reply or summary opens nothing.
		if (newAck == null || newAck.summary == null)
		{
			return;
		}
		Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.USER_SUMMARY_POPUP_PANEL, new BaseUIRelayData(UI_PANEL.USER_SUMMARY_POPUP_PANEL, newAck.summary));
	}
	#endregion

	#region ToolTip 관련 Function
	/// <summary>
	/// Open tooltips keyed by the Transform they point at, so each anchor has at most one tooltip.
	/// A key may turn into a destroyed Transform; Update's sweep and HideToolTip handle that case.
	/// </summary>
	public Dictionary<Transform, LDBaseTooltip> TooltipList= new Dictionary<Transform, LDBaseTooltip>();

	public void ShowToolTip(TOOLTIP_TYPE tooltipType, Transform pointTrs, Vector3 pointScale ,params object[] Params)
	{
		// Each case loads its tooltip prefab under UIRoot, fills it with Params, gives it a panel
		// depth above the relevant panel, places it around the anchor with
		// ToolTipSetPosByScreenInside and records it. Apart from SimpleTip, a second request for
		// the same anchor is ignored.
		switch (tooltipType)
		{
		case TOOLTIP_TYPE.TitleOneDescOne:
		{
			if (TooltipList.ContainsKey(pointTrs))
				return;
			GameObject toolTip = ResourceManager.LoadPrefap("UI/LDToDoToolTip");
			Util.AttatchChild(toolTip, UIRoot, Vector3.one);
			LDToDoTooltip newToolTip = toolTip.GetComponent<LDToDoTooltip>();
			newToolTip.SetData(Params);
			UIPanel panel = NGUITools.FindInParents<UIPanel>(pointTrs);
			// Subtracting -1000 adds 1000: an anchor panel at depth 3000 puts the tooltip at 4000.
			newToolTip.SetPanelDepth(panel.depth - -1000);//-1000은 버튼중에서 Panel이 가장 앞에있을때 적용으로 해당 Panel위에 설정
			ToolTipSetPosByScreenInside(newToolTip, pointTrs, pointScale);
			TooltipList.Add(pointTrs, newToolTip);
			// Pushed a further 1000 toward negative z after placement.
			toolTip.transform.localPosition += Variable.GetVector3(0, 0, -1000);
		}
			break;
		case TOOLTIP_TYPE.SimpleTip:
		{
			// SimpleTip refreshes an existing tooltip's content in place, keeping its position.
			if (TooltipList.ContainsKey(pointTrs))
			{
				TooltipList[pointTrs].SetData(Params);
			}
			else
			{
				GameObject toolTip = ResourceManager.LoadPrefap("UI/LDSimpleTooltip");
				Util.AttatchChild(toolTip, UIRoot, Vector3.one);
				LDSimpleTooltip newToolTip = toolTip.GetComponent<LDSimpleTooltip>();
				newToolTip.SetData(Params);
				UIPanel panel = NGUITools.FindInParents<UIPanel>(pointTrs);
				// SimpleTip sits only 500 above its anchor's panel, against 1000 for the other
				// kinds.
				newToolTip.SetPanelDepth(panel.depth - -500);//배틀 맵,영웅전의 기물정보 미리보기를 위함
				ToolTipSetPosByScreenInside(newToolTip, pointTrs, pointScale);
				TooltipList.Add(pointTrs, newToolTip);
				toolTip.transform.localPosition += Variable.GetVector3(0, 0, -1000);
			}			
		}
			break;
		case TOOLTIP_TYPE.Energy:
		{
			if (TooltipList.ContainsKey(pointTrs))
				return;
			GameObject toolTip = ResourceManager.LoadPrefap("UI/LDEnergyTooltip");
			Util.AttatchChild(toolTip, UIRoot, Vector3.one);
			LDEnergyTooltip newToolTip = toolTip.GetComponent<LDEnergyTooltip>();
			newToolTip.SetData(Params);
			UIPanel panel = NGUITools.FindInParents<UIPanel>(pointTrs);
			newToolTip.SetPanelDepth(panel.depth - -1000);//-1000은 버튼중에서 Panel이 가장 앞에있을때 적용으로 해당 Panel위에 설정
			ToolTipSetPosByScreenInside(newToolTip, pointTrs, pointScale);
			TooltipList.Add(pointTrs, newToolTip);
			toolTip.transform.localPosition += Variable.GetVector3(0, 0, -1000);
		}
			break;
		case TOOLTIP_TYPE.CharInfo:
		{
			if (TooltipList.ContainsKey(pointTrs))
				return;
			GameObject toolTip = ResourceManager.LoadPrefap("UI/LDCharacterTooltip");
			Util.AttatchChild(toolTip, UIRoot, Vector3.one);
			LDCharacterTooltip newToolTip = toolTip.GetComponent<LDCharacterTooltip>();
			newToolTip.SetData(Params);
			BasePanel panel = NGUITools.FindInParents<BasePanel>(pointTrs);

			// Anchors on a PAGE take their depth from the asset panel instead, which this reads
			// without a check, so the asset panel has to be open for page anchors.
			if (panel.panelType == BasePanel.PANEL_TYPE.PAGE)
			{
				newToolTip.SetPanelDepth(GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<UIPanel>().depth - -1000);//-1000은 버튼중에서 Panel이 가장 앞에있을때 적용으로 해당 Panel위에 설정
			}
			else
			{
				newToolTip.SetPanelDepth (panel.GetComponent<UIPanel>().depth - -1000);
			}
			ToolTipSetPosByScreenInside(newToolTip, pointTrs, pointScale);
			toolTip.transform.localPosition += Variable.GetVector3(0, 0, -1000);
			TooltipList.Add(pointTrs, newToolTip);
		}
			break;
		case TOOLTIP_TYPE.ITEM:
		{
			if (TooltipList.ContainsKey(pointTrs))
				return;
			GameObject toolTip = ResourceManager.LoadPrefap("UI/LDItemTooltip");
			Util.AttatchChild(toolTip, UIRoot, Vector3.one);
			LDItemToolTip newToolTip = toolTip.GetComponent<LDItemToolTip>();
			newToolTip.SetData(Params);
			BasePanel panel = NGUITools.FindInParents<BasePanel>(pointTrs);

			if (panel.panelType == BasePanel.PANEL_TYPE.PAGE)
			{
				newToolTip.SetPanelDepth(GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<UIPanel>().depth - -1000);//-1000은 버튼중에서 Panel이 가장 앞에있을때 적용으로 해당 Panel위에 설정
			}
			else
			{
				newToolTip.SetPanelDepth (panel.GetComponent<UIPanel>().depth - -1000);
			}
			ToolTipSetPosByScreenInside(newToolTip, pointTrs, pointScale);
			toolTip.transform.localPosition += Variable.GetVector3(0, 0, -1000);
			TooltipList.Add(pointTrs, newToolTip);
		}
			break;
		case TOOLTIP_TYPE.Jewel:
		{
			if(TooltipList.ContainsKey(pointTrs))
				return;
			GameObject toolTip = ResourceManager.LoadPrefap("UI/LDJewelTooltip");
			Util.AttatchChild(toolTip, UIRoot, Vector3.one);
			LDJewelTooltip newToolTip = toolTip.GetComponent<LDJewelTooltip>();
			newToolTip.SetData(Params);
			
			// Without an asset panel the anchor's own panel sets the depth; with one, an open
			// common reward panel takes precedence over the asset panel.
			if (GetPanel(UI_PANEL.ASSET_PANEL) == null)
			{
				UIPanel panel = NGUITools.FindInParents<UIPanel>(pointTrs);
				newToolTip.SetPanelDepth(panel.depth - -1000);//-1000은 버튼중에서 Panel이 가장 앞에있을때 적용으로 해당 Panel위에 설정
			}
			else
			{
				if (GetPanel(UI_PANEL.COMMON_REWARD_PANEL) != null)
				{
					newToolTip.SetPanelDepth(GetPanel(UI_PANEL.COMMON_REWARD_PANEL).GetComponent<UIPanel>().depth - -1000);	
				}
				else
				{
					newToolTip.SetPanelDepth(GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<UIPanel>().depth - -1000);	
				}
			}
			ToolTipSetPosByScreenInside(newToolTip, pointTrs, pointScale);
			newToolTip.transform.localPosition += Variable.GetVector3(0, 0, -1000);
			TooltipList.Add(pointTrs, newToolTip);
		}
			break;
		case TOOLTIP_TYPE.Skill:
		{
			if (TooltipList.ContainsKey(pointTrs))
				return;
			GameObject toolTip = (GameObject)ResourceManager.LoadPrefap("UI/Collection/SkillTooltipPanel");
			Util.AttatchChild(toolTip, UIRoot, Vector3.one);
			SkillTooltipPanel newToolTip = toolTip.GetComponent<SkillTooltipPanel>();
			newToolTip.SetData(Params);
			
			UIPanel panel = NGUITools.FindInParents<UIPanel>(pointTrs);
			newToolTip.SetPanelDepth(panel.depth - -1000);
			
			ToolTipSetPosByScreenInside(newToolTip, pointTrs, pointScale);
			TooltipList.Add(pointTrs, newToolTip);
			toolTip.transform.localPosition += Variable.GetVector3(0, 0, -1000);
		}
			break;
		}
	}
	
	public void HideAllToolTip()
	{
		// Copies the values and clears the dictionary before destroying. Object.Destroy takes
		// effect at the end of the frame, so the objects still exist briefly after the list is
		// empty.
		if (TooltipList.Count == 0)
			return;
		List<LDBaseTooltip> TooltiplistBuffer = new List<LDBaseTooltip>(TooltipList.Values);
		TooltipList.Clear();
		for (int i = 0; i < TooltiplistBuffer.Count; i++)
		{
			GameObject.Destroy(TooltiplistBuffer[i].gameObject);
		}
	}
	
	public bool CheckTooltipEscape()
	{
		// if anything to hide, hide it.
		if (TooltipList.Count == 0)
		{
			return false;
		}

		// Destroying inside the loop is allowed because the dictionary itself is cleared only
		// after it. Returning true tells Update that Escape has been consumed.
		foreach (Transform kKey in TooltipList.Keys)
		{
			GameObject.Destroy(TooltipList[kKey].gameObject);
		}
		
		TooltipList.Clear();
		return true;
	}

	public void HideToolTip(Transform pointTrs)
	{
		// The pointTrs == null branch catches a destroyed anchor: Unity's == reports it as null,
		// yet as a dictionary key it still matches its entry. In both branches a tooltip whose own
		// object is already gone is only dropped from the list.
		if (!TooltipList.ContainsKey(pointTrs))
		{
			return;
		}

		if (pointTrs == null)
		{
			if (TooltipList[pointTrs]!=null)//프리팹자체역시 파괴후 재호출시 예외처리
			{
				GameObject.Destroy (TooltipList[pointTrs].gameObject);
			}
			TooltipList.Remove(pointTrs);
		}
		else
		{
			if (TooltipList[pointTrs]==null)//프리팹자체역시 파괴후 재호출시 예외처리
			{
				TooltipList.Remove(pointTrs);
				return;
			}
			GameObject.Destroy (TooltipList[pointTrs].gameObject);
			TooltipList.Remove(pointTrs);
		}
	}

	/// <summary>
	///  Hide ToolTip
	/// </summary>
	/// <param name="kToolTipObj"> 
	///  ToolTip resource GameObject 
	/// </param>
	public void HideToolTip(GameObject kToolTipObj)
	{
		// Reverse lookup from a tooltip object to its anchor, then the same removal as by anchor;
		// an unknown object does nothing.
		Transform kChangeKey = null;
		foreach (KeyValuePair<Transform, LDBaseTooltip> pair in TooltipList)
		{
			if (pair.Value.gameObject == kToolTipObj)
			{
				kChangeKey = pair.Key;
				break;
			}
		}

		if(kChangeKey != null)
		{
			HideToolTip(kChangeKey);
		}
	}

	/// <summary>
	/// Indices into the four-slot arrays of ToolTipSetPos and CheckOverlapAllToolTip; MAX is the
	/// last index, so the arrays are MAX + 1 long.
	/// </summary>
	struct RectType
	{
		public const int TopRECT = 0;
		public const int RightRECT = 1;
		public const int BotRECT = 2;
		public const int LeftRECT = 3;
		public const int MAX = 3;
	}

	public void ToolTipSetPosByScreenInside(LDBaseTooltip newToolTip, Transform newPointTrs, Vector3 newPointScale)
	{
		// Tries placements in a fixed order and keeps the first that IsInScreen accepts: top,
		// right, bottom, left of the anchor, then the corners left-top, right-top, left-bottom,
		// right-bottom. Each attempt really moves the tooltip, so the accepted one is already
		// applied when the method returns.
		newToolTip.pointScale = newPointScale;
		
		newToolTip.SetPosWpByTop(newPointTrs.position);
		if (newToolTip.IsInScreen())
			return;
		newToolTip.SetPosWpByRight(newPointTrs.position);
		if (newToolTip.IsInScreen())
			return;
		newToolTip.SetPosWpByBot(newPointTrs.position);
		if (newToolTip.IsInScreen())
			return;
		newToolTip.SetPosWpByLeft(newPointTrs.position);
		if (newToolTip.IsInScreen())
			return;
		newToolTip.SetPosWpByLT(newPointTrs.position);
		if (newToolTip.IsInScreen())
			return;
		newToolTip.SetPosWpByRT(newPointTrs.position);
		if (newToolTip.IsInScreen())
			return;
		newToolTip.SetPosWpByLB(newPointTrs.position);
		if (newToolTip.IsInScreen())
			return;
		newToolTip.SetPosWpByRB(newPointTrs.position);
		if (newToolTip.IsInScreen())
			return;
		
		// Nothing fit: SetPosWpByInScreen positions it as the last resort.
		newToolTip.SetPosWpByInScreen(newPointTrs.position);
	}

	public void ToolTipSetPos(LDBaseTooltip newToolTip, Transform newPointTrs, Vector3 newPointScale)
	{
		// Alternative placement that also avoids other open tooltips. The four side positions are
		// applied only to record their rects; a later call applies the chosen one.
		newToolTip.pointScale = newPointScale;

		//Lineup Compare
		newToolTip.SetPosWpByTop(newPointTrs.position);
		Rect TopRect = newToolTip.GetToolTipRect();
		newToolTip.SetPosWpByRight(newPointTrs.position);
		Rect RightRect = newToolTip.GetToolTipRect();
		newToolTip.SetPosWpByBot(newPointTrs.position);
		Rect BotRect = newToolTip.GetToolTipRect();
		newToolTip.SetPosWpByLeft(newPointTrs.position);
		Rect LeftRect = newToolTip.GetToolTipRect();

		bool[] resultInScreen = new bool[RectType.MAX+1]{
			Util.IsScreenInRect(TopRect), Util.IsScreenInRect(RightRect), Util.IsScreenInRect(BotRect), Util.IsScreenInRect(LeftRect)
		};
		bool[] resultOverlap = CheckOverlapAllToolTip(new Rect[RectType.MAX+1]{
			TopRect, RightRect, BotRect, LeftRect
		});

		// When all four sides overlap something, overlap is ignored and the first on-screen side
		// wins in top, right, bottom, left order; if none is on screen, control falls through to
		// the checks below.
		if (resultOverlap[0] && resultOverlap[1] && resultOverlap[2] && resultOverlap[3])
		{
			if(resultInScreen[RectType.TopRECT])
			{
				newToolTip.SetPosWpByTop(newPointTrs.position);
				return;
			}
			if (resultInScreen[RectType.RightRECT])
			{
				newToolTip.SetPosWpByRight(newPointTrs.position);
				return;
			}
			if (resultInScreen[RectType.BotRECT])
			{
				newToolTip.SetPosWpByBot(newPointTrs.position);
				return;
			}
			if (resultInScreen[RectType.LeftRECT])
			{
				newToolTip.SetPosWpByLeft(newPointTrs.position);
				return;
			}
		}

		// Otherwise the first side that is both on screen and free of overlap is used.
		if (resultInScreen[RectType.TopRECT] && !resultOverlap[RectType.TopRECT])
			newToolTip.SetPosWpByTop(newPointTrs.position);
		else if (resultInScreen[RectType.RightRECT] && !resultOverlap[RectType.RightRECT])
			newToolTip.SetPosWpByRight(newPointTrs.position);
		else if (resultInScreen[RectType.BotRECT] && !resultOverlap[RectType.BotRECT])
			newToolTip.SetPosWpByBot(newPointTrs.position);
		else if (resultInScreen[RectType.LeftRECT] && !resultOverlap[RectType.LeftRECT])
			newToolTip.SetPosWpByLeft(newPointTrs.position);
		else
		{
			//Column Compare
			Rect TopColumnRect = new Rect (LeftRect);
			// Column fallback: the left and right rects shifted by their own height, first toward
			// +y then toward -y, tried as left +y, right +y, left -y, right -y; only the screen
			// fit is tested here, overlap is not rechecked.
			TopColumnRect.center += Variable.GetVector2 (0, TopColumnRect.height);
			Rect BotColumnRect = new Rect (RightRect);
			BotColumnRect.center += Variable.GetVector2 (0, RightRect.height);
			Rect TopColumnRect2 = new Rect (LeftRect);
			TopColumnRect2.center -= Variable.GetVector2 (0, TopColumnRect.height);
			Rect BotColumnRect2 = new Rect (RightRect);
			BotColumnRect2.center -= Variable.GetVector2 (0, RightRect.height);
			if(Util.IsScreenInRect(TopColumnRect))
				newToolTip.SetPosWpByRect(newPointTrs.position, TopColumnRect);
			else if (Util.IsScreenInRect(BotColumnRect))
				newToolTip.SetPosWpByRect(newPointTrs.position, BotColumnRect);
			else if (Util.IsScreenInRect(TopColumnRect2))
				newToolTip.SetPosWpByRect(newPointTrs.position, TopColumnRect2);
			else if (Util.IsScreenInRect(BotColumnRect2))
				newToolTip.SetPosWpByRect(newPointTrs.position, BotColumnRect2);
			else
			{
				// Nothing fits: center on the anchor.
				newToolTip.SetPosWpByCenter(newPointTrs.position);
			}
		}
	}

	public bool[] CheckOverlapAllToolTip(Rect[] sourceToolTipRectArray)
	{
		// Flags slot i when rect i overlaps any open tooltip's rect. The result always has four
		// slots, so at most four rects may be passed.
		bool[] resultSwitch = new bool[RectType.MAX+1];
		for(int i = 0; i < sourceToolTipRectArray.Length; ++i)
		{
			foreach (LDBaseTooltip compareToolTip in TooltipList.Values)
			{
				if (sourceToolTipRectArray[i].Overlaps(compareToolTip.GetToolTipRect()))
				{
					resultSwitch[i] = true;
					break;
				}
			}
		}
		return resultSwitch;
	}
	#endregion

	#region NewObj Add,Remove Function
	public GameObject AddNewObj(GameObject AddObj, float fScale = 1f, float fLocalPositionX = 0, float fLocalPositionY = 0, int iCount = 0, bool blue = false)
	{
		// Adds or refreshes the badge child named NewObject; a null target returns null.
		if(AddObj == null)
			return null;
		
		// Existing badge: only its label changes, to iCount, or "!" when iCount is 0 or less;
		// scale, position and the blue background are not reapplied.
		if(AddObj.transform.FindChild("NewObject") != null)
		{
			if(iCount > 0)
				AddObj.transform.FindChild("NewObject").transform.Find("Label").GetComponent<UILabel>().text = iCount.ToString();
			else
				AddObj.transform.FindChild("NewObject").transform.Find("Label").GetComponent<UILabel>().text = "!".ToString();

			return AddObj.transform.FindChild("NewObject").gameObject;
		}
		GameObject newobj = NGUITools.AddChild(AddObj, NewObj);
		newobj.name = "NewObject";
		
		newobj.transform.localScale = Vector3.one * fScale;
		newobj.transform.localPosition = Variable.GetVector3(fLocalPositionX, fLocalPositionY, 0);
		
		UIPanel parentPanel = NGUITools.FindInParents<UIPanel>(AddObj);
		// Five above the nearest parent UIPanel so the badge draws over the content.
		newobj.GetComponent<UIPanel>().depth = parentPanel.depth + 5;
		
		// A fresh badge keeps the prefab's label text when iCount is 0 or less.
		if (iCount>0)
		{
			newobj.transform.Find("Label").GetComponent<UILabel>().text = iCount.ToString();
		}
		if(blue)
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(newobj.transform.Find("BackGround").GetComponent<UISprite>(), "icon_b_badge");
		}
		
		return newobj;
	}
	
	public void RemoveNewObj(GameObject AddObj)
	{
		// Destroyed immediately so an AddNewObj later in the same frame does not find the old
		// badge by name.
		if (AddObj.transform.FindChild("NewObject") == null)
			return;
		
		MonoBehaviour.DestroyImmediate(AddObj.transform.FindChild("NewObject").gameObject);
	}

	public GameObject AddPointObj(GameObject go, float fScale = 1f, float fLocalPositionX = 0, float fLocalPositionY = 0)
	{
		// No pointer is added while the tutorial panel is open; an existing pointer is returned
		// unchanged, otherwise a new one is added one depth above the parent panel.
		if (Singleton<GameManager>.instance.UIManager.GetPanel (UI_PANEL.TUTORIAL_PANEL) != null)//튜토리얼중에는 HandObj안보이도록
			return null;

		if (go == null)
			return null;

		if (go.transform.FindChild("PointObject") != null)
			return go.transform.FindChild("PointObject").gameObject;
		
		GameObject Pointobj = NGUITools.AddChild(go, PointObj);
		Pointobj.name = "PointObject";
		
		Pointobj.transform.localScale = Vector3.one * fScale;
		Pointobj.transform.localPosition = Variable.GetVector3(fLocalPositionX, fLocalPositionY, 0);

		UIPanel parentPanel = NGUITools.FindInParents<UIPanel>(go);
		Pointobj.GetComponent<UIPanel>().depth = parentPanel.depth + 1;

		return Pointobj;
	}

	public void RemovePointObj(GameObject go)
	{
		if (go == null)
			return;

		if (go.transform.FindChild("PointObject") == null)
			return;
		
		MonoBehaviour.DestroyImmediate(go.transform.FindChild("PointObject").gameObject);
	}
	#endregion

	#region Jewel 붙이기
	public GameObject AddJewelEffect(UISprite JewelIcon, float fScale = 1f)
	{
		if (JewelIcon == null)
			return null;
		
		// Any previous effect and color tween are removed first, so calling again replaces rather
		// than stacks.
		if(JewelIcon.transform.FindChild("JewelEffect") != null)
		{
			MonoBehaviour.DestroyImmediate(JewelIcon.transform.FindChild("JewelEffect").gameObject);
		}
		
		if (JewelIcon.GetComponent<TweenColor> () != null)
		{
			MonoBehaviour.DestroyImmediate (JewelIcon.GetComponent<TweenColor> ());
			JewelIcon.color = Color.white;
		}
				
		// Random.Range with ints excludes the upper bound, so the index runs from 0 to Count - 1.
		int randEffect = UnityEngine.Random.Range (0, JewelEffectList.Count);
		GameObject jewelEffect = NGUITools.AddChild(JewelIcon.gameObject, JewelEffectList[randEffect]);
		
		// The fourth prefab also gets a 1.5 s ping-pong tint on the icon itself; RemoveJewelEffect
		// removes that tween and resets the color to white.
		if (randEffect == 3)
		{//특수효과 처리 방법
			TweenColor newEffect = TweenColor.Begin(JewelIcon.gameObject, 1.5f, Color.white);
			newEffect.from = Variable.GetColor(0.63f, 0.53f, 0.53f);
			newEffect.to = Color.white;
			newEffect.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.8f, 1), new Keyframe(1, 1));
			newEffect.style = UITweener.Style.PingPong;
		}
		
		jewelEffect.name = "JewelEffect";
		jewelEffect.transform.localScale = Vector3.one * fScale;
		jewelEffect.transform.localPosition = Variable.GetVector3 (0, 0, 0);
		// All effect sprites, inactive ones included, draw one above the icon.
		foreach (UISprite jewelEffectSprite in jewelEffect.GetComponentsInChildren<UISprite>(true))
		{
			jewelEffectSprite.depth = JewelIcon.depth + 1;
		}
		
		return jewelEffect;
	}
	
	public void RemoveJewelEffect(UISprite JewelIcon)
	{
		// The tween is cleared before the effect check, so the color resets even when no effect
		// child exists.
		if (JewelIcon.GetComponent<TweenColor> () != null)
		{
			MonoBehaviour.DestroyImmediate (JewelIcon.GetComponent<TweenColor> ());
			JewelIcon.color = Color.white;
		}

		if(JewelIcon.transform.FindChild("JewelEffect") == null)
			return;
		
		MonoBehaviour.DestroyImmediate(JewelIcon.transform.FindChild("JewelEffect").gameObject);
	}
	#endregion

	public void RegistHelpPopup (GameObject helpButton, int helpPopupType, object[] Params = null)
	{
		// Assigns onClick, replacing any handler already on the button; helpPopupType and Params
		// are captured for the click.
		UIEventListener.Get (helpButton).onClick = delegate
		{
			ShowHelpPopup (helpPopupType, Params);
		};
	}

	public void ShowHelpPopup(int helpPopupType, object[] Params = null)
	{
		// Each help type calls one setter on the opened panel; an unknown type leaves the panel
		// open with no setter called. CHARACTER_INFO, RECOMMEND_JEWEL and SPIRIT read Params[0],
		// so they need Params.
		GameObject helpPanel = Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.UIHELP_POPUP_PANEL);
		UIHelpPopupPanel helpPanelComponet = helpPanel.GetComponent<UIHelpPopupPanel>();
		
		switch (helpPopupType)
		{
		case (int)HELP_POPUP_TYPE.TRAINING:
		    helpPanelComponet.SetTrainingHelp();
			break;
		case (int)HELP_POPUP_TYPE.TEAM_SETTING:
			helpPanelComponet.SetTeamSettingHelp();
			break;
		case (int)HELP_POPUP_TYPE.EVOLUTION:
			helpPanelComponet.SetCharacterEvolutionHelp();
			break;
		case (int)HELP_POPUP_TYPE.ITEM_ENHANCE:
			helpPanelComponet.SetItemUpgradeHelp();
			break;
		case (int)HELP_POPUP_TYPE.SKILL_UPGRADE:
			helpPanelComponet.SetSkillUpgradeHelp();
			break;
		case (int)HELP_POPUP_TYPE.ITEM_PRODUCTION:
			helpPanelComponet.SetItemProductionHelp();
			break;
		case (int)HELP_POPUP_TYPE.CHARACTER_INFO:
			helpPanelComponet.SetCharInfoHelp(Params[0] as LDCharacterProperty);
			break;
		case (int)HELP_POPUP_TYPE.GOLD_LUCKYBOX:
			helpPanelComponet.SetGoldLuckyBoxHelp();
			break;
		case (int)HELP_POPUP_TYPE.ATTRIBUTE_LUCKYBOX:
			helpPanelComponet.SetAttributeLuckyBoxHelp();
			break;
		case (int)HELP_POPUP_TYPE.DIA_LUCKYBOX:
			helpPanelComponet.SetDiaLuckyBoxHelp();
			break;
		case (int)HELP_POPUP_TYPE.STATE_INFO:
			helpPanelComponet.SetStateInfoHelp();
			break;
		case (int)HELP_POPUP_TYPE.PVP:
			helpPanelComponet.SetPVPHelp();
			break;
		case (int)HELP_POPUP_TYPE.WEEKLY_GACHA:
			helpPanelComponet.SetWeeklyGachaHelp();
			break;
		case (int)HELP_POPUP_TYPE.WEEKLY_DUNGEON:
			helpPanelComponet.SetWeeklyDungeonHelp();
			break;
		case (int)HELP_POPUP_TYPE.IMMORTAL_DUNGEON:
			helpPanelComponet.SetImmortalDungeonHelp();
			break;
		case (int)HELP_POPUP_TYPE.FRIEND_DUNGEON:
			helpPanelComponet.SetFriendDungeonHelp();
			break;
		case (int)HELP_POPUP_TYPE.GUILD:
			helpPanelComponet.SetGuildHelp();
			break;
		case (int)HELP_POPUP_TYPE.BINGO:
			helpPanelComponet.SetBingoHelp();
			break;
		case (int)HELP_POPUP_TYPE.JEWEL:
			helpPanelComponet.SetJewelHelp();
			break;			
		case (int)HELP_POPUP_TYPE.SPIRIT_SANCTUM:
			helpPanelComponet.SetSpiritSanctum();
			break;
		case (int)HELP_POPUP_TYPE.RECOMMEND_JEWEL:
			helpPanelComponet.SetJewelRecommendHelp((int)Params[0]);
			break;
		case (int)HELP_POPUP_TYPE.MULTI_PVP:
			helpPanelComponet.SetMultiPVPHelp();
			break;
		case (int)HELP_POPUP_TYPE.SPIRIT:
			helpPanelComponet.SetSpiritHelp(Params[0] as RowDataContainer.Spirit.DataSegment);
			break;
		case (int)HELP_POPUP_TYPE.SUCTION:
			helpPanelComponet.SetSoulStoneSuctionPanel();
			break;
		case (int)HELP_POPUP_TYPE.JEWEL_TREE:
			helpPanelComponet.SetJewelTreeMileage();
			break;
		case (int)HELP_POPUP_TYPE.STAGE_STORY:
			helpPanelComponet.SetStageStoryPanel();
			break;
		case (int)HELP_POPUP_TYPE.COLLECTION_STORY:
			helpPanelComponet.SetCollectionStoryPanel();
			break;
		case (int)HELP_POPUP_TYPE.COLLECTION_FREATURE:
			helpPanelComponet.SetCollectionFreaturePanel();
			break;
		}
	}

	#region Character GetDirection
	/// <summary>
	/// Set true by ShowCharGetDirAsset; nothing in this class sets it back.
	/// </summary>
	public bool isShowCharGetDir = false;

	public void CheckShowGetDirection(WELVAVEX.GameReward gameReward, WELVAVEX.GameReward gameFirstReward = null)
	{
		// Merges the reward and first-clear reward assets into one list and passes it on.
		List<WELVAVEX.Asset> totalAssetInfoList = new List<WELVAVEX.Asset>();
		
		totalAssetInfoList.AddRange(gameReward.assets.ToArray());
		if(gameFirstReward != null)
		{
			totalAssetInfoList.AddRange(gameFirstReward.assets.ToArray());
		}

		CheckShowGetDirection(totalAssetInfoList);
	}

	public void CheckShowGetDirection(List<WELVAVEX.Asset> totalAssetInfoList)
	{
		// Only character and character-advance assets are queued; every call ends by draining the
		// queue.
		foreach (WELVAVEX.Asset info in totalAssetInfoList)
		{
			if (info.currency == (int)CURRENCY_TYPE.CHARACTER || info.currency == (int)CURRENCY_TYPE.CHARACTER_ADVANCE)
			{
				characterGetDirAssetList.Add(info);
			}			
		}
		
		ShowCharGetDirAsset();
	}

	public void CheckShowGetDirection(WELVAVEX.Asset assetInfo)
	{
		if(assetInfo.currency == (int)CURRENCY_TYPE.CHARACTER || assetInfo.currency == (int)CURRENCY_TYPE.CHARACTER_ADVANCE)
		{
			characterGetDirAssetList.Add(assetInfo);
		}
		
		ShowCharGetDirAsset();
	}

	public List<WELVAVEX.Asset> characterGetDirAssetList = new List<WELVAVEX.Asset>();

	public void ShowCharGetDirAsset()
	{
		int i=0;
		// The i--, i++ step leaves i at 0, so each pass takes the head entry and RemoveAt shifts
		// the next one in; the loop ends when the list is empty.
		for(; i<characterGetDirAssetList.Count; i--, i++)
		{
			int GetDirType = CharacterGetDirectionPanel.TYPE.GET_GAIN_CHAR;
						
			if (characterGetDirAssetList[i].currency == (int)CURRENCY_TYPE.CHARACTER_ADVANCE)
			{
				GetDirType = CharacterGetDirectionPanel.TYPE.GET_GAIN_CHAR_EX;
			}
			
			// If no direction panel is open, the first entry opens it with its data; later entries
			// in the same drain find it open and go through SetData. CHARACTER_ADVANCE assets use
			// the EX direction type.
			if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL) != null)
			{
				Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL).GetComponent<CharacterGetDirectionPanel>().SetData(characterGetDirAssetList[i].value, characterGetDirAssetList[i].count, GetDirType);
			}
			else
			{
				object[] newArg = {characterGetDirAssetList[i].value, characterGetDirAssetList[i].count, GetDirType};
				Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.CHARACTER_GET_DIRECTION_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL, newArg));
			}
			
			isShowCharGetDir = true;
			
			characterGetDirAssetList.RemoveAt(i);
		}
	}
	
	public bool IsAllHideGetDirection()
	{
		if (isShowCharGetDir == true)
		{
			return false;
		}
		return true;
	}

	public string GetDropRateText(float rate)
	{
		// Three bands by table thresholds: at or above DROP_RATE_HIGH shows text 2, at or below
		// DROP_RATE_LOW text 4, otherwise text 3, each after text 1. The bracketed parts are NGUI
		// color tags, [-] closing the last one opened.
		if (rate >= TableManager.GetFixCByParameter ("DROP_RATE_HIGH").Value)
		{//강추
			return "[683E19]" + TableManager.ParseUICode ("Droprate_Display_1", true) + "[-]" + TableManager.ParseUICode ("Droprate_Display_2", true);
		}
		else if (rate <= TableManager.GetFixCByParameter ("DROP_RATE_LOW").Value)
		{//없다
			return "[683E19]" + TableManager.ParseUICode ("Droprate_Display_1", true) + "[-][683E19]" + TableManager.ParseUICode ("Droprate_Display_4", true) + "[-]";
		}
		else
		{//보유확률
			return "[683E19]" + TableManager.ParseUICode ("Droprate_Display_1", true) + "[-]" + TableManager.ParseUICode ("Droprate_Display_3", true);
		}
	}
	#endregion
	
	#region CurrencyLabel
	//글씨는 자동으로 빨갛게 바꿔준다.
	void UpdateAccInfo()
	{
		// EventListener callback registered in Awake.
		UpdateCurrencyCountLabel ();
	}	

	void UpdateCurrencyCountLabel()
	{
		// Alpha applied to the background and extra labels of unaffordable entries.
		float colorNotBuyAble = 0.5f;

		
		for (int i = 0; i < checkCurrencyLabelList.Count; ++i)
		{//현재 활성화된 오브젝트만
			// A destroyed label removes its entry; stepping i back keeps the next entry from being
			// skipped.
			if (checkCurrencyLabelList[i].label == null)
			{//Label 소멸
				checkCurrencyLabelList.RemoveAt(i);
				--i;
				continue;
			}
			
			
			bool isBuyAble = Singleton<GameManager>.instance.NetdataManager.CheckCurrency (checkCurrencyLabelList[i].currencyType,
			                                                                   checkCurrencyLabelList[i].currencyCount,
			                                                                   checkCurrencyLabelList[i].currencyValue);
			                                                                   
			// Thousands separators with at least one digit: 12345 shows as 12,345 and 0 as 0.
			checkCurrencyLabelList[i].label.text = checkCurrencyLabelList[i].currencyCount.ToString("###,##0");
			
			// Affordable entries regain buyAbleColor but not alpha; a dimmed stage map background
			// goes back to 1 only when SetCurrencyCountLabel re-registers that label.
			if (isBuyAble)
			{
				checkCurrencyLabelList[i].label.color = checkCurrencyLabelList[i].buyAbleColor;
			}
			else
			{
				checkCurrencyLabelList[i].label.color = checkCurrencyLabelList[i].buyNotAbleColor;
				
				if(checkCurrencyLabelList[i].BackGroundTexture != null)
				{
					checkCurrencyLabelList[i].BackGroundTexture.alpha = colorNotBuyAble;
				}

				if (checkCurrencyLabelList[i].textLabel != null)
				{
					checkCurrencyLabelList[i].textLabel.alpha = colorNotBuyAble;
				}

				if (checkCurrencyLabelList[i].textCountLabel01 != null)
				{
					checkCurrencyLabelList[i].textCountLabel01.alpha = colorNotBuyAble;
				}

				if (checkCurrencyLabelList[i].textCountLabel02 != null)
				{
					checkCurrencyLabelList[i].textCountLabel02.alpha = colorNotBuyAble;
				}
			}
		}
	}
	
	public void SetCurrencyCountLabel(UILabel label, int currencyType, int currencyCount, long currencyValue = 0, bool isStageMap = false)
	{
		// Registers or updates the label's cost and then refreshes all tracked labels at once.
		// isStageMap also links the sibling Background sprite and TitleLabel under the label's
		// parent for dimming.
		UnityEngine.Color buyNotAbleColor = Variable.GetColor (255, 36, 36);
		
		int i = 0;
		for (; i < checkCurrencyLabelList.Count; ++i)
		{
			if (checkCurrencyLabelList[i].label == label)
			{
				checkCurrencyLabelList[i].currencyType = currencyType;
				checkCurrencyLabelList[i].currencyCount = currencyCount;
				checkCurrencyLabelList[i].currencyValue = currencyValue;
				// An existing entry keeps the color stored at its first registration, because the
				// label may already be tinted with the unaffordable color by now.
				checkCurrencyLabelList[i].buyAbleColor = checkCurrencyLabelList[i].buyAbleColor;
				checkCurrencyLabelList[i].buyNotAbleColor = buyNotAbleColor;

				if (isStageMap)
				{
					checkCurrencyLabelList[i].BackGroundTexture = label.transform.parent.FindChild("Background").GetComponent<UISprite>();;
					checkCurrencyLabelList[i].BackGroundTexture.alpha = 1;

					checkCurrencyLabelList[i].textLabel = label.transform.parent.Find("TitleLabel").GetComponent<UILabel>();
				}

				UpdateCurrencyCountLabel ();
				return;
			}
		}
		
		CurrencyLabel newCurrencyLabel = new CurrencyLabel();
		newCurrencyLabel.label = label;
		newCurrencyLabel.currencyType = currencyType;
		newCurrencyLabel.currencyCount = currencyCount;
		newCurrencyLabel.currencyValue = currencyValue;
		// A new entry takes the label's current color as its affordable color.
		newCurrencyLabel.buyAbleColor = label.color;
		newCurrencyLabel.buyNotAbleColor = buyNotAbleColor;

		if(isStageMap)
		{
			newCurrencyLabel.BackGroundTexture = label.transform.parent.FindChild("Background").GetComponent<UISprite>();
			newCurrencyLabel.textLabel = label.transform.parent.Find("TitleLabel").GetComponent<UILabel>();
		}

		checkCurrencyLabelList.Add (newCurrencyLabel);

		UpdateCurrencyCountLabel ();
	}
	
	public void RemoveCurrencyCountLabel(UILabel label)
	{
		// Restores the stored color and removes every entry for that label.
		for (int i = 0; i < checkCurrencyLabelList.Count; ++i)
		{
			if (checkCurrencyLabelList[i].label == label)
			{
				label.color = checkCurrencyLabelList[i].buyAbleColor;
				checkCurrencyLabelList.RemoveAt (i);
				--i;
			}
		}
	}
	
	public void RemoveAllCurrencyCountLabel()
	{
		// The --i, ++i step leaves i at 0, so the loop empties the list from the front, restoring
		// each label's color.
		for (int i = 0; i < checkCurrencyLabelList.Count; --i, ++i)
		{
			checkCurrencyLabelList[i].label.color = checkCurrencyLabelList[i].buyAbleColor;
			checkCurrencyLabelList.RemoveAt (i);
		}
	}
	#endregion

	#region Return of the Ending SpineStoryIcon

	public static GameObject GetSpineStoryIcon(string strIconName)
	{
		// Loads from a bundle path under UI/Spine/StoryIcons; the cast needs the loaded object to
		// be a GameObject.
		return (GameObject)LDResourceManager.LoadBundlePrefab("UI/Spine/StoryIcons/"+ strIconName);
	}
	
	public static void CreateSpineStoryIcon(string strIconName, GameObject kParentRoot)
	{
		// Keeps the current content when any child's name contains strIconName, a substring test:
		// asking for Hero keeps a child named HeroBoss.
		for(int i = 0; i < kParentRoot.transform.childCount; i++)
		{
			Transform kChild = kParentRoot.transform.GetChild(i);
			if(kChild == null)
			{
				continue;
			}

			if(kChild.gameObject.name.Contains(strIconName) == true)
			{
				return;
			}
		}


		// Otherwise every child is removed before the new icon is attached; if loading returns
		// null, the parent is left empty.
		NGUITools.RemoveAllChild(kParentRoot);

		GameObject kResult = GetSpineStoryIcon(strIconName);
		if(kResult != null)
		{
			Util.AttatchChild(kResult, kParentRoot, Vector3.one);
		}
	}
	#endregion

	#region EventPopup
	public void ShowEventPopupPanel(int ShowType)
	{
		// Gives up when there is no event popup entry for ShowType, content 2 is not usable, or a
		// tutorial or quest popup is open or queued.
		if (Singleton<GameManager>.instance.EventManager.GetEventPopupList(ShowType).Count <= 0)
		{
			return;
		}

		if (!ContentOpenManager.IsUseableContennt(2, false))
		{
			return;
		}

		if (Singleton<GameManager>.instance.UIManager.GetPanel (UI_PANEL.TUTORIAL_PANEL) != null)
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.UIManager.GetPanel (UI_PANEL.QUEST_PANEL) != null)
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.UIManager.IsReservedPopup (UI_PANEL.TUTORIAL_PANEL))
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.UIManager.IsReservedPopup (UI_PANEL.QUEST_PANEL))
		{
			return;
		}

		// Any queued event popup is dropped and an open one hidden, so only this request remains.
		// Hiding it also runs HidePanel's attendance check.
		Singleton<GameManager>.instance.UIManager.RemoveReserverdPopup (UI_PANEL.EVENT_POPUP_PANEL);
		if (Singleton<GameManager>.instance.UIManager.GetPanel (UI_PANEL.EVENT_POPUP_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.EVENT_POPUP_PANEL);
		}
		
		// ShowType is the relay value; the popup is queued if another popup is still open.
		Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.EVENT_POPUP_PANEL, ShowType);
	}
	#endregion

	#region AttendancePopup
	public void ShowAttendancePanel()
	{
		// Once per local day per account: the key is the account UID followed by
		// AttendanceDayOfYear, compared with today's day of year. The day is written only in
		// EventListAck, so calls made before the reply arrives pass this check again.
		if (PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "AttendanceDayOfYear") == Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear)
		{
			return;
		}

		if (!ContentOpenManager.IsUseableContennt(2, false))
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.EventManager.GetCurAttendanceEvent () == null)
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.UIManager.GetPanel (UI_PANEL.TUTORIAL_PANEL) != null)
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.UIManager.GetPanel (UI_PANEL.QUEST_PANEL) != null)
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.UIManager.IsReservedPopup (UI_PANEL.TUTORIAL_PANEL))
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.UIManager.IsReservedPopup (UI_PANEL.QUEST_PANEL))
		{
			return;
		}

		WELVAVEX.EFEventList.Req newMessage = new WELVAVEX.EFEventList.Req();
		newMessage.SetCallBack(EventListAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, newMessage, false);
	}
	
	void EventListAck(string data)
	{
		// Stores the event list, records today, shows the attendance popup (queued behind any open
		// popup) and raises two refresh events.
		WELVAVEX.EFEventList.Ack json = NJson.Decode<WELVAVEX.EFEventList.Ack>(data);
		Singleton<GameManager>.instance.EventManager.eventList = json.iList;
		PlayerPrefs.SetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "AttendanceDayOfYear", Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear);
		
		Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.ATTENDANCE_PANEL);
		EventListener.TriggerEvent("UpdateEventButton");
		EventListener.TriggerEvent("UpdateEventInfo");
	}
	#endregion
	
	#region ReviewPopup
	public void ShowReviewPopupPanel()
	{
		// A chain of gates; the popup opens only if every one passes. This method reads the
		// per-account day and level keys but does not write them.
		if (PlayerPrefs.GetInt("ShowReview", 0) == 1)
		{//구글 사람 안거침
			return;
		}
		
		if (Singleton<GameManager>.instance.NetdataManager.GetClientData("Review", string.Empty) == "1")
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.NetdataManager.GetService() == 2)
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.NetdataManager.GetAccLimitReview() > 0)
		{//정지중이면 더이상 안구글
			return;
		}
		
		if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() < TableManager.GetFixCByParameter("REVIEW_FIRST").Value)
		{
			return;
		}
		
		long accountUID = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
		// Shown at most once per local day of year for each account.
		if (PlayerPrefs.GetInt(accountUID.ToString () + "ReviewPopupDayOfYear") == Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear)
		{
			return;
		}
		
		// Held back while the stored level is above the current account level.
		if (PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString () + "ReviewPopupLevel") > Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.UIManager.GetPanel (UI_PANEL.TUTORIAL_PANEL) != null)
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.UIManager.GetPanel (UI_PANEL.QUEST_PANEL) != null)
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.UIManager.IsReservedPopup (UI_PANEL.TUTORIAL_PANEL))
		{
			return;
		}
		
		if (Singleton<GameManager>.instance.UIManager.IsReservedPopup (UI_PANEL.QUEST_PANEL))
		{
			return;
		}
		
		ShowPopupPanel (UI_PANEL.REVIEW_POPUP_PANEL);
	}
	#endregion

	#region ShowReward
	public void ShowRewardPopup(WELVAVEX.Event.Reward reward)
	{
		if (reward == null)
		{
			return;
		}

		// Only reward type 9 opens a popup, the character reward one, with the whole reward as
		// relay data; other types do nothing.
		switch (reward.type)
		{
		case 9:
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.REWARD_CHARACTER_POPUP, new BaseUIRelayData(UI_PANEL.REWARD_CHARACTER_POPUP, reward));
		}
			break;
		}
	}
	#endregion

	#region FocusPanel
	public void ShowGuideArrow(Transform Root, Transform RootPanelObject)
	{
		// Adds the guide arrow only when Root has no children; later calls just reactivate its
		// first child if hidden. Both paths fade alpha in from 0.
		if (Root.transform.childCount <= 0)
		{
			GameObject ArrowPanel = NGUITools.AddChild (Root.gameObject, ResourceManager.ResourcesLoad ("UI/Common/FocusGuidePanel") as GameObject);

			// One above the deepest UIPanel under RootPanelObject, inactive ones included; at
			// least 1, since the search starts from 0.
			int depth = 0;
			foreach (UIPanel RootPanel in RootPanelObject.GetComponentsInChildren<UIPanel>(true))
			{
				if (depth < RootPanel.depth)
				{
					depth = RootPanel.depth;
				}
			}
			ArrowPanel.GetComponent<UIPanel> ().depth = depth + 1;

			TweenAlpha.Begin (ArrowPanel, 0.5f, 1f).from = 0f;
		}
		else if (!Root.transform.GetChild(0).gameObject.activeSelf)
		{
			Root.transform.GetChild(0).gameObject.SetActive(true);
			TweenAlpha.Begin (Root.transform.GetChild(0).gameObject, 1f, 1f).from = 0f;
		}
	}
	#endregion

	#region SavePanel
	public void SaveNextScenePanel()
	{
		// Collects relay data of live panels flagged bSavedNextScene. The list is not cleared
		// here, so a second save before loading adds the same panels again.
		foreach (UI_PANEL panel in activePanel.Keys)
		{
			if (activePanel[panel] != null && activePanel[panel].GetComponent<BasePanel>() .bSavedNextScene)
			{
				BaseUIRelayData saveData = activePanel[panel].GetComponent<BasePanel>().GetPanelData();
				
				saveNextScenePanelList.Add(saveData);
			}
		}
	}
	
	public void LoadNextScenePanel()
	{
		// Replays in saved order through ShowPanel, then empties the list; a panel that is already
		// open is re-initialized rather than reloaded.
		for (int i=0; i<saveNextScenePanelList.Count; ++i)
		{
			ShowPanel (saveNextScenePanelList [i].panel, saveNextScenePanelList [i]);
		}
		saveNextScenePanelList.Clear ();
	}
	#endregion

	#region Spirit
	/// <summary>
	/// Spirits waiting for the direction panel; the one being shown is not in the list.
	/// </summary>
	private List<SpiritGetDirectionPanel.SpiritDir> GetDirSpiritList = new List<SpiritGetDirectionPanel.SpiritDir>();
	public enum ShowSpiritGetFadeDir { GET, FADE_OUT_COMPLETE }
	
	public void ShowSpiritGetDirection(WELVAVEX.Spirit spiritInfo = null, int dirType = (int)ShowSpiritGetFadeDir.GET)
	{
		// A null spirit means advance: the open panel starts the next queued spirit. With no panel
		// open or nothing queued, nothing happens.
		if (spiritInfo == null)
		{
			if (GetPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL) != null)
			{
				if (GetDirSpiritList.Count > 0)
				{
					GetPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL).GetComponent<SpiritGetDirectionPanel>().StartSpiritGetDirection(GetDirSpiritList[0]);
					GetDirSpiritList.RemoveAt(0);
				}
			}
		}
		else
		{
			// Spirits without a table row or below SPIRIT_GATE_GOOD_GRADE get no direction at all.
			if ((TableManager.GetSpiritByGroup_Grade(spiritInfo.group,spiritInfo.grade) == null)
				|| (spiritInfo.grade < (int)TableManager.GetFixCByParameter("SPIRIT_GATE_GOOD_GRADE").Value))
			{
				return;
			}

			SpiritGetDirectionPanel.SpiritDir newSpiritDir = new SpiritGetDirectionPanel.SpiritDir();
			newSpiritDir.spiritInfo = spiritInfo;
			newSpiritDir.dirType = dirType;
			
			// With no panel open the spirit opens it directly; otherwise it is queued for a later
			// advance call.
			if (GetPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL) == null)
			{
				if (GetPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL) == null)
				{
					ShowPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL , new BaseUIRelayData (UI_PANEL.SPIRIT_GET_DIRECTION_PANEL, newSpiritDir));
				}
				else
				{
					GetDirSpiritList.Add(newSpiritDir);
				}
			}
			else
			{
				GetDirSpiritList.Add(newSpiritDir);
			}
		}
	}
	
	public bool IsShowSpiritGetDirection()
	{
		// True while spirits are still queued; the one on screen does not count.
		if (GetDirSpiritList.Count == 0)
		{
			return false;
		}
		return true;
	}
	#endregion

	#region BlurAndRenderTarget
	public void ShowBlurPanel( bool show, GameObject go )
	{
		if(show == true)
		{

			// Show: a second camera object is created under UIRoot from the UI camera, named
			// UIPopupCamera so the hide path can find it, and go is moved to the UIPopup layer.
			GameObject goUIRenderCamera = NgObject.CreateGameObject(Singleton<GameManager>.instance.UIManager.UIRoot.transform, Singleton<GameManager>.instance.UIManager.uiCamera.gameObject);
			goUIRenderCamera.name = "UIPopupCamera";
			Util.SetLayer( goUIRenderCamera.gameObject, "UIPopup" );
			// Depth one above the UI camera so it renders afterwards, and its culling mask sees
			// only the UIPopup layer.
			goUIRenderCamera.camera.depth = Singleton<GameManager>.instance.UIManager.uiCamera.camera.depth + 1;
			goUIRenderCamera.camera.cullingMask = 1 << LayerMask.NameToLayer("UIPopup");

			Util.SetLayer( go, "UIPopup" );
			

			Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.MAIN_CAMERA_RENDER_TARGET_PANEL );
			Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.BLUR_PANEL );
			
		}
		else
		{
			// Hide: destroys the first child named UIPopupCamera and hides both panels; go's layer
			// is not restored here.
			if( null != Singleton<GameManager>.instance.UIManager.UIRoot.transform.FindChild("UIPopupCamera") )
			{
				ResourceManager.Destroy( Singleton<GameManager>.instance.UIManager.UIRoot.transform.FindChild("UIPopupCamera").gameObject );
			}

			Singleton<GameManager>.instance.UIManager.HidePanel( UI_PANEL.MAIN_CAMERA_RENDER_TARGET_PANEL );
			Singleton<GameManager>.instance.UIManager.HidePanel( UI_PANEL.BLUR_PANEL );

			
		}
		
		

	}

	public int GetBlurRenderTextureWidth()
	{
		// Fixed render texture width.
		return 800;
	}

	public int GetBlurRenderTextureHight()
	{
		// Height keeps the screen's aspect: 1920×1080 gives 800 × 0.5625 = 450, floored.
		float fRatio = (float)Screen.height / (float)Screen.width;
		
		int Value = Mathf.FloorToInt( GetBlurRenderTextureWidth() * fRatio );
		
		return Value;
	}
	#endregion

	public void DownloadTexture(GameObject go, string url)
	{
		// Clears the texture first, then replaces any DownloadTexture component with a fresh one
		// for url; an empty url leaves the texture cleared and no downloader attached. go must
		// carry a UITexture.
		go.GetComponent<UITexture>().mainTexture = null;

		DownloadTexture newDownloadTexture =  go.GetComponent<DownloadTexture>();
		if (null != newDownloadTexture)
		{
			ResourceManager.Destroy(newDownloadTexture);
		}

		if(string.IsNullOrEmpty(url))
		{
			return;
		}

		newDownloadTexture = go.AddComponent<DownloadTexture>();
		newDownloadTexture.pixelPerfect = false;
		newDownloadTexture.url = url;
	}

	/// <summary>
	/// Callback type for the delayed ShowPanel; receives the shown root, or null if loading failed.
	/// </summary>
	public delegate void delegate_DelayedShowPanel(GameObject kPanelObject);
	#region Reserve
	public bool UIReserveActionCheck() //예약된 정보가 있는지 확인
	{
		// False without a subscriber; otherwise the delegate's result, which with several
		// subscribers is the last one's return value.
		return ReserveAction != null && ReserveAction.Invoke();
	}
	#endregion	

	#region SetGray
	public void SetGrayScale(Transform transform, bool gray)
	{
		// Applies to every UISprite below transform, inactive ones included.
		foreach(UISprite sprite in transform.GetComponentsInChildren<UISprite>(true))
		{
			sprite.isGray = gray;
		}
	}
	
	#endregion
}
