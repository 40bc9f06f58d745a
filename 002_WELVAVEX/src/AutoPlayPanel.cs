/*
 * Drives an automatic replay loop of up to AutoPlayCount runs as a UI panel. A small state machine
 * (ENTER, RESTART, IDLE, CANCEL), set through ChangeState, picks which widget group is visible. In
 * ENTER or RESTART, Update counts down DelayTime, then bumps the run count, records it with the
 * GamedataManager, and either starts the next run from the team select panel or retries from the
 * result panel. OnShowPanel listens to the UIManager's panel-shown event and, depending on which
 * panel appeared and the current state, restarts the countdown, closes this panel or does nothing.
 * GetPanelData and Init round-trip the state and count so the panel can resume, and Hide resets
 * the stored count to 0.
 */
using UnityEngine;
public class AutoPlayPanel : BasePanel
{
    /// <summary>
    /// Time.time at which the current countdown began; the remaining time is always DelayTime -
    /// (Time.time - StartTime).
    /// </summary>
    private float StartTime;
    /// <summary>
    /// Countdown length in seconds before each automatic run starts or retries.
    /// </summary>
    public float DelayTime = 3.0f;

    /// <summary>
    /// Runs started so far. Init restores it from relay data, and it is stored with the
    /// GamedataManager after each increment; auto play stops once it reaches AutoPlayCount.
    /// </summary>
    private int CurCount = 0;
    private int AutoPlayCount = 20;

    //游戏内
    public GameObject	IngameGroup;
    public UILabel		IngameTitleLabel;
    public UILabel		IngameDescLabel;
    public GameObject   IngameRestartButton;
    public GameObject   IngameCancelButton;

    //结算界面
    public GameObject	ResultGroup;
    public UILabel		ResultTitleLabel;
    public UILabel		ResultDescLabel;
    public UILabel      ResultTimerLabel;
    //状态
    public enum AUTO_STATE
    {
        STATE_ENTER = 0,
        STATE_RESTART,
        STATE_IDLE,
        STATE_CANCEL,
    };
    private AUTO_STATE CurState;
    /// <summary>
    /// Set once a countdown has fired its action. Nothing in this class clears it, so every later
    /// Update returns at once and one panel instance triggers at most one run.
    /// </summary>
    private bool bAction = false;

	public override void Init (UI_PANEL panel, BaseUIRelayData data)
    {
		base.Init(panel, data);
        // Subscribes to every panel show so OnShowPanel can react; Destroy removes the
        // subscription.
        Singleton<GameManager>.instance.UIManager.OnShowPanelDeatil += OnShowPanel;

        if ((data != null) && (data.relayValue != null))
        {
            if (data.relayValue is object[])
            {
                object[] RelayValueList = data.relayValue as object[];
                // The relay value is the { state, count } array built by GetPanelData. The count
                // is restored before the state so ChangeState fills the labels with the restored
                // count.
                if ((RelayValueList.Length > 1) && (RelayValueList[1] is int))
                    CurCount = (int)RelayValueList[1];
                if ((RelayValueList.Length > 0) && (RelayValueList[0] is AUTO_STATE))
                    ChangeState((AUTO_STATE)RelayValueList[0]);
            }
        }
        else
        {
            // With no relay data the panel starts in ENTER, which fires on the first Update.
            ChangeState(AUTO_STATE.STATE_ENTER);
        }
    }

