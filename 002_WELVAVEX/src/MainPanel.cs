/*
 * Drives the lobby's main screen: a bank of 23 menu buttons whose visibility and "new" badges are
 * recomputed from account, event and table data, plus 3D models of the player's team standing
 * behind the UI. Init keeps relay parameters, registers EventListener callbacks, spawns the team
 * models and runs InitMainPanel, which evaluates every button once and starts a one-second timer.
 * Start or CheckStart then run the quest, tutorial, notice, event and payment checks. Most refresh
 * paths end in UpdateBtnActive and UpdateNewLabel, which ask IsNewLabel per button and also
 * recompute the badges on the two side-group arrow buttons. Several checks fetch server data first
 * and update a badge from the reply callback, and Hide or Destroy tear everything down once,
 * guarded by bHideAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using Welmeza;
using Welmeza.PlayGameService;
using WELVAVEX;
using Training = WELVAVEX.Account.Training;
using static WELVAVEX.Event;
using LDSystem;
using RowDataContainer;
using TextInterpretor;
using UnityEngine;

/// <summary>
/// Lobby panel whose BtnArr slots are addressed by the raw numbers listed in BTN_TYPE at the
/// bottom; every loop over the buttons stops at 0x17, the value of TYPE_END.
/// </summary>
public class MainPanel : BasePanel
{
    /// <summary>
    /// Indexed by the BTN_TYPE values, so it needs at least 23 entries. The loops and
    /// UpdateBtnActive skip null entries, but the effect, Google Play, lucky-box, fund-label and
    /// event-reward code read slots 15, 18, 13, 9 and 0 directly, so those slots must be assigned.
    /// </summary>
    public GameObject[] BtnArr;
    /// <summary>
    /// These three grids are re-laid out by UpdateBtnActive whenever a button whose parent object's
    /// name contains "LT", "LM" or "RM" is shown or hidden.
    /// </summary>
    public UIGrid LeftTopBtnGrid;
    public UIGrid LeftMidBtnGrid;
    public UIGrid RightMidBtnGrid;
    public GameObject GuideArrowRoot;
    /// <summary>
    /// Time.time of the last reset of the guide timer; InitMainPanel and OnShowPanel reset it, and
    /// UpdatePerSecond compares the elapsed time with GUIDE_SHOW_TIME.
    /// </summary>
    private float GuideCheckStartTime;
    /// <summary>
    /// The side groups slide in and out through their TweenPosition; the arrow click handlers infer
    /// the hidden state from the group's local x, below -100 for the left group and above 100 for
    /// the right.
    /// </summary>
    public GameObject LMBtnGroup;
    public GameObject LMArrowBtutton;
    public GameObject RMBtnGroup;
    public GameObject RMArrowBtutton;
    public GameObject characterGroupFront;
    public GameObject characterGroupBack;
    public GameObject MainPlayerInfoObj;
    public GameObject MainFocusPlayerInfoObj;
    /// <summary>
    /// Instance created by SetFocusInfo. At most one exists at a time, because SetFocusInfo and
    /// OnCharacterListInit both destroy the previous one.
    /// </summary>
    GameObject MakedMainFocusPlayerObj;
    public GameObject common_3dCharactetObj;
    /// <summary>
    /// Team models spawned by SetCharaterList, sorted and wired up in LoadDoneCharacter, and
    /// destroyed in the shared teardown of Hide or Destroy.
    /// </summary>
    List<Common_3dCharacter> com3dCharList = new List<Common_3dCharacter>();
    /// <summary>
    /// Reference direction from the group centre. A model whose direction from characterGroupFront
    /// lies within 1 degree of it counts as the centred character in OnDragFinish and
    /// OnSelectCharacter; Vector3.Angle ignores magnitude, so the vector need not be normalized.
    /// </summary>
    Vector3 CenterVec = Vector3.one;
    /// <summary>
    /// Set from an object[] relay value in Init. EndQuestUpdate treats element 0 as a UI_PANEL to
    /// open and element 1, if present, as that panel's relay data.
    /// </summary>
    object[] ReserveParameters;
    /// <summary>
    /// Set by CheckStart so that Start, if it runs afterwards, skips the same lobby checks.
    /// </summary>
    private bool bCallCheckStart;
    /// <summary>
    /// Only ever set to true, by EFBingoInfoAck, and read by IsNewLabel for the bingo button 0x11;
    /// a new panel instance starts with it false.
    /// </summary>
    private bool IsNewLabelBingBtn;
    /// <summary>
    /// Static, so shared by every MainPanel instance. EndQuestUpdate uses it as a nesting counter
    /// so that a call arriving while another is still in progress returns at once.
    /// </summary>
    private static int CallEndQuestUpdate;
    /// <summary>
    /// Number of team models still loading. SetCharaterList sets it, LoadDoneCharacter counts it
    /// down, and the models are wired up when it reaches zero.
    /// </summary>
    private int LoadCharacterCount;
    /// <summary>
    /// Guards the one-time teardown shared by Hide and Destroy; OnApplicationQuit also sets it so
    /// that no teardown runs while the application quits.
    /// </summary>
    private bool bHideAction;
    /// <summary>
    /// Set to true in InitGoogleButton; ActiveGooglePlayList shows the quests button only while
    /// this is true.
    /// </summary>
    private bool isAcviteGooglePlayQuest;
    /// <summary>
    /// Empty result callbacks for the achievements and leaderboard UIs. Each is created once on
    /// first use and then reused by every call from any instance.
    /// </summary>
    private static LDAction<bool, DradevoException> aim;
    private static LDAction<bool, DradevoException> ain;

    public MainPanel()
    {
    }

    static MainPanel()
    {
    }

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        // A relay value that is an object[] is kept for EndQuestUpdate. A relay value that is an
        // Action is invoked right away, before listeners or models are set up.
        if ((data != null) && (data.relayValue is object[]))
        {
            this.ReserveParameters = data.relayValue as object[];
        }
        if (data != null && data.relayValue is Action)
        {
            (data.relayValue as Action).Invoke();
        }
        // Paired with RemoveEventListener in the shared teardown; the same eleven methods appear
        // in both lists and must stay in step.
        this.RegistEventListener();
        this.com3dCharList.Clear();
        // Switches the lobby state to its main grouping, then hooks OnInitCharacterList before
        // SetCharaterList spawns models, so that a character-list reset destroys the focus info
        // object. The current app state must be APP_STATE_LOBBY, because the as-cast would
        // otherwise yield null.
        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetMainGroup");
        (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).OnInitCharacterList = new Action(this.OnCharacterListInit);
        this.SetCharaterList();
        // Every non-null slot among the 23 buttons routes its click to BtnClick, which tells the
        // buttons apart by object identity.
        for (int num = 0; num < 0x17; num++)
        {
            if (this.BtnArr[num] != null)
            {
                UIEventListener.Get(this.BtnArr[num]).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
            }
        }
        // The main quest check runs here only when IsStateEnterCheck is false; CheckStart runs it
        // unconditionally. Both deliver the result to EndQuestUpdate.
        if (!Singleton<GameManager>.instance.GamedataManager.IsStateEnterCheck)
        {
            Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_MAIN, new QuestManager.OnQuestEndNotify(this.EndQuestUpdate), 0L, 0, 0);
        }
        Singleton<GameManager>.instance.NetdataManager.CheckNotifyUpdate();
        // The weekly gacha box request answers in WeeklyGachaUpdateRecieve, which updates the
        // cached box and then refreshes button 15.
        Singleton<GameManager>.instance.NetworkManager.CheckWeeklyGachaBoxUpdate(new Action<string>(this.WeeklyGachaUpdateRecieve));
        this.InitMainPanel();
    }

    public override void Start()
    {
        base.Start();
        // The lobby checks run here only when IsStateEnterCheck is false and CheckStart has not
        // already run them. The block matches CheckStart except for the main quest check and the
        // weekly gacha reset, which Init already covers.
        if (!Singleton<GameManager>.instance.GamedataManager.IsStateEnterCheck && !this.bCallCheckStart)
        {
            // The lobby tutorial check is skipped while a quest or tutorial panel is open or
            // reserved as a popup, so no tutorial starts over an open or queued quest or tutorial
            // panel.
            if (((Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) == null) && (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) == null)) && (!Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.QUEST_PANEL) && !Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL)))
            {
                Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L, 0, 0);
            }
            // Notices are fetched only on the WELMEZA platform, only once content 1 is open, and
            // only when no notices are cached yet.
            if ((Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA) && (ContentOpenManager.IsUseableContennt(1, false) && (Singleton<GameManager>.instance.PluginManager.GetWelmezaNoticeInfos().Count == 0)))
            {
                base.StartCoroutine("CheckNotice");
            }
            Singleton<GameManager>.instance.UIManager.ShowEventPopupPanel(1);
            Singleton<GameManager>.instance.UIManager.ShowAttendancePanel();
            // A single call covers all six date-based induction payment start types.
            Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(new InductionPaymentManager.START_TYPE[] { InductionPaymentManager.START_TYPE.DATE_NONE, InductionPaymentManager.START_TYPE.DATE_LEVEL, InductionPaymentManager.START_TYPE.DATE_BUY, InductionPaymentManager.START_TYPE.DATE_VIP, InductionPaymentManager.START_TYPE.DATE_MONTLY, InductionPaymentManager.START_TYPE.DATE_FUND });
            Singleton<GameManager>.instance.UIManager.ShowReviewPopupPanel();
            // With no event list yet, the list is requested; otherwise the event buttons are
            // refreshed at once. UpdateEventButton is also an EventListener callback, so later
            // event updates reach it that way.
            if (Singleton<GameManager>.instance.EventManager.eventList == null)
            {
                Singleton<GameManager>.instance.EventManager.EventListReq();
            }
            else
            {
                this.UpdateEventButton();
            }
        }
    }

    public void CheckStart(bool bCheckReset = false)
    {
        // The flag is set before anything else so that a Start running later skips these checks.
        // Unlike Start, this path always runs the main quest check, and bCheckReset additionally
        // re-requests the weekly gacha box.
        this.bCallCheckStart = true;
        Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_MAIN, new QuestManager.OnQuestEndNotify(this.EndQuestUpdate), 0L, 0, 0);
        if ((Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) == null) && (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) == null) && (!Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.QUEST_PANEL) && !Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL)))
        {
            Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L, 0, 0);
        }
        if ((Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA) && (ContentOpenManager.IsUseableContennt(1, false) && (Singleton<GameManager>.instance.PluginManager.GetWelmezaNoticeInfos().Count == 0)))
        {
            base.StartCoroutine("CheckNotice");
        }
        Singleton<GameManager>.instance.UIManager.ShowEventPopupPanel(1);
        Singleton<GameManager>.instance.UIManager.ShowAttendancePanel();
        Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(new InductionPaymentManager.START_TYPE[] { InductionPaymentManager.START_TYPE.DATE_NONE, InductionPaymentManager.START_TYPE.DATE_LEVEL, InductionPaymentManager.START_TYPE.DATE_BUY, InductionPaymentManager.START_TYPE.DATE_VIP, InductionPaymentManager.START_TYPE.DATE_MONTLY, InductionPaymentManager.START_TYPE.DATE_FUND });
        Singleton<GameManager>.instance.UIManager.ShowReviewPopupPanel();
        if (Singleton<GameManager>.instance.EventManager.eventList == null)
        {
            Singleton<GameManager>.instance.EventManager.EventListReq();
        }
        else
        {
            this.UpdateEventButton();
        }
        if (bCheckReset)
        {
            Singleton<GameManager>.instance.NetworkManager.CheckWeeklyGachaBoxUpdate(new Action<string>(this.WeeklyGachaUpdateRecieve));
        }
    }

    void InitMainPanel()
    {
        // Computes initial button states and badges, then subscribes to UIManager.OnShowPanel and
        // starts the timer. CheckActiveBtn comes before the full badge pass because the
        // arrow-badge part of UpdateNewLabel counts only buttons that are active.
        this.CheckActiveBtn();
        this.UpdateNewLabel(-1);
        this.UpdateVipInfo();
        this.CheckGuildNewLabel();
        this.CheckFriendNewLabel();
        this.RefreshDailyQuestList();
        this.RefreshAchievementList();
        this.CheckBingo();
        this.CheckBattleNewLabel();
        // Starts the idle timer for the guide arrow. The arrow stays hidden until UpdatePerSecond
        // decides to show it.
        this.GuideCheckStartTime = Time.time;
        Singleton<GameManager>.instance.UIManager.OnShowPanel += new UIManager._OnShowPanel(this.OnShowPanel);
        this.GuideArrowRoot.SetActive(false);
        // Called once directly so the first check does not wait a second, then every second by the
        // timer registered as MainPanelUpdatePerSecond. Hide, Destroy and the callback itself all
        // remove the timer by that name.
        this.UpdatePerSecond();
        Singleton<GameManager>.instance.timeModulator.CreateTimer<TimerLayer>(delegate (string obj){
            // If the panel has been destroyed when the timer fires, the timer removes its own
            // layer instead of touching the UI.
            if (!this.bDestroy)
                this.UpdatePerSecond();
            else if (Singleton<GameManager>.instance != null && Singleton<GameManager>.instance.timeModulator != null)
                Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "MainPanelUpdatePerSecond");
        }, "MainPanelUpdatePerSecond", 1f, true, false);
        this.InitGoogleButton();
        this.WeeklyGachaInfoUpdate();
        this.SetWeeklyEff();
        this.FundInfoUpdate();
        this.BingoInfoUpdate();
        // On the WELMEZA platform, promotions are refreshed, and a promotion item reserved earlier
        // is claimed once. The flag is cleared before GetPromotion so that a later Init does not
        // claim it again.
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            Singleton<GameManager>.instance.NetdataManager.DradevoPromo();
            if (DradevoWrapper.bReservePromotionItem)
            {
                DradevoWrapper.bReservePromotionItem = false;
                DradevoWrapper.GetPromotion(null);
            }
        }
        // The arrow buttons toggle the left and right side groups, see LMArrowButtonClick and
        // RMArrowButtonClick.
        UIEventListener.Get(this.LMArrowBtutton).onClick = new UIEventListener.VoidDelegate(this.LMArrowButtonClick);
        UIEventListener.Get(this.RMArrowBtutton).onClick = new UIEventListener.VoidDelegate(this.RMArrowButtonClick);
    }

    public void CheckActiveBtn()
    {
        // Button 2 follows content 1; the same gate returns no badge for it in IsNewLabel.
        if (!ContentOpenManager.IsUseableContennt(1, false))
        {
            this.UpdateBtnActive(2, false);
        }
        else
        {
            this.UpdateBtnActive(2, true);
        }
        // Buttons 3, 4 and 5 open once either the current quest idx or the last quest index
        // exceeds DAILYQUEST_OPEN_EPISODE. For example, with a threshold of 10, values of 10 and
        // 10 keep them hidden, while 11 in either one shows them and sets the hot-time push.
        if ((Singleton<GameManager>.instance.NetdataManager.GetQuest().idx > ((int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value)) || (Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() > ((int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value)))
        {
            this.UpdateBtnActive(3, true);
            this.UpdateBtnActive(4, true);
            this.UpdateBtnActive(5, true);
            LDNotiManager.SetHotTimePush();
        }
        else
        {
            this.UpdateBtnActive(3, false);
            this.UpdateBtnActive(4, false);
            this.UpdateBtnActive(5, false);
        }
        // Button 8 is always shown. Button 0 starts hidden here and only SetEventReward shows it
        // again. Button 0x15 depends only on whether a launching event exists; UpdateEventButton
        // later narrows this by event state.
        this.UpdateBtnActive(8, true);
        this.UpdateBtnActive(0, false);
        this.UpdateBtnActive(0x15, Singleton<GameManager>.instance.EventManager.GetCurLaunchingEvent() != null);
    }

    private void RegistEventListener()
    {
        EventListener.RegistEvent(new EventListener.NoParameterFunc(this.RefreshDailyQuestList));
        EventListener.RegistEvent(new EventListener.NoParameterFunc(this.RefreshAchievementList));
        EventListener.RegistEvent(new EventListener.NoParameterFunc(this.RefreshQuestList));
        EventListener.RegistEvent(new EventListener.NoParameterFunc(this.UpdateEventButton));
        EventListener.RegistEvent(new EventListener.NoParameterFunc(this.CheckFriendNewLabel));
        EventListener.RegistEvent(new EventListener.NoParameterFunc(this.CheckGuildNewLabel));
        EventListener.RegistEvent(new EventListener.NoParameterFunc(this.UpdateVipInfo));
        EventListener.RegistEvent(new EventListener.NoParameterFunc(this.BuyGoodsAccLimit));
        EventListener.RegistEvent(new EventListener.NoParameterFunc(this.WeeklyGachaInfoUpdate));
        EventListener.RegistEvent(new EventListener.NoParameterFunc(this.UpdateGoodsFreeTicket));
        EventListener.RegistEvent(new EventListener.NoParameterFunc(this.FundInfoUpdate));
    }

    /// <summary>
    /// Mirrors RegistEventListener entry for entry, so that each registered callback is removed
    /// again.
    /// </summary>
    private void RemoveEventListener()
    {
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.RefreshDailyQuestList));
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.RefreshAchievementList));
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.RefreshQuestList));
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.UpdateEventButton));
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.CheckFriendNewLabel));
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.CheckGuildNewLabel));
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.UpdateVipInfo));
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.BuyGoodsAccLimit));
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.WeeklyGachaInfoUpdate));
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.UpdateGoodsFreeTicket));
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.FundInfoUpdate));
    }

    /// <summary>
    /// With BtnType -1 every button's badge is recomputed; any other value limits the first pass to
    /// that slot. The arrow pass below always scans all buttons, so even a single-button refresh
    /// keeps the arrow badges current.
    /// </summary>
    public void UpdateNewLabel(int BtnType = -1)
    {
        int num;
        for (num = 0; num < 0x17; num++)
        {
            if (this.BtnArr[num] != null)
            {
                if ((BtnType != -1) && (BtnType != num))
                {
                    continue;
                }
                if (this.IsNewLabel(num))
                {
                    // Badge scale and offset per button group, passed to AddNewObj. Buttons not
                    // listed keep scale 1 at offset (0, 30); for example button 11 gets scale 1 at
                    // (-45, 55), and buttons 2 to 10 and 20 get 0.8 at (-25, 38).
                    float width = 1f;
                    float s_x = 0f;
                    float s_y = 30f;
                    switch (num)
                    {
                        case 0:
                            width = 1f;
                            s_x = -35f;
                            s_y = 48f;
                            break;

                        case 1:
                        case 0x15:
                            width = 0.6f;
                            s_x = -23f;
                            s_y = 30f;
                            break;

                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 20:
                            width = 0.8f;
                            s_x = -25f;
                            s_y = 38f;
                            break;

                        case 11:
                            width = 1f;
                            s_x = -45f;
                            s_y = 55f;
                            break;

                        case 12:
                        case 13:
                        case 0x13:
                        case 0x16:
                            width = 1f;
                            s_x = -35f;
                            s_y = 30f;
                            break;

                        case 14:
                            width = 1f;
                            s_x = 0f;
                            s_y = 92f;
                            break;

                        case 15:
                        case 0x10:
                        case 0x11:
                            width = 1f;
                            s_x = -40f;
                            s_y = 30f;
                            break;

                        default:
                            break;
                    }
                    // A badge is added when IsNewLabel holds and removed otherwise, so repeated
                    // calls keep each badge in step with the current data.
                    Singleton<GameManager>.instance.UIManager.AddNewObj(this.BtnArr[num], width, s_x, s_y, 0, false);
                }
                else
                {
                    Singleton<GameManager>.instance.UIManager.RemoveNewObj(this.BtnArr[num]);
                }
            }
        }
        // Second pass. Any active button in the left-middle set (2 to 10 and 20) that has a
        // NewObject child badges the left arrow, and any in 15 to 17 badges the right arrow, so a
        // collapsed group still signals new content. Arrow badges sit at x 22 on the left arrow
        // and -22 on the right.
        bool blooddownIsNewLabel = false;
        bool IsSubBattleNewLabel = false;
        for (int i = 0; i < 0x17; i++)
        {
            if (((this.BtnArr[i] != null) && this.BtnArr[i].activeSelf) && (this.BtnArr[i].transform.Find("NewObject") != null))
            {
                switch (i)
                {
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 20:
                        blooddownIsNewLabel = true;
                        break;

                    case 15:
                    case 0x10:
                    case 0x11:
                        IsSubBattleNewLabel = true;
                        break;
                }
            }
        }
        if (blooddownIsNewLabel)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(LMArrowBtutton, 0.8f, 22, 55, 0, false);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(LMArrowBtutton);
        }
        if (IsSubBattleNewLabel)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(RMArrowBtutton, 0.8f, -22, 55, 0, false);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(RMArrowBtutton);
        }
    }

    private bool IsNewLabel( int BtnType)   // New Label 떠야하는지 체크
    {
        // Returns true only from inside a case. Every case that falls through to break yields
        // false, and so do buttons with no case (0, 5 and 18).
        switch (BtnType)
        {
            case 2:     // 이용권
                {
                    if (!ContentOpenManager.IsUseableContennt(1, false))
                    {
                        return false;
                    }
                    // Each occupied slot, one with charGrp not 0, projects the character's
                    // experience. The elapsed seconds over Training_EXP_Period times Training_EXP
                    // are truncated only after multiplying: 150 s with a 60 s period and 4 exp per
                    // period give 2.5 × 4 = 10. That sum plus the stored exp is compared with
                    // AccEXP for level + 1; a missing next-level row gives no badge.
                    if (Singleton<GameManager>.instance.NetdataManager.GetTrainingCount() > 0)
                    {
                        foreach (Training training in Singleton<GameManager>.instance.NetdataManager.GetTrainingSlot().Values)
                        {
                            if (training.charGrp != 0)
                            {
                                TimeSpan span = (TimeSpan)(Singleton<GameManager>.instance.NetdataManager.GetServerTime() - training.date);
                                long num2 = (int)((span.TotalSeconds / ((double)TableManager.GetTraingByLevle(training.level).Training_EXP_Period)) * TableManager.GetTraingByLevle(training.level).Training_EXP);
                                long num3 = num2 + Singleton<GameManager>.instance.NetdataManager.GetCharacter(training.charGrp).exp;
                                LDCharacterProperty properties = new LDCharacterProperty(training.charGrp, Singleton<GameManager>.instance.NetdataManager.GetCharacter(training.charGrp).grade, 0L);
                                RowDataContainer.Char_EXP.DataSegment segment = TableManager.GetCharExpData(properties.EXPGroup, Singleton<GameManager>.instance.NetdataManager.GetCharacter(training.charGrp).level + 1);
                                if (segment != null && segment.AccEXP <= num3)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                break;

            case 6:     // 길드
                {
                    // guildNewLabel is set to 1 by CheckGuildNewLabel_ or GetClanInfoAck; this
                    // case only reads it.
                    if (Singleton<GameManager>.instance.UIManager.guildNewLabel == 1)
                    {
                        return true;
                    }
                }
                break;

            case 7:     // 친구
                {
                    // friendNewLabel 2 suppresses the badge outright. Otherwise pending received
                    // requests, or any friend whose CP state is not NONE, show the badge and also
                    // record 1 in friendNewLabel as a side effect.
                    if (Singleton<GameManager>.instance.UIManager.friendNewLabel == 2)
                    {
                        return false;
                    }
                    if (Singleton<GameManager>.instance.NetdataManager.GetFriendsList().receive.Count > 0)
                    {
                        Singleton<GameManager>.instance.UIManager.friendNewLabel = 1;
                        return true;
                    }
                    foreach (Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
                    {
                        FRIEND_CP_STATE friendCPState = Util.GetFriendCPState(friend);
                        if (friendCPState != FRIEND_CP_STATE.NONE)
                        {
                            Singleton<GameManager>.instance.UIManager.friendNewLabel = 1;
                            return true;
                        }
                    }
                }
                break;

            case 15:        // 연금소
                {
                    // Shows while GetVipInfoLeftValue(0x30) is positive.
                    if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(0x30) > 0)
                    {
                        return true;
                    }
                }
                break;

            case 13:        // Lucky 메뉴
                {
                    // Four separate routes lead to a badge. With content 0x3ed open: a VIP 7
                    // allowance with the free-gold timer run out, or a VIP 9 allowance. Without
                    // the gate: a free ticket under key 10 or 8. Or, once the UNLOCK_SUMMON_STONE
                    // stage has a star, a free ticket under any key from 0x29 to 0x2c.
                    bool flag = false;
                    if (((Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(7) > 0) && (Singleton<GameManager>.instance.NetdataManager.GetFreeGoldOpenLeftTime() <= 0f)))
                    {
                        flag = true;
                    }
                    if (ContentOpenManager.IsUseableContennt(0x3ed, false))
                    {
                        if (flag || (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(9) > 0))
                        {
                            return true;
                        }
                    }
                    if (Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(10.ToString()) > 0)
                    {
                        return true;
                    }
                    if (Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(8.ToString()) > 0)
                    {
                        return true;
                    }
                    RowDataContainer.StageInfo.DataSegment segment = TableManager.GetStageInfoByStageID((long)TableManager.GetFixCByParameter("UNLOCK_SUMMON_STONE").Value);
                    // Confirms the dungeon exists and holds at least StageOrder stages before
                    // reading index StageOrder - 1, so the read stays in range. For StageOrder 3,
                    // the third entry (index 2) must have stars above 0.
                    if ((((segment != null) && Singleton<GameManager>.instance.NetdataManager.GetDungeon().ContainsKey(segment.DungeonID)) && ((Singleton<GameManager>.instance.NetdataManager.GetDungeon()[segment.DungeonID].stages.Count >= segment.StageOrder) && (Singleton<GameManager>.instance.NetdataManager.GetDungeon()[segment.DungeonID].stages[segment.StageOrder - 1].stars > 0))) && ((Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(0x29.ToString()) > 0) || ((Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(0x2a.ToString()) > 0) || ((Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(0x2b.ToString()) > 0) || (Singleton<GameManager>.instance.NetdataManager.GetGoodsFreeTicket(0x2c.ToString()) > 0)))))
                    {
                        return true;
                    }
                }
                break;

            case 12:        // 상점 
                {
                    // Below the SHOP_LABEL_OPEN account level no badge shows. At or above it, any
                    // of the VIP timers 12, 0x19, 13 or 14 reaching zero, or a hidden or dark
                    // goods list becoming available, shows the badge.
                    if (Singleton<GameManager>.instance.NetdataManager.GetAccount().level < (int)TableManager.GetFixCByParameter("SHOP_LABEL_OPEN").Value)
                    {
                        return false;
                    }
                    if (((((Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(12) <= 0f) || (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(0x19) <= 0f)) || ((Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(13) <= 0f) || ((Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(14) <= 0f) || Singleton<GameManager>.instance.GamedataManager.isAbleGetHiddenGoodsList))) || Singleton<GameManager>.instance.GamedataManager.isAbleGetDarkGoodsList))
                    {
                        return true;
                    }
                }
                break;

            case 10:        // 축복
                {
                    if (Singleton<GameManager>.instance.NetdataManager.IsAbleReceiveDiaPeriodOfDay())
                    {
                        return true;
                    }
                }
                break;

            case 3:     // 일일 퀘스트 항목
                {
                    // Needs both a claimable daily reward and quest progress past
                    // DAILYQUEST_OPEN_EPISODE. A null quest or an idx of 0 fails the first half of
                    // the progress test, but the last quest index alone can still pass.
                    if (Singleton<GameManager>.instance.QuestManager.RewardDailyQuestCount(false) > 0)
                    {
                        if (((Singleton<GameManager>.instance.NetdataManager.GetQuest() != null) && (Singleton<GameManager>.instance.NetdataManager.GetQuest().idx != 0) && (Singleton<GameManager>.instance.NetdataManager.GetQuest().idx > ((int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value))) || (Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() > ((int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value)))
                        {
                            return true;
                        }
                    }
                }
                break;

            case 4:     // 업적 항목
                {
                    // Completed achievements in category 1 or category 2 each count on their own.
                    if ((Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount(1) > 0) || (Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount(2) > 0))
                    {
                        return true;
                    }
                }
                break;

            case 1:     // 이벤트 항목
                {
                    // No badge shows before the event list has arrived. After that, a single
                    // exposed event flagged by CheckEventNewLabel is enough.
                    if (Singleton<GameManager>.instance.EventManager.eventList == null)
                    {
                        return false;
                    }
                    List<WELVAVEX.Event.Item> exposeEventList = Singleton<GameManager>.instance.EventManager.GetExposeEventList();
                    for (int i = 0; i < exposeEventList.Count; i++)
                    {
                        if (Singleton<GameManager>.instance.EventManager.CheckEventNewLabel(exposeEventList[i].idx))
                        {
                            return true;
                        }
                    }
                }
                break;

            case 0x15:      // 런칭 이벤트
                {
                    if (Singleton<GameManager>.instance.EventManager.eventList == null)
                    {
                        return false;
                    }
                    WELVAVEX.Event.Item curLaunchingEvent = Singleton<GameManager>.instance.EventManager.GetCurLaunchingEvent();
                    if (curLaunchingEvent == null)
                    {
                        return false;
                    }
                    // The launching event badges when its state is CONDITION_COMPLETE or
                    // EVENT_COMPLETE; ING alone keeps the button visible without a badge.
                    if ((Singleton<GameManager>.instance.EventManager.GetEventState(curLaunchingEvent.idx) == EVENT_STATE.CONDITION_COMPLETE) || (Singleton<GameManager>.instance.EventManager.GetEventState(curLaunchingEvent.idx) == EVENT_STATE.EVENT_COMPLETE))
                    {
                        return true;
                    }
                }
                break;

            case 9:     // 펀딩
                {
                    // Fund state 2 badges the button. FundInfoUpdate hides the button for state 3,
                    // and for state 0 above the level limit.
                    if (Singleton<GameManager>.instance.NetdataManager.GetFundState(Singleton<GameManager>.instance.NetdataManager.GetCurFundGoods()) == 2)
                    {
                        return true;
                    }
                }
                break;

            case 16:
            case 0x13:      // 할인상점
                {
                    // The sale-shop and cash-shop buttons share this check. Any current induction
                    // payment whose Index is not in the list from GetNewSaleShopList shows the
                    // badge, and an empty current list shows none.
                    List<RowDataContainer.InductionPayment.DataSegment> curInductionPaymentList = SaleShopPanel.GetCurInductionPaymentList();
                    for (int i = 0; i < curInductionPaymentList.Count; i++)
                    {
                        if (!SaleShopPanel.GetNewSaleShopList().Contains(curInductionPaymentList[i].Index))
                        {
                            return true;
                        }
                    }
                }
                break;

            case 0x16:      // 캐시 상점
                {
                    if (CashShopPanel.CheckNewShopCostume(TableManager.GetCostumeShopList()))
                    {
                        return true;
                    }
                }
                break;

            case 0x11:      // 빙고
                {
                    if (this.IsNewLabelBingBtn)
                    {
                        return true;
                    }
                }
                break;

            case 11:        // 캐릭터 항목
                {
                    if (Util.CheckNewLabel(CHARACTER_POSITION.ALL))
                    {
                        return true;
                    }
                }
                break;

            case 20:        // 축제 항목
                {
                    if (Util.CheckJewelNewLabel())
                    {
                        return true;
                    }
                }
                break;

            case 8:         // 마을 항목
                {
                    if (Util.CheckCollectionNewLabel())
                    {
                        return true;
                    }
                }
                break;

            case 14:
                {
                    // Tower badges count only while BattleMapPanel.IsAbleBtn(4) allows them.
                    // Forest, spirit sanctum, unclaimed PvP or multi-PvP rewards and friend boss
                    // state count without that gate.
                    if (BattleMapPanel.IsAbleBtn(4) && Util.CheckTowerNewLabel())
                    {
                        return true;
                    }
                    if (Util.CheckForestNewLabel() || Util.CheckSpiritSanctumNewLabel())
                    {
                        return true;
                    }
                    if (((Singleton<GameManager>.instance.NetdataManager.GetPvP().rewards > 0) || (Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().rewards > 0)))
                    {
                        return true;
                    }
                    if (Singleton<GameManager>.instance.GamedataManager.IsFriendBossNewLabel())
                    {
                        return true;
                    }
                }
                break;
        }
        return false;
    }

    private void UpdateBtnActive(int BtnType, bool isActive)
    {
        // The owning grid is picked from the parent object's name, tested in the order LT, LM, RM;
        // a parent matching none is not repositioned. The badge refresh afterwards also reruns the
        // arrow pass, so hiding the last badged button in a group clears its arrow badge.
        if (this.BtnArr[BtnType] != null)
        {
            this.BtnArr[BtnType].SetActive(isActive);
            if (this.BtnArr[BtnType].transform.parent.name.Contains("LT"))
            {
                this.LeftTopBtnGrid.Reposition();
            }
            else if (this.BtnArr[BtnType].transform.parent.name.Contains("LM"))
            {
                this.LeftMidBtnGrid.Reposition();
            }
            else if (this.BtnArr[BtnType].transform.parent.name.Contains("RM"))
            {
                this.RightMidBtnGrid.Reposition();
            }
            this.UpdateNewLabel(BtnType);
        }
    }

    private void BtnClick(GameObject go)
    {
        // Dispatches on which BtnArr entry was clicked. The first match wins, and a click from an
        // object not listed does nothing. Buttons 13, 11 and 2 pass true to IsUseableContennt
        // here, unlike the badge checks, which pass false.
        if (this.BtnArr[10] == go) //메이플델 (= 축복 혜택)
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_PERIOD_PANEL);
        else if (this.BtnArr[18] == go)
            this.SelectGooglePlay();//구글 리플레이
        else if (this.BtnArr[12] == go) //상점
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_PANEL, new BaseUIRelayData(UI_PANEL.SHOP_PANEL, 7));
        else if (this.BtnArr[0x13] == go)  //캐시상점
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CASH_SHOP_PANEL, new BaseUIRelayData(UI_PANEL.CASH_SHOP_PANEL, 1));
        else if (this.BtnArr[0x16] == go)
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CASH_SHOP_PANEL, new BaseUIRelayData(UI_PANEL.CASH_SHOP_PANEL, 2));
        else if (this.BtnArr[13] == go)
        {
            //상점
            if (ContentOpenManager.IsUseableContennt(0x3ed, true))
            {
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LUCKY_BOX_PANEL);
            }
        }
        else if (this.BtnArr[1] == go)
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.EVENT_MAIN_PAENL);
        else if (this.BtnArr[0] == go)
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.EVENT_MAIN_PAENL, new BaseUIRelayData(UI_PANEL.EVENT_MAIN_PAENL, Singleton<GameManager>.instance.EventManager.GetNewAccountEvent()));
        else if (this.BtnArr[15] == go) //연금소
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.WEEKLY_GACHA_PANEL);
        else if (this.BtnArr[11] == go) //캐릭터 
        {
            if (ContentOpenManager.IsUseableContennt(0x3ec, true))
            {
                CharacterListPanel.InitIsOnSortList();
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL);
            }
        }
        else if (this.BtnArr[9] == go)      // 펀딩
        {
            // The fund button does nothing when no fund event is current.
            WELVAVEX.Event.Item curFundEvent = Singleton<GameManager>.instance.EventManager.GetCurFundEvent();
            if (curFundEvent != null)
            {
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.EVENT_MAIN_PAENL, new BaseUIRelayData(UI_PANEL.EVENT_MAIN_PAENL, Singleton<GameManager>.instance.EventManager.GetCurFundEvent()));
            }
        }
        else if (this.BtnArr[0x11] == go) // 빙고
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BINGO_PANEL);
        else if (this.BtnArr[2] == go)  // 이용권
        {
            if (ContentOpenManager.IsUseableContennt(1, true))
            {
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TRAINING_PANEL);
            }
        }
        else if (this.BtnArr[8] == go)  // 마을
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.COLLECTION_PANEL, new BaseUIRelayData(UI_PANEL.COLLECTION_PANEL, 0));
        else if (this.BtnArr[4] == go)  // 업적
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ACHIEVEMENT_PANEL);
        else if (this.BtnArr[3] == go)  // 퀘스트
        {
            // Same DAILYQUEST_OPEN_EPISODE threshold as CheckActiveBtn. When it is not met, the
            // Need_Clear_Episode message is shown instead of the panel.
            if ((Singleton<GameManager>.instance.NetdataManager.GetQuest().idx > ((int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value)) || (Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() > ((int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value)))
            {
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.DAILY_QUEST_PANEL);
            }
            else
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Need_Clear_Episode", null, null, null, true);
            }
        }
        else if (this.BtnArr[7] == go)  // 친구
            Singleton<GameManager>.instance.UIManager.ShowFriendPanel();
        else if (this.BtnArr[6] == go)  //길드
            Singleton<GameManager>.instance.UIManager.ShowGuildPanel();
        else if (this.BtnArr[0x10] == go)
        {
            // An empty induction payment list shows Sale_Shop_Error rather than opening an empty
            // shop.
            if (SaleShopPanel.GetCurInductionPaymentList().Count == 0)
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Sale_Shop_Error", null, null, null, true);
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SALE_SHOP_PANEL);
            }
        }
        else if (this.BtnArr[5] == go)    //랭킹 ㅋㅋ
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RANKING_PANEL, new BaseUIRelayData(UI_PANEL.RANKING_PANEL, new object[] { "00", "12,0" }));
        else if (this.BtnArr[14] == go)  // 원정
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
        else if (this.BtnArr[20] == go)  // 인벤 X ,  축제 O
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INVEN_PANEL, new BaseUIRelayData(UI_PANEL.INVEN_PANEL, 0));
        else if (this.BtnArr[21] == go)  // 일일이벤트
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.DAILY_EVENT_PANEL);

    }

    private void SetWeeklyEff()
    {
        // Builds three looping 3-second tweens on button 15's effect images. Each curve maps the
        // tween factor to the output, so the curves, not plain interpolation, shape the result.
        // The basis image keeps alpha 1 for the first 7 percent of the cycle, about 0.21 s of 3 s,
        // then drops instantly to 0.
        GameObject basisObj = this.BtnArr[15].transform.Find("EffectGroup/MainGroup/Image").gameObject;
        GameObject effObj = this.BtnArr[15].transform.Find("EffectGroup/EffectGroup/Image").gameObject;
        TweenAlpha bAlphaTween = TweenAlpha.Begin(basisObj, 3f, 1f);
        bAlphaTween.animationCurve = new AnimationCurve(new Keyframe[]
        {
            new Keyframe(0f, 1f),
            new Keyframe(0.07f, 1f),
            new Keyframe(0.07f, 0f),
            new Keyframe(1f, 0f)
        });
        bAlphaTween.from = 0f;
        bAlphaTween.style = UITweener.Style.Loop;

        List<Keyframe> keyframeList = new List<Keyframe>();
        keyframeList.Add(new Keyframe(0f, 0f));
        keyframeList.Add(new Keyframe(0.07f, 0f));

        // Effect-image flicker starting at 0.07: ten on-segments of 0.07 alternate with nine
        // off-segments of 0.03. Traced: i = 0 holds 1 over 0.071–0.14, i = 1 holds 0 over
        // 0.141–0.17, i = 2 holds 1 over 0.171–0.24. The 0.001 offset on each first key turns
        // every change into a near-vertical step.
        float beginTime = 0.07f;
        for (int i = 0; i < 19; ++i)
        {
            const float b = 0.07f, w = 0.03f;
            float head = 0;
            float duration = i % 2 != 0 ? w : b;
            head = beginTime;
            float value = i % 2 != 0 ? 0f : 1f;

            keyframeList.Add(new Keyframe(head + 0.001f, value));
            keyframeList.Add(new Keyframe(head + duration, value));

            beginTime = head + duration;

        }
        bAlphaTween = TweenAlpha.Begin(effObj, 3f, 1f);
        bAlphaTween.animationCurve = new AnimationCurve(keyframeList.ToArray());
        bAlphaTween.from = 0f;
        bAlphaTween.style = UITweener.Style.Loop;

        keyframeList.Clear();
        keyframeList.Add(new Keyframe(0f, 0f));
        keyframeList.Add(new Keyframe(0.07f, 0f));

        // Rotation in ten steps of 0.1 each, starting at 0.07. Step i holds the value i/9, so the
        // angle jumps from 0 to -310 degrees in nine increments of about 34.4 degrees, and step 9
        // begins at 0.971.
        beginTime = 0.07f;
        for (int i = 0; i < 10; ++i)
        {
            const float b = 0.1f;
            float head = 0f;
            float duration = b;
            head = beginTime;
            float value = (i / 9f);

            keyframeList.Add(new Keyframe(head + 0.001f, value));
            keyframeList.Add(new Keyframe(head + duration, value));

            beginTime = head + duration;
        }

        // The rotation tween drives the same effect image as the flicker tween, so both animations
        // run on it together.
        TweenRotation bRqTween = TweenRotation.Begin(effObj, 3f, Quaternion.Euler(Variable.GetVector3(0f, 0f, -310f)));
        bRqTween.animationCurve = new AnimationCurve(keyframeList.ToArray());
        bRqTween.from = Vector3.zero;
        bRqTween.to = Variable.GetVector3(0f, 0f, -310f);
        bRqTween.style = UITweener.Style.Loop;
    }

    public void FundInfoUpdate() // 펀딩 업데이트
    {
        // Hidden when no fund event is current, when the current fund goods are in state 3, or
        // when they are in state 0 and the account level exceeds IREL_FUND_LIMIT_LEVEL. With a
        // limit of 30, a level-31 account in state 0 loses the button, while state 1 or 2 keeps
        // it.
        if ((Singleton<GameManager>.instance.EventManager.GetCurFundEvent() == null) || (Singleton<GameManager>.instance.NetdataManager.GetFundState(Singleton<GameManager>.instance.NetdataManager.GetCurFundGoods()) == 3) || ((Singleton<GameManager>.instance.NetdataManager.GetFundState(Singleton<GameManager>.instance.NetdataManager.GetCurFundGoods()) == 0) && (Singleton<GameManager>.instance.NetdataManager.GetAccount().level > (int)TableManager.GetFixCByParameter("IREL_FUND_LIMIT_LEVEL").Value)))
        {
            this.UpdateBtnActive(9, false);
        }
        else
        {
            this.UpdateBtnActive(9, true);
            this.UpdateNewLabel(9);
        }
    }

    public void BingoInfoUpdate()   // 빙고 업데이트
    {
        // Hidden first, then shown only while local time lies strictly between the category-3 fast
        // sale's BeginDate and EndDate. A missing row leaves the button hidden, and a date string
        // that DateTime.Parse cannot read makes it throw.
        this.UpdateBtnActive(0x11, false);
        RowDataContainer.FastSaleShop.DataSegment fastSaleShopByCategory = TableManager.GetFastSaleShopByCategory(3);
        if (fastSaleShopByCategory != null)
        {
            DateTime time = DateTime.Parse(fastSaleShopByCategory.BeginDate);
            DateTime time2 = DateTime.Parse(fastSaleShopByCategory.EndDate);
            if ((time < Singleton<GameManager>.instance.NetdataManager.GetLocalTime()) && (time2 > Singleton<GameManager>.instance.NetdataManager.GetLocalTime()))
            {
                this.UpdateBtnActive(0x11, true);
            }
        }
    }

    private void UpdatePerSecond()
    {
        // The training badge is refreshed every second because its projected experience grows with
        // server time.
        this.UpdateNewLabel(2);
        // Guide arrow shows only for accounts at or below GUIDE_LIMIT_LEVEL, more than
        // GUIDE_SHOW_TIME seconds after the last reset, with no ending popup, popup, asset,
        // tutorial or quest sub-page open, and while it is not already shown. With 10 s and a
        // reset at 100 s, the first tick after 110 s shows it.
        if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() <= TableManager.GetFixCByParameter("GUIDE_LIMIT_LEVEL").Value)
        {
            if (((Time.time - this.GuideCheckStartTime) > TableManager.GetFixCByParameter("GUIDE_SHOW_TIME").Value) && (Singleton<GameManager>.instance.UIManager.GetEndingPopupPanel() == null) && (Singleton<GameManager>.instance.UIManager.GetPopupPanel(new UI_PANEL[0]) == null) && (Singleton<GameManager>.instance.UIManager.GetSubPagePanel(new UI_PANEL[] { UI_PANEL.ASSET_PANEL }) == null) && (Singleton<GameManager>.instance.UIManager.GetSubPagePanel(new UI_PANEL[] { UI_PANEL.TUTORIAL_PANEL }) == null) && (Singleton<GameManager>.instance.UIManager.GetSubPagePanel(new UI_PANEL[] { UI_PANEL.QUEST_PANEL }) == null) && !this.GuideArrowRoot.activeSelf)
            {
                this.GuideArrowRoot.SetActive(true);
                Singleton<GameManager>.instance.UIManager.ShowGuideArrow(this.GuideArrowRoot.transform, base.transform);
            }
        }
    }

    private void OnShowPanel(BasePanel.PANEL_TYPE pType)
    {
        // Any panel shown through UIManager restarts the idle timer and hides the arrow; nothing
        // is done once bDestroy is set.
        if (!this.bDestroy)
        {
            this.GuideCheckStartTime = Time.time;
            this.GuideArrowRoot.SetActive(false);
        }
    }

    private void CheckBingo()
    {
        // Uses the same category-3 date window as BingoInfoUpdate, and requests bingo state from
        // the game server only inside it; EFBingoInfoAck sets the badge flag from the reply.
        RowDataContainer.FastSaleShop.DataSegment fastSaleShopByCategory = TableManager.GetFastSaleShopByCategory(3);
        if (fastSaleShopByCategory != null)
        {
            DateTime time = DateTime.Parse(fastSaleShopByCategory.BeginDate);
            DateTime time2 = DateTime.Parse(fastSaleShopByCategory.EndDate);
            if ((time < Singleton<GameManager>.instance.NetdataManager.GetLocalTime()) && (time2 > Singleton<GameManager>.instance.NetdataManager.GetLocalTime()))
            {
                WELVAVEX.EFBingoInfo.Req data = new WELVAVEX.EFBingoInfo.Req();
                data.SetCallBack(new Action<string>(this.EFBingoInfoAck));
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, data, false);
            }
        }
    }

    private void EFBingoInfoAck(string data)
    {
        WELVAVEX.EFBingoInfo.Ack ack = NJson.Decode<WELVAVEX.EFBingoInfo.Ack>(data);
        // Integer division: the quotient is positive once remaining energy covers at least one
        // EVENT_BINGO_NEED_ENERGY. With 3 needed, remain 5 gives 1 and sets the flag, remain 2
        // gives 0. The flag is only ever set here, never cleared.
        if ((ack.energy.remain / ((int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value)) > 0)
        {
            this.IsNewLabelBingBtn = true;
        }
        this.UpdateNewLabel(0x11);
    }

    private void UpdateVipInfo()
    {
        // UpdateVipInfo and BuyGoodsAccLimit are separate EventListener callbacks that share
        // UpdateLuckyBoxInfo.
        this.UpdateLuckyBoxInfo();
    }

    private void UpdateGoodsFreeTicket()
    {
        this.UpdateNewLabel(13);
    }

    private void BuyGoodsAccLimit()
    {
        this.UpdateLuckyBoxInfo();
    }

    private void UpdateLuckyBoxInfo()
    {
        // Refreshes badges for buttons 15, 12, 0x13, 0x16 and 10, then picks the text for button
        // 13's first-buy notice. The first-buy check for 1 takes precedence over 10, then the
        // lucky box event; with none of these, the notice is hidden.
        this.UpdateNewLabel(15);
        this.UpdateNewLabel(12);
        this.UpdateNewLabel(0x13);
        this.UpdateNewLabel(0x16);
        this.UpdateNewLabel(10);
        GameObject obj2 = this.BtnArr[13].transform.FindChild("LuckyFirstBuyNotifyGroup").gameObject;
        if (Singleton<GameManager>.instance.NetdataManager.IsLuckDiaNormalFirstBuy(1))
        {
            obj2.SetActive(true);
            obj2.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("FirstBuy_Notice_1", true);
        }
        else if (Singleton<GameManager>.instance.NetdataManager.IsLuckDiaNormalFirstBuy(10))
        {
            obj2.SetActive(true);
            obj2.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("FirstBuy_Notice_2", true);
        }
        else if (Singleton<GameManager>.instance.NetdataManager.IsLuckyboxEvent())
        {
            obj2.SetActive(true);
            obj2.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Altar_UI_02", true);
        }
        else
        {
            obj2.SetActive(false);
        }
    }

    private void CheckGuildNewLabel()
    {
        // Skipped when guildNewLabel is 2, when no clan is joined (gid 0), or when grade is 9.
        // Without cached clan stages, the list is fetched and ClanDungeonListAck caches it before
        // continuing; with them, the check continues directly.
        if (Singleton<GameManager>.instance.UIManager.guildNewLabel != 2)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0L)
            {
                if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 9)
                {
                    if (Singleton<GameManager>.instance.NetdataManager.GetClanStage() == null)
                    {
                        WELVAVEX.EFClanDungeonList.Req data = new WELVAVEX.EFClanDungeonList.Req();
                        data.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                        data.SetCallBack(new Action<string>(this.ClanDungeonListAck));
                        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, data, false);
                    }
                    else
                    {
                        this.CheckGuildNewLabel_();
                    }
                }
            }
        }
    }

    private void ClanDungeonListAck(string data)
    {
        WELVAVEX.EFClanDungeonList.Ack ack = NJson.Decode<WELVAVEX.EFClanDungeonList.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetClanStage(ack);
        this.CheckGuildNewLabel_();
    }

    private void CheckGuildNewLabel_()
    {
        foreach (WELVAVEX.EFClanDungeonList.Ack.Stage stage in Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.Values)
        {
            // A stage in state 1 with joins left badges the guild button and ends the check. With
            // GUILD_DUNGEON_JOIN_COUNT 3, a joinNum of 2 leaves 1 and badges, while a joinNum of 3
            // leaves 0 and does not.
            if ((stage.state == 1) && ((((float)TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value) - ((float)stage.joinNum)) > 0f))
            {
                Singleton<GameManager>.instance.UIManager.guildNewLabel = 1;
                this.UpdateNewLabel(6);
                return;
            }
        }
        // Otherwise, for grades 1 and 2 only, clan info is fetched, and GetClanInfoAck badges the
        // button when anyone is on the wait list.
        if ((Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == 1) || (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == 2))
        {
            WELVAVEX.EFClanInfoGet.Req data = new WELVAVEX.EFClanInfoGet.Req();
            data.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
            data.SetCallBack(new Action<string>(this.GetClanInfoAck));
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, data, false);
        }
    }

    private void GetClanInfoAck(string data)
    {
        WELVAVEX.EFClanInfoGet.Ack ack = NJson.Decode<WELVAVEX.EFClanInfoGet.Ack>(data);
        if (ack.clan.waitList.Count > 0)
        {
            Singleton<GameManager>.instance.UIManager.guildNewLabel = 1;
            this.UpdateNewLabel(6);
        }
    }

    private void CheckFriendNewLabel()
    {
        this.UpdateNewLabel(7);
    }

    private void UpdateEventButton()
    {
        // The launching event button is visible only while the current launching event is ING,
        // CONDITION_COMPLETE or EVENT_COMPLETE. With no such event, the && short-circuits before
        // idx is read.
        this.UpdateBtnActive(0x15, (Singleton<GameManager>.instance.EventManager.GetCurLaunchingEvent() != null) && ((Singleton<GameManager>.instance.EventManager.GetEventState(Singleton<GameManager>.instance.EventManager.GetCurLaunchingEvent().idx) == EVENT_STATE.ING) || ((Singleton<GameManager>.instance.EventManager.GetEventState(Singleton<GameManager>.instance.EventManager.GetCurLaunchingEvent().idx) == EVENT_STATE.CONDITION_COMPLETE) || (Singleton<GameManager>.instance.EventManager.GetEventState(Singleton<GameManager>.instance.EventManager.GetCurLaunchingEvent().idx) == EVENT_STATE.EVENT_COMPLETE))));
        this.UpdateNewLabel(1);
        this.UpdateNewLabel(0x15);
        this.SetEventReward();
    }

    private void SetEventReward()
    {
        // Button 0 is shown only while the new-account event is ING. Its icon comes from the event
        // reward, and its label formats New_Account_Event_UI_01 with the event's seqNo.
        this.CheckAttendanceEvent();
        WELVAVEX.Event.Item newAccountEvent = Singleton<GameManager>.instance.EventManager.GetNewAccountEvent();
        if (newAccountEvent == null)
        {
            this.UpdateBtnActive(0, false);
        }
        else
        {
            EVENT_STATE eventState = Singleton<GameManager>.instance.EventManager.GetEventState(newAccountEvent.idx);
            if (eventState == EVENT_STATE.ING)
            {
                this.UpdateBtnActive(0, true);
                UISprite component = this.BtnArr[0].transform.Find("Root/Icon").GetComponent<UISprite>();
                UILabel label = this.BtnArr[0].transform.Find("Root/Label").GetComponent<UILabel>();
                WELVAVEX.EFEventList.Item eventInfo = Singleton<GameManager>.instance.EventManager.GetEventInfo(newAccountEvent.idx);
                WELVAVEX.Event.Reward reward = Singleton<GameManager>.instance.EventManager.GetEventReward(newAccountEvent, -1, -1);
                Singleton<GameManager>.instance.UIManager.SetIcon(component, Util.GetCurrencyIconSpriteName(reward.type, reward.value, ICON_SPRITE_SIZE.MEDIUM_SPRITE));
                component.transform.localScale = Vector3.one;
                label.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("New_Account_Event_UI_01", false), new object[] { eventInfo.seqNo.ToString() });
            }
            else
            {
                this.UpdateBtnActive(0, false);
            }
        }
    }

    private void CheckAttendanceEvent()
    {
        WELVAVEX.Event.Item curAttendanceEvent = Singleton<GameManager>.instance.EventManager.GetCurAttendanceEvent();
        if (curAttendanceEvent != null)
        {
            WELVAVEX.EFEventList.Item eventInfo = Singleton<GameManager>.instance.EventManager.GetEventInfo(curAttendanceEvent.idx);
            if (eventInfo != null)
            {
                // Mirrors the current attendance event's seqNo into PlayerPrefs under a key
                // suffixed with the account UID, so each account keeps its own value. It writes
                // only when the stored value, 0 by default, differs.
                if (PlayerPrefs.GetInt("Kochava_Attendance_Day" + Singleton<GameManager>.instance.NetdataManager.GetAccountUID(), 0) != eventInfo.seqNo)
                {
                    PlayerPrefs.SetInt("Kochava_Attendance_Day" + Singleton<GameManager>.instance.NetdataManager.GetAccountUID(), eventInfo.seqNo);
                }
            }
        }
    }

    private void RefreshQuestList()
    {
        // RefreshQuestList and RefreshDailyQuestList are registered separately with EventListener
        // but do the same refresh of button 3.
        this.UpdateNewLabel(3);
    }

    private void RefreshDailyQuestList()
    {
        this.UpdateNewLabel(3);
    }

    private void RefreshAchievementList()
    {
        this.UpdateNewLabel(4); //업적
        this.UpdateNewLabel(8); //마을
    }

    private void WeeklyGachaUpdateRecieve(string data)
    {
        WELVAVEX.EFShopGetSoulBoxGoods.Ack ack = NJson.Decode<WELVAVEX.EFShopGetSoulBoxGoods.Ack>(data);
        // Unless retry is 2, the reply replaces the cached weekly box: index, dates, goods list,
        // gauge, shift count and assets. The old list object is cleared before its reference is
        // replaced with ack.goodsList. In both cases button 15 is refreshed from the cache
        // afterwards.
        if (ack.retry != 2)
        {
            Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaBoxIndex = (int)ack.idx;
            Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaStartDate = ack.startDate;
            Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaEndDate = ack.endDate;
            Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaList.Clear();
            Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaList = ack.goodsList;
            Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaGauge = ack.pickCount;
            Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaShiftCount = ack.shift;
            Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        }
        this.WeeklyGachaInfoUpdate();
    }

    private void WeeklyGachaInfoUpdate()    // 연금소
    {
        // Shows button 15 with the icon of the main item's character at that character group's
        // Start_Grade, and hides the button when there is no main item.
        WELVAVEX.EFShopGetGoods.Ack.Goods weeklyGachaMainItem = Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaMainItem();
        if (weeklyGachaMainItem != null)
        {
            this.UpdateBtnActive(15, true);
            LDCharacterProperty property = new LDCharacterProperty(weeklyGachaMainItem.value, TableManager.GetChar_ListByCharGroupIndex(weeklyGachaMainItem.value).Start_Grade, 0L);
            Singleton<GameManager>.instance.UIManager.SetIcon(this.BtnArr[15].transform.FindChild("Icon").GetComponent<UISprite>(), property.CharacterIcon_C);
        }
        else
        {
            this.UpdateBtnActive(15, false);
        }
    }

    private void EndQuestUpdate(bool bRefresh, int LastQuestIndex, int LastStep)
    {
        // The first call raises the counter to 1 and proceeds. A call arriving while that one is
        // still running sees 2, lowers it back and returns. A refresh request lowers it before
        // re-running CheckQuest, so the callback from that check is not treated as nested.
        CallEndQuestUpdate++;
        if (CallEndQuestUpdate > 1)
        {
            CallEndQuestUpdate--;
        }
        else if (bRefresh)
        {
            CallEndQuestUpdate--;
            Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_MAIN, new QuestManager.OnQuestEndNotify(this.EndQuestUpdate), 0L, 0, 0);
        }
        else
        {
            // The reserved panel and the lobby tutorial go ahead only while no quest or tutorial
            // panel is open or reserved.
            if (((Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) == null) && (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) == null)) && (!Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.QUEST_PANEL) && !Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL)))
            {
                bool flag = false;
                if ((this.ReserveParameters != null) && ((this.ReserveParameters.Length > 0) && (this.ReserveParameters[0] is UI_PANEL)))
                {
                    // Picks the quest text row with the highest Index for the last quest and step.
                    // When that row has NextStep 1 and the reserved panel is not the character
                    // evolution panel, the reserved panel opens, with element 1 as relay data if
                    // present.
                    RowDataContainer.Questtex.DataSegment[] questTextData = Singleton<GameManager>.instance.QuestManager.GetQuestTextData(LastQuestIndex, LastStep);
                    RowDataContainer.Questtex.DataSegment segment = null;
                    if (questTextData != null)
                    {
                        for (int i = 0; i < questTextData.Length; i++)
                        {
                            if ((segment == null) || (questTextData[i].Index > segment.Index))
                            {
                                segment = questTextData[i];
                            }
                        }
                    }
                    if (((segment != null) && (segment.NextStep == 1)) && (((UI_PANEL)this.ReserveParameters[0]) != UI_PANEL.CHARACTER_EVOLUTION_PANEL))
                    {
                        flag = true;
                        if (this.ReserveParameters.Length > 1)
                        {
                            Singleton<GameManager>.instance.UIManager.ShowPanel((UI_PANEL)this.ReserveParameters[0], new BaseUIRelayData((UI_PANEL)this.ReserveParameters[0], this.ReserveParameters[1]));
                        }
                        else
                        {
                            Singleton<GameManager>.instance.UIManager.ShowPanel((UI_PANEL)this.ReserveParameters[0]);
                        }
                    }
                }
                // If the lobby tutorial check returns false, the main panel's page data is
                // cleared. Unless a reserved panel was just opened, type-2 event popups are then
                // shown when any exist and none is already reserved.
                if (!Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L, 0, 0))
                {
                    Singleton<GameManager>.instance.UIManager.SetPagePanelData(UI_PANEL.MAIN_PANEL, null);
                    if (((!flag && (Singleton<GameManager>.instance.EventManager.GetEventPopupList(2).Count > 0)) && !Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.EVENT_POPUP_PANEL)))
                    {
                        Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.EVENT_POPUP_PANEL, 2);
                    }
                }
            }
            // Matching decrement for the first call's increment, so the counter is back to 0 once
            // this path finishes.
            CallEndQuestUpdate--;
        }
    }

    public void CheckBattleNewLabel()
    {
        // If local data gives no battle badge but friend boss entry is possible, the friend boss
        // list is fetched, only when none is cached. FriendBossListAck stores the reply and
        // recomputes the badge.
        this.UpdateNewLabel(14);
        if (!this.IsNewLabel(14) && BattleMapPanel.IsFriendBossEnter())
        {
            this.FriendBossListReq();
        }
    }

    private void FriendBossListReq()
    {
        if (Singleton<GameManager>.instance.GamedataManager.GetFriendBossList() == null)
        {
            WELVAVEX.EFFriendBossList.Req data = new WELVAVEX.EFFriendBossList.Req();
            data.SetCallBack(new Action<string>(this.FriendBossListAck));
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, data, false);
        }
    }

    private void FriendBossListAck(string data)
    {
        WELVAVEX.EFFriendBossList.Ack ack = NJson.Decode<WELVAVEX.EFFriendBossList.Ack>(data);
        Singleton<GameManager>.instance.GamedataManager.SetFriendBossList(ack);
        this.UpdateNewLabel(14);
    }

    public void SetFocusInfo(GameObject playerObj, LDCharacterProperty charData, int Level)
    {
        // A null playerObj leaves everything as it is. Otherwise any previous focus object is
        // replaced by a new child built from MainFocusPlayerInfoObj, and stat strength stays 0
        // when the character or its generated stats are missing.
        if (!(playerObj == null))
        {
            if (this.MakedMainFocusPlayerObj != null)
            {
                UnityEngine.Object.Destroy(this.MakedMainFocusPlayerObj);
            }
            this.MakedMainFocusPlayerObj = NGUITools.AddChild(base.gameObject, this.MainFocusPlayerInfoObj);
            string characterName = Util.GetCharacterName(charData);
            int charStatStrength = 0;
            WELVAVEX.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charData.Evolution_Group_Index);
            LDPawnStatInfo stat = CharacterGenerator.GenerateStatInfo(charData, character, 0);
            if ((character != null) && (stat != null))
            {
                charStatStrength = Util.GetCharacterStatStrength(character, charData, stat, -1);
            }
            this.MakedMainFocusPlayerObj.GetComponent<MainFocusPlayerInfo>().SetInfo(playerObj, characterName, charData.Evolution_Grade, Level, charStatStrength, charData.Attribute);
        }
    }

    private void OnCharacterListInit()
    {
        if (this.MakedMainFocusPlayerObj != null)
        {
            UnityEngine.Object.Destroy(this.MakedMainFocusPlayerObj);
        }
    }

    private void SetCharaterList()
    {
        // Spawns models for the last team, or for every owned character group when no last team is
        // stored, filling up to five lobby positions. Positions past the array length get their
        // colliders disabled.
        int[] accLastTeamCharGroupArray = Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamCharGroupArray();
        this.LoadCharacterCount = 0;
        if (accLastTeamCharGroupArray.Length != 0)
        {
            // LoadCharacterCount starts at the array length and drops for each grade-0 character,
            // which gets no model. Three entries with one at grade 0 leave 2, and two
            // LoadDoneCharacter calls bring it to zero. If every entry is grade 0, no callback
            // arrives and nothing is wired.
            this.LoadCharacterCount = accLastTeamCharGroupArray.Length;
            for (int i = 0; i < 5; i++)
            {
                if (i >= accLastTeamCharGroupArray.Length)
                {
                    (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharacterPosition[i].collider.enabled = false;
                }
                else
                {
                    WELVAVEX.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(accLastTeamCharGroupArray[i]);
                    if (character.grade == 0)
                    {
                        this.LoadCharacterCount--;
                    }
                    else
                    {
                        GameObject obj2 = ResourceManager.LoadPrefap(this.common_3dCharactetObj);
                        obj2.transform.parent = base.transform;
                        obj2.transform.localScale = Vector3.one;
                        this.com3dCharList.Add(obj2.GetComponent<Common_3dCharacter>());
                        obj2.GetComponent<Common_3dCharacter>().CharRoot = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharacterPosition[i].gameObject;
                        obj2.GetComponent<Common_3dCharacter>().Set3dCharacter(Common_3dCharacter.Type.TITLE_MAIN, character.charGrp, character.grade, character.costume.id, character.level, character.spirit, new Action(this.LoadDoneCharacter));
                    }
                }
            }
        }
        else
        {
            int[] characterGroupIndexList = Singleton<GameManager>.instance.NetdataManager.GetCharacterGroupIndexList();
            this.LoadCharacterCount = characterGroupIndexList.Length;
            for (int i = 0; i < 5; i++)
            {
                if (i >= characterGroupIndexList.Length)
                {
                    (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharacterPosition[i].collider.enabled = false;

                }
                else
                {
                    WELVAVEX.Character data = Singleton<GameManager>.instance.NetdataManager.GetCharacter(characterGroupIndexList[i]);
                    if (data.grade == 0)
                    {
                        this.LoadCharacterCount--;
                    }
                    else
                    {
                        GameObject obj2 = ResourceManager.LoadPrefap(this.common_3dCharactetObj);
                        obj2.transform.parent = base.transform;
                        obj2.transform.localScale = Vector3.one;
                        this.com3dCharList.Add(obj2.GetComponent<Common_3dCharacter>());
                        obj2.GetComponent<Common_3dCharacter>().CharRoot = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharacterPosition[i].gameObject;
                        obj2.GetComponent<Common_3dCharacter>().Set3dCharacter(Common_3dCharacter.Type.TITLE_MAIN, data.charGrp, data.grade, data.costume.id, data.level, data.spirit, new Action(this.LoadDoneCharacter));
                    }
                }
            }
        }
    }

    private void LoadDoneCharacter()
    {
        // Runs once per finished model, and only the call that brings the count to 0 or below
        // wires up the team. Models are sorted with CompareOf3dChar, and the i-th is attached
        // under the characterGroupFront child named i + 1.
        this.LoadCharacterCount--;
        if (this.LoadCharacterCount <= 0)
        {
            this.com3dCharList.Sort(new CompareOf3dChar());
            for (int i = 0; i < this.com3dCharList.Count; i++)
            {
                // characterGroupFront needs children named "1" up to the team size; for a missing
                // name FindChild returns null and reading gameObject throws.
                GameObject frontEffectGroupObj = this.characterGroupFront.transform.FindChild((i + 1).ToString()).gameObject;
                Util.AttatchChild(this.com3dCharList[i].gameObject, frontEffectGroupObj, Vector3.one);
                GameObject obj3 = NGUITools.AddChild(base.gameObject, this.MainPlayerInfoObj);
                string characterName = Util.GetCharacterName(this.com3dCharList[i].charData);
                int charStatStrength = 0;
                WELVAVEX.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(this.com3dCharList[i].charData.Evolution_Group_Index);
                LDPawnStatInfo stat = CharacterGenerator.GenerateStatInfo(this.com3dCharList[i].charData, character, 0);
                if ((character != null) && (stat != null))
                {
                    charStatStrength = Util.GetCharacterStatStrength(character, this.com3dCharList[i].charData, stat, -1);
                }
                obj3.GetComponent<MainPlayerInfo>().SetInfo(this.com3dCharList[i].modelGameObject, characterName, this.com3dCharList[i].charData.Evolution_Grade, 0, charStatStrength, 0);
                // The model's parent InputObject forwards drag and click to the model's own
                // handlers, so input on the 3D model reaches Common_3dCharacter.
                this.com3dCharList[i].modelGameObject.transform.parent.GetComponent<InputObject>().OnDrag = new InputObject._OnDrag(this.com3dCharList[i].UI3DOnDrag);
                this.com3dCharList[i].modelGameObject.transform.parent.GetComponent<InputObject>().OnClick = new Action<GameObject>(this.com3dCharList[i].UI3DOnClick);
            }
        }
    }

    private void UIOnDragEnd(GameObject go)
    {
        // Snaps the front group's yaw to the nearest multiple of 72 degrees, one of five slots. If
        // the remainder exceeds 36 in magnitude, it is shifted by 72 so the snap goes the other
        // way. At 100 degrees the remainder is 28 and the target 72; at 130 it is 58, becomes -14,
        // and the target is 144.
        if (this.characterGroupFront.transform.localEulerAngles.y % 72f != 0)
        {
            float y = this.characterGroupFront.transform.localEulerAngles.y % 72f;
            if (Mathf.Abs(y) > 36f)
            {
                if (y > 0f)
                {
                    y -= 72f;
                }
                else
                {
                    y += 72f;
                }
            }
            TweenRotation component = this.characterGroupFront.GetComponent<TweenRotation>();
            component.from = this.characterGroupFront.transform.localEulerAngles;
            component.to = Variable.GetVector3(this.characterGroupFront.transform.localEulerAngles.x, this.characterGroupFront.transform.localEulerAngles.y - y, this.characterGroupFront.transform.localEulerAngles.z);
            component.quaternionLerp = true;
            component.method = UITweener.Method.EaseIn;
            component.onFinished.Clear();
            // The snap tween eases toward that angle, replaces any previous finish handlers,
            // restarts from the beginning and calls OnDragFinish when done.
            component.onFinished.Add(new EventDelegate(new EventDelegate.Callback(this.OnDragFinish)));
            component.ResetToBeginning();
            component.enabled = true;
        }
    }

    private void OnDragFinish()
    {
        // Turns each model toward the UI camera and rebinds its click. The centred model, within 1
        // degree of CenterVec, gets its own UIOnClick; every other model gets OnSelectCharacter.
        for (int i = 0; i < this.com3dCharList.Count; i++)
        {
            this.com3dCharList[i].transform.LookAt(Singleton<GameManager>.instance.UIManager.uiCamera.transform);
            float num2 = Vector3.Angle(this.CenterVec, (this.com3dCharList[i].transform.parent.position - this.characterGroupFront.transform.position).normalized);
            if (Mathf.Abs(num2) <= 1f)
            {
                UIEventListener.Get(this.com3dCharList[i].gameObject).onClick = new UIEventListener.VoidDelegate(this.com3dCharList[i].UIOnClick);
            }
            else
            {
                UIEventListener.Get(this.com3dCharList[i].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnSelectCharacter);
            }
        }
    }

    private void OnSelectCharacter(GameObject go)
    {
        // Swaps the clicked model with the centred one by exchanging their parents and resetting
        // local position and scale. Clicks are then rebound as in OnDragFinish, and the centred
        // model's titleMainGroup is shrunk to 0.75 while the others return to 1. With no centred
        // model, only the rebinding runs.
        GameObject obj2 = null;
        for (int i = 0; i < this.com3dCharList.Count; i++)
        {
            float num2 = Vector3.Angle(this.CenterVec, (this.com3dCharList[i].transform.parent.position - this.characterGroupFront.transform.position).normalized);
            if (Mathf.Abs(num2) <= 1f)
            {
                obj2 = this.com3dCharList[i].gameObject;
            }
        }
        if (obj2 != null)
        {
            Transform parent = obj2.transform.parent;
            obj2.transform.parent = go.transform.parent;
            go.transform.parent = parent;
            obj2.transform.localPosition = Vector3.zero;
            obj2.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
        for (int j = 0; j < this.com3dCharList.Count; j++)
        {
            float num4 = Vector3.Angle(this.CenterVec, (this.com3dCharList[j].transform.parent.position - this.characterGroupFront.transform.position).normalized);
            if (Mathf.Abs(num4) <= 1f)
            {
                UIEventListener.Get(this.com3dCharList[j].gameObject).onClick = new UIEventListener.VoidDelegate(this.com3dCharList[j].UIOnClick);
                this.com3dCharList[j].titleMainGroup.transform.localScale = Vector3.one * 0.75f;
            }
            else
            {
                UIEventListener.Get(this.com3dCharList[j].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnSelectCharacter);
                this.com3dCharList[j].titleMainGroup.transform.localScale = Vector3.one;
            }
        }
    }

    private void UIOnDrag(GameObject go, Vector2 v2)
    {
        // Rotates the group by the horizontal drag delta in degrees, ignoring moves of 2 or less.
        // A positive x delta lowers the yaw.
        if (Mathf.Abs(v2.x) > 2f)
        {
            this.characterGroupFront.transform.localEulerAngles = new Vector3(this.characterGroupFront.transform.localEulerAngles.x, this.characterGroupFront.transform.localEulerAngles.y - v2.x, this.characterGroupFront.transform.localEulerAngles.z);
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        // Runs the shared teardown only if Hide has not already done it and the GameManager
        // singleton still has references.
        if (!this.bHideAction && Singleton<GameManager>.HasReferences())
        {
            this.bHideAction = true;
            Singleton<GameManager>.instance.UIManager.OnShowPanel -= new UIManager._OnShowPanel(this.OnShowPanel);
            this.RemoveEventListener();
            for (int i = 0; i < this.com3dCharList.Count; i++)
            {
                if (this.com3dCharList[i].gameObject != null)
                {
                    UnityEngine.Object.Destroy(this.com3dCharList[i].gameObject);
                }
            }
            this.com3dCharList.Clear();
            if ((Singleton<GameManager>.instance != null) && Singleton<GameManager>.instance.timeModulator != null)
            {
                Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "MainPanelUpdatePerSecond");
            }
        }
        // While the game is live and none of the main, visit, shop, cash shop or lucky box panels
        // remains, the lobby state is told to switch with SetUIGroup, the counterpart of Init's
        // SetMainGroup.
        if (((Singleton<GameManager>.HasReferences() && GameManager.bLive) && ((((Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) == null) && (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_PANEL) == null)) && (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SHOP_PANEL) == null)) && ((Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CASH_SHOP_PANEL) == null) && (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_PANEL) == null)))))
        {
            Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
        }
    }

    public override void Hide()
    {
        base.Hide();
        // Skill effects are hidden on every call, but the teardown runs only once per instance
        // through bHideAction, which also keeps Destroy from repeating it.
        Common_3dCharacter.HideSkillEff();
        if (!this.bHideAction)
        {
            this.bHideAction = true;
            Singleton<GameManager>.instance.UIManager.OnShowPanel -= new UIManager._OnShowPanel(this.OnShowPanel);
            this.RemoveEventListener();
            for (int i = 0; i < this.com3dCharList.Count; i++)
            {
                if (this.com3dCharList[i].gameObject != null)
                {
                    UnityEngine.Object.Destroy(this.com3dCharList[i].gameObject);
                }
            }
            this.com3dCharList.Clear();
            if ((Singleton<GameManager>.instance != null) && Singleton<GameManager>.instance.timeModulator != null)
            {
                Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "MainPanelUpdatePerSecond");
            }
        }
    }

    private void OnApplicationQuit()
    {
        // Setting the flag here makes a later Hide or Destroy skip the teardown while the
        // application quits.
        this.bHideAction = true;
    }

    public void SelectGooglePlay()
    {
        GameObject BtnList = BtnArr[18].transform.Find("GooglePlayList").gameObject;
        GameObject BtnTest;

        // On WELMEZA, the player signs in first when needed, and the sub-button list is shown or
        // hidden by the result. When already signed in, the list is toggled based on the
        // leaderboard button's current state. The grid is repositioned on every call.
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            Debug.Log("IsAuthenticated = " + Welmeza.PlayGameService.DradevoPlayGameService.IsAuthenticated());
            if (!Welmeza.PlayGameService.DradevoPlayGameService.IsAuthenticated())
            {
                DradevoPlayGameService.SignIn(delegate (bool success, DradevoException exception)
                {
                    if (success)
                    {
                        Debug.Log("Social.localUser.Authenticate success!");
                        ActiveGooglePlayList(true);
                    }
                    else
                    {
                        Debug.Log("Social.localUser.Authenticate Failed ");
                        ActiveGooglePlayList(false);
                    }
                });
            }
            else
            {
                BtnTest = BtnArr[18].transform.Find("GooglePlayList/LeaderboardButton").gameObject;
                ActiveGooglePlayList(!BtnTest.activeSelf);
            }

        }
        UIGrid BtnListGripComp = BtnArr[18].transform.Find("GooglePlayList").GetComponent<UIGrid>();
        BtnListGripComp.Reposition();
    }
    private void ActiveGooglePlayList(bool isActive)
    {
        GameObject LeaderboardButton = BtnArr[18].transform.Find("GooglePlayList/LeaderboardButton").gameObject;
        GameObject AchievementsButton = BtnArr[18].transform.Find("GooglePlayList/AchievementsButton").gameObject;
        GameObject QuestsButton = BtnArr[18].transform.Find("GooglePlayList/QuestsButton").gameObject;

        // Leaderboard and achievements buttons follow isActive; the quests button is forced off
        // unless isAcviteGooglePlayQuest is set.
        LeaderboardButton.SetActive(isActive);
        AchievementsButton.SetActive(isActive);
        QuestsButton.SetActive((isAcviteGooglePlayQuest) ? isActive : false);
    }
    public void SelectGPAchievements()
    {
        // Like SelectGPLeaderboard and SelectGPQuests: on WELMEZA only, it signs in if needed,
        // opens the matching UI on success and logs a failure.
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            if (!DradevoPlayGameService.IsAuthenticated())
            {
                DradevoPlayGameService.SignIn(delegate (bool success, DradevoException exception)
                {
                    if (success)
                    {
                        Debug.Log("Social.localUser.Authenticate success!");
                        GPAchievements();
                    }
                    else
                    {
                        Debug.Log("Social.localUser.Authenticate Failed ");
                    }
                });
            }
            else
            {
                GPAchievements();
            }
        }
    }
    void GPAchievements()
    {
        // The delegate is cached in a static field on first use, so every instance passes the same
        // empty callback.
        if (aim == null)
        {
            aim = delegate (bool bResult, DradevoException exception)
            {

            };
        }
        DradevoPlayGameService.ShowAchievementsUI(aim);
    }
    public void SelectGPLeaderboard()
    {
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            if (!DradevoPlayGameService.IsAuthenticated())
            {
                DradevoPlayGameService.SignIn(delegate (bool success, DradevoException exception)
                {
                    if (success)
                    {
                        Debug.Log("Social.localUser.Authenticate success!");
                        GPLeaderboard();
                    }
                    else
                    {
                        Debug.Log("Social.localUser.Authenticate Failed ");
                    }
                });
            }
            else
            {
                GPLeaderboard();
            }
        }
    }
    private void GPLeaderboard()
    {
        if (ain == null)
        {
            ain = delegate (bool bResult, DradevoException Exception)
            {

            };
        }
        // The null literal is cast to string so the call binds to the string-taking overload; the
        // cached empty callback handles the result.
        DradevoPlayGameService.ShowLeaderboardUI((string)null, ain);
    }
    public void SelectGPQuests()
    {
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            if (!DradevoPlayGameService.IsAuthenticated())
            {
                DradevoPlayGameService.SignIn(delegate (bool success, DradevoException exception)
                {
                    if (success)
                    {
                        Debug.Log("Social.localUser.Authenticate success!");
                        GPQuests();
                    }
                    else
                    {
                        Debug.Log("Social.localUser.Authenticate Failed ");
                    }
                });
            }
            else
            {
                GPQuests();
            }
        }
    }
    void GPQuests()
    {
        Debug.Log("ShowAllQuestsUI!");
        // Logs every field of the returned quest and milestone. A milestone in CompletedNotClaimed
        // state sends EFPGSReward with its QuestId, and PGSRewardAck then applies the rewards and
        // claims the milestone.
        DradevoPlayGameService.ShowAllQuestsUI(delegate (QuestUiResult a, IQuest b, IQuestMilestone c)
        {
            Debug.Log("End ShowAllQuestsUI");
            Debug.Log("QuestUiResult : " + a);
            Debug.Log("IQuest :: " + b);
            if (b != null)
            {
                Debug.Log("IQuest.id :: " + b.Id);
                Debug.Log("IQuest.Name :: " + b.Name);
                Debug.Log("IQuest.BannerUrl :: " + b.BannerUrl);
                Debug.Log("IQuest.IconUrl :: " + b.IconUrl);
                Debug.Log("IQuest.StartTime :: " + b.StartTime);
                Debug.Log("IQuest.ExpirationTime :: " + b.ExpirationTime);
                Debug.Log("IQuest.AcceptedTime :: " + b.AcceptedTime);
                Debug.Log("IQuest.Milestone :: " + b.Milestone);
                Debug.Log("IQuest.State :: " + b.State);
                if (b.Milestone != null)
                {
                    Debug.Log("IQuest.IQuestMilestone.Id :: " + b.Milestone.Id);
                    Debug.Log("IQuest.IQuestMilestone.EventId :: " + b.Milestone.EventId);
                    Debug.Log("IQuest.IQuestMilestone.QuestId :: " + b.Milestone.QuestId);
                    Debug.Log("IQuest.IQuestMilestone.CurrentCount :: " + b.Milestone.CurrentCount);
                    Debug.Log("IQuest.IQuestMilestone.TargetCount :: " + b.Milestone.TargetCount);
                    Debug.Log("IQuest.IQuestMilestone.CompletionRewardData :: " + b.Milestone.CompletionRewardData);
                    Debug.Log("IQuest.IQuestMilestone.State :: " + b.Milestone.State);
                }
            }
            Debug.Log("IQuestMilestone : " + c);
            if (c != null)
            {
                Debug.Log("IQuestMilestone.Id :: " + c.Id);
                Debug.Log("IQuestMilestone.EventId :: " + c.EventId);
                Debug.Log("IQuestMilestone.QuestId :: " + c.QuestId);
                Debug.Log("IQuestMilestone.CurrentCount :: " + c.CurrentCount);
                Debug.Log("IQuestMilestone.TargetCount :: " + c.TargetCount);
                Debug.Log("IQuestMilestone.CompletionRewardData :: " + c.CompletionRewardData);
                Debug.Log("IQuestMilestone.State :: " + c.State);
            }
            if (c != null)
            {
                if (c.State == MilestoneState.CompletedNotClaimed)
                {
                    Debug.Log("Send EFPGSReward : " + c.QuestId);
                    WELVAVEX.EFPGSReward.Req data = new WELVAVEX.EFPGSReward.Req();
                    data.gid = c.QuestId;
                    data.SetCallBack(new Action<string>(this.PGSRewardAck));
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, data, false);
                }
            }
        });
    }

    private void PGSRewardAck(string data)
    {
        Debug.Log("Recv EFPGSReward : " + data);
        WELVAVEX.EFPGSReward.Ack ack = NJson.Decode<WELVAVEX.EFPGSReward.Ack>(data);
        // Applies the server's rewards first, then claims the quest reward using the gid from the
        // reply.
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 3, 0, 0, 0);
        GameServiceManager.QuestRewardClaim(ack.gid);
    }

    private IEnumerator CheckNotice()
    {
        // Coroutine started by name from Start or CheckStart. It fetches the notice list from the
        // WELMEZA system host with the game code, MCC and current language as query values.
        string url = NetworkMessenger.WelmezaSys + "/image-notice/list?gcode=" + NetworkMessenger.DradevoGameCode + "&mcc=" + Welmeza.DradevoManager.GetMCC() + "&lan=" + Welmeza.DradevoManager.GetCurrentLanguage();
        WWW www = new WWW(url);
        yield return www;
        // On success the notice popup opens when SetWelmezaNoticeInfo returns true and
        // IsShowNotice is set; any error goes to Util.ShowWWWError.
        if (www.error == null)
        {
            if (Singleton<GameManager>.instance.PluginManager.SetWelmezaNoticeInfo(www.text) && Singleton<GameManager>.instance.PluginManager.IsShowNotice)
            {
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.NOTICE_POPUP_PANEL);
            }
            www.Dispose();
        }
        else
        {
            Util.ShowWWWError(www.error, 0);
        }
    }
    public void SetLMBtnGroup(bool isHide)
    {
        TweenPosition TP = LMBtnGroup.GetComponent<TweenPosition>();
        // Places the left group at the tween's from position when hidden or its to position when
        // shown, and turns the arrow icon to a yaw of 180 or 0 degrees.
        if (isHide)
        {
            LMBtnGroup.transform.localPosition = TP.from;
            LMArrowBtutton.transform.Find("Icon").localEulerAngles = Variable.GetVector3(0f, 180f, 0f);
            BtnArr[9].transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Irel_Fund_23", true);
        }
        else
        {
            LMBtnGroup.transform.localPosition = TP.to;
            LMArrowBtutton.transform.Find("Icon").localEulerAngles = Variable.GetVector3(0f, 0f, 0f);
            BtnArr[9].transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Irel_Fund_23", true);
        }
    }
    private void StartAniLMBtnGroup(bool isHide)
    {
        // Applies the end state's icon and label, then plays the tween: hiding starts at factor 1
        // and plays backwards toward from, showing starts at factor 0 and plays forwards toward
        // to.
        SetLMBtnGroup(isHide);

        TweenPosition TP = LMBtnGroup.GetComponent<TweenPosition>();
        TP.ResetToBeginning();
        if (isHide)
            TP.tweenFactor = 1;
        else
            TP.tweenFactor = 0;

        TP.Play(!isHide);
    }
    public void SetRMBtnGroup(bool isHide)
    {
        // Mirror of SetLMBtnGroup for the right group, without a label change.
        TweenPosition TP = RMBtnGroup.GetComponent<TweenPosition>();
        if (isHide)
        {
            RMBtnGroup.transform.localPosition = TP.from;
            RMArrowBtutton.transform.Find("Icon").localEulerAngles = Variable.GetVector3(0f, 180f, 0f);

        }
        else
        {
            RMBtnGroup.transform.localPosition = TP.to;
            RMArrowBtutton.transform.Find("Icon").localEulerAngles = Variable.GetVector3(0f, 0f, 0f);

        }
    }
    private void StartAniRMBtnGroup(bool isHide)
    {
        SetRMBtnGroup(isHide);

        TweenPosition TP = RMBtnGroup.GetComponent<TweenPosition>();
        TP.ResetToBeginning();

        if (isHide)
            TP.tweenFactor = 1;
        else
            TP.tweenFactor = 0;

        TP.Play(!isHide);
    }
    private void LMArrowButtonClick(GameObject go)
    {
        // The group counts as hidden when its local x is below -100, and the click requests the
        // opposite state. At x = -300 it is hidden, so StartAniLMBtnGroup(false) slides it back
        // in.
        bool isLMBtnGroupHide = LMBtnGroup.transform.localPosition.x < -100;
        StartAniLMBtnGroup(!isLMBtnGroupHide);
    }

    private void RMArrowButtonClick(GameObject go)
    {
        // Mirror for the right group, which counts as hidden when its local x is above 100.
        bool IsRMBtnGroupHide = RMBtnGroup.transform.localPosition.x > 100;
        StartAniRMBtnGroup(!IsRMBtnGroupHide);
    }

    private void InitGoogleButton()
    {
        // Sets up button 18 for the Google Play style: its overlay shown, the Game Center overlay
        // hidden, the PGS icon, quests allowed, and a community button with a language-specific
        // icon. The list starts collapsed.
        GameObject GooglePlayBackGroundOverPanel = BtnArr[18].transform.Find("GooglePlay_BackGroundOverPanel").gameObject;
        GameObject GameCenterBackGroundOverPanel = BtnArr[18].transform.Find("GameCenter_BackGroundOverPanel").gameObject;
        UISprite GooglePlayButtonSprite = BtnArr[18].transform.Find("Background").GetComponent<UISprite>();

        GooglePlayBackGroundOverPanel.SetActive(true);
        GameCenterBackGroundOverPanel.SetActive(false);
        isAcviteGooglePlayQuest = true;

        GooglePlayButtonSprite.spriteName = "icon_PGS_01";
        GooglePlayButtonSprite.MakePixelPerfect();

        GameObject CommunityButton = BtnArr[18].transform.Find("GooglePlayList/CommunityButton").gameObject;

        UIEventListener.Get(CommunityButton).onClick = new UIEventListener.VoidDelegate(this.CommunityButtonClick);
        UISprite CommunityButtonSprite = CommunityButton.transform.Find("Icon").GetComponent<UISprite>();

        Singleton<GameManager>.instance.UIManager.SetIcon(CommunityButtonSprite, TableManager.GetButtonIconStringByCurLanguage(1, Singleton<GameManager>.instance.CurLanguageType)); ;

        ActiveGooglePlayList(false);
        UIGrid BtnListGripComp = BtnArr[18].transform.Find("GooglePlayList").GetComponent<UIGrid>();
        BtnListGripComp.Reposition();
    }
    void CommunityButtonClick(GameObject go)
    {
        // Opens the URL stored in the UI text table under End_Popup_URL_1.
        string URL = TableManager.ParseUICode("End_Popup_URL_1", false); Application.OpenURL(URL);
    }

    /// <summary>
    /// Slot indices into BtnArr; the rest of the class uses the raw numbers. TYPE_END, 0x17, is the
    /// loop bound in Init and UpdateNewLabel.
    /// </summary>
    public struct BTN_TYPE
    {
        public const int EVENT_REWARD = 0;
        public const int EVENT = 1;
        public const int TRAIN = 2;
        public const int DAILY_QUEST = 3;
        public const int ACHIEVE_MENT = 4;
        public const int RANKING = 5;
        public const int GUILD = 6;
        public const int FRIEND = 7;
        public const int COLLECTION = 8;
        public const int FUND = 9;
        public const int PGS = 18;
        public const int BLESS = 10;
        public const int TYPE_END = 0x17;
        public const int CHARACTER = 11;
        public const int SHOP = 12;
        public const int LUCKY_SHOP = 13;
        public const int CASH_SHOP = 0x13;
        public const int BATTLE = 14;
        public const int WEEKLY_GACHA = 15;
        public const int SALE_SHOP = 0x10;
        public const int BINGO = 0x11;
        public const int INVEN = 0x14;
        public const int LAUNCHING_EVENT = 0x15;
        public const int COSTUME = 0x16;
    }
}