    void ChangeState(AUTO_STATE NewState)
    {
        CurState = NewState;

        // Both groups are hidden first, so only the one the new state turns on is visible; ENTER
        // shows neither.
        IngameGroup.SetActive(false);
        ResultGroup.SetActive(false);

        switch(CurState)
        {
            case AUTO_STATE.STATE_ENTER:
                // Backdating StartTime by DelayTime makes the remaining time zero at once. For
                // example, Time.time 10 and DelayTime 3 give StartTime 7 and a remaining time of 3
                // - (10 - 7) = 0, so Update acts on the next frame.
                StartTime = Time.time - DelayTime;  //直接进入倒计时
                break;
            case AUTO_STATE.STATE_RESTART://结算界面
                StartTime = Time.time;
                ResultGroup.SetActive(true);
                // Right after StartTime = Time.time this shows the full delay, e.g. "3".
                ResultTimerLabel.text = string.Format("{0:0}", Mathf.CeilToInt(DelayTime - (Time.time - StartTime)));
                ResultTimerLabel.GetComponent<TweenScale>().ResetToBeginning();
                ResultTimerLabel.GetComponent<TweenScale>().enabled = true;
                ResultTitleLabel.text = TableManager.ParseUICode("Auto_Play_UI_02");
                // Shows runs left over the total, e.g. CurCount 5 gives "15/20".
                ResultDescLabel.text = string.Format("{0:0}/{1:0}", AutoPlayCount - CurCount, AutoPlayCount);
                break;
            case AUTO_STATE.STATE_IDLE:
                // The in-game group is shown only in the game app state and while no result panel
                // is open; the labels and buttons below are set either way.
                if (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME)
                {
                    if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) == null)
                        IngameGroup.SetActive(true);
                }
                IngameTitleLabel.text = TableManager.ParseUICode("Auto_Play_UI_02");
                IngameDescLabel.text = string.Format("{0:0}/{1:0}", AutoPlayCount - CurCount, AutoPlayCount);
                // IDLE offers the cancel button; CANCEL below offers the restart button instead.
                IngameRestartButton.SetActive(false);
                IngameCancelButton.SetActive(true);
                break;
            case AUTO_STATE.STATE_CANCEL:
                if (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME)
                {
                    if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) == null)
                        IngameGroup.SetActive(true);
                }
                IngameTitleLabel.text = TableManager.ParseUICode("Auto_Play_UI_01");
                IngameDescLabel.text = TableManager.ParseUICode("Auto_Play_UI_03");
                IngameRestartButton.SetActive(true);
                IngameCancelButton.SetActive(false);
                break;
        }
    }

    void OnShowPanel(BasePanel.PANEL_TYPE panelType, UI_PANEL panel)
    {
        // Ignore the event raised when this panel itself is shown.
        if (panel == UI_PANEL.AUTO_PLAY_PANEL)//自己
            return;

        if (panelType == BasePanel.PANEL_TYPE.POPUP)
        {
            // A popup ends auto play unless the option or pause panel is open.
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.OPTION_PANEL) == null && Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) == null)
                CloseClick();
        }
        else if (panelType == BasePanel.PANEL_TYPE.NOT_STACK_PAGE || panelType == BasePanel.PANEL_TYPE.PAGE || panelType == BasePanel.PANEL_TYPE.SUB_PAGE)
        {
            //组队界面
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null)
            {
                if (CurState == AUTO_STATE.STATE_IDLE)
                {
                    // Places the panel at z = last depth for this panel type minus 1000 and uses
                    // the negated z as its depth. For example, a last depth of -2000 gives z -3000
                    // and depth 3000; depths are then refreshed and the countdown restarts.
                    float PosZ = Singleton<GameManager>.instance.UIManager.GetLastPanelDepth(panelType) - 1000.0f;
                    this.transform.localPosition = Variable.GetVector3(0, 0, PosZ);
                    UIManager.SetPanelDepth(this.gameObject, -(int)PosZ);//深度
                    Singleton<GameManager>.instance.UIManager.RefreshPanelDepth(panelType);
                    ChangeState(AUTO_STATE.STATE_ENTER);
                }
                else if (CurState == AUTO_STATE.STATE_CANCEL)
                    CloseClick(); 
            }
            //已经在结算界面上
            else if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) != null )
            {
                if (CurState == AUTO_STATE.STATE_IDLE)
                {
                    // From the result screen, auto play continues only if the retry button is
                    // visible; otherwise the panel closes.
                    ResultPanel _Panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.RESULT_PANEL).GetComponent<ResultPanel>();
                    if (_Panel.RetryButton.activeSelf)
                    {
                        float PosZ = Singleton<GameManager>.instance.UIManager.GetLastPanelDepth(panelType) - 1000.0f;
                        this.transform.localPosition = Variable.GetVector3(0, 0, PosZ);
                        UIManager.SetPanelDepth(this.gameObject, -(int)PosZ);//深度
                        Singleton<GameManager>.instance.UIManager.RefreshPanelDepth(panelType);
                        ChangeState(AUTO_STATE.STATE_RESTART);
                    }
                    else
                        CloseClick();
                }
                else if (CurState == AUTO_STATE.STATE_CANCEL)
                    CloseClick(); 
            }
            //聊天界面，可以不处理
            else if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHAT_PANEL) != null || Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.OPTION_PANEL) != null)
            {
                
            }
            //其他界面直接取消了
            else
            {
                CloseClick();
            }
        }
    }
    /// <summary>
    /// 市场界面使用，选择组队Panel一样效果
    /// </summary>
    public void SelectAuto()
    {
        // In the game state, selecting toggles between IDLE and CANCEL. From ENTER or RESTART, and
        // always outside the game state, it goes to IDLE and closes the panel.
        if (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME)
        {
            if (CurState == AUTO_STATE.STATE_IDLE)
                ChangeState(AUTO_STATE.STATE_CANCEL);
            else if (CurState == AUTO_STATE.STATE_CANCEL)
                ChangeState(AUTO_STATE.STATE_IDLE);
            else 
            {
                ChangeState(AUTO_STATE.STATE_IDLE);
                CloseClick();
            }
        }
        else
        {
            ChangeState(AUTO_STATE.STATE_IDLE);
            CloseClick();
        }
    }

    void Update()
    {
        if (bAction)
            return;

        switch(CurState)
        {
            case AUTO_STATE.STATE_ENTER:
                // Fires once the countdown, backdated or elapsed, reaches zero.
                if (DelayTime - (Time.time - StartTime) <= 0.0f)
                {
                    TeamSelectPanel _TeamSelect = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL).GetComponent<TeamSelectPanel>();
                    // Counts the run and records it before starting it; at the limit the panel
                    // closes instead of calling SelectEnter.
                    CurCount++;
                    Singleton<GameManager>.instance.GamedataManager.SetAutoPlayCount(CurCount);
                    ChangeState(AUTO_STATE.STATE_IDLE); //还是idle状态
                    // With AutoPlayCount 20, the increment that reaches 20 closes the panel rather
                    // than entering another run.
                    if (CurCount >= AutoPlayCount)
                        CloseClick();
                    else
                        _TeamSelect.SelectEnter(null);
                    bAction = true;
                }
                break;
            case AUTO_STATE.STATE_RESTART:
                // Shows whole seconds left, rounded up. For example, DelayTime 3 with 1.2 s
                // elapsed leaves 1.8, shown as "2"; the scale tween restarts only when that text
                // changes, about once per second.
                string CurTimeString = string.Format("{0:0}", Mathf.CeilToInt(DelayTime - (Time.time - StartTime)));
                if (CurTimeString != ResultTimerLabel.text)
                {
                    ResultTimerLabel.text = CurTimeString;
                    ResultTimerLabel.GetComponent<TweenScale>().ResetToBeginning();
                    ResultTimerLabel.GetComponent<TweenScale>().enabled = true;
                }

                if (DelayTime - (Time.time - StartTime) <= 0.0f)
                {
                    ResultPanel _Panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.RESULT_PANEL).GetComponent<ResultPanel>();
                    // Same bookkeeping as ENTER, after which the result panel retries the dungeon.
                    CurCount++;
                    Singleton<GameManager>.instance.GamedataManager.SetAutoPlayCount(CurCount);
                    ChangeState(AUTO_STATE.STATE_IDLE);
                    if (CurCount >= AutoPlayCount)
                        CloseClick();
                    _Panel.RetryDungeon();
                    bAction = true;
                }
                break;
        }
    }

    public override void Hide()
    {
		base.Hide();
        // Clears the stored auto-play count whenever the panel is hidden.
        Singleton<GameManager>.instance.GamedataManager.SetAutoPlayCount(0);
    }

    //增加返回时候的处理
    public override BaseUIRelayData GetPanelData()
    {
        // Packs the current state and count as { state, count }, the shape Init reads back from
        // relay data.
        if (this.data == null)
            this.data = new BaseUIRelayData(this.GetPanel(), new object[] { this.CurState, CurCount });
        else
            this.data.SetRelayValue(new object[] { this.CurState, CurCount });
        return this.data;
    }

	public override void Destroy ()
	{
		base.Destroy ();
		// Removes the handler added in Init so the UIManager no longer calls into this destroyed
		// panel.
		Singleton<GameManager>.instance.UIManager.OnShowPanelDeatil -= OnShowPanel;
	}
}
