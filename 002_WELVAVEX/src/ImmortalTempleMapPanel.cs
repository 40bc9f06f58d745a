/*
 * Lets the player pick one of four attribute temples and enter, resume or re-join its stage, and
 * links to the rank, reward and help panels. Init wires the buttons and selects the first tab that
 * can be joined, rebought or re-joined, or falls back to a no-tab state. SetImmortalTemple then
 * styles every tab and the enter button from NetdataManager's state checks. For the four attribute
 * tabs, the stage order used in those checks and in the stage lookup is the TAB value plus one.
 * EnterButtonClick either requests an in-progress run's details and confirms a resume, or stores
 * the dungeon and stage and opens team selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ImmortalTempleMapPanel : BasePanel
{
    /// <summary>
    /// NONE marks that no tab is selected. The other values line up with tab positions in
    /// tapGroupList.
    /// </summary>
    public enum TAB
    {
        ERATH = 0,
        WARTER,
        FIRE,
        WIND,
        NONE
    }

    /// <summary>
    /// Index i is treated as (TAB)i, and each toggle's name must parse to that same number for
    /// SetTab.
    /// </summary>
    public List<UIToggle> tapGroupList = new List<UIToggle>();
    public GameObject rankButton;
    public GameObject enterButton;
    public UILabel enterCountLabel;
    public UISprite verticalEffSprite;
    public UILabel resetTimeLabel;

    /// <summary>
    /// NONE when no tab could be selected, in which case SetEnterButton keeps the button disabled.
    /// </summary>
    private TAB curTab;

    /// <summary>
    /// Time.time of the last reset-countdown refresh, used to redraw about once a second.
    /// </summary>
    private float LastUpdateTime = 0;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        UIEventListener.Get(this.rankButton).onClick = RankButtonClick;
        UIEventListener.Get(this.enterButton).onClick = EnterButtonClick;

        for (int i = 0; i < tapGroupList.Count; i++)
        {
            UIEventListener.Get(tapGroupList[i].gameObject).onClick = SelectAttributeTab;
        }

        // Each tab is tested for join, then rebuy, then re-join before the next tab is tried, so
        // the first tab passing any test wins. For example, if tab 0 can only be re-joined and tab
        // 1 can be joined, tab 0 is selected.
        for (int i = 0; i < tapGroupList.Count; i++)
        {
            if (Singleton<GameManager>.instance.NetdataManager.IsJoinAbleImmortal(GetStageOrderByTAB((TAB)i)))
            {
                this.SelectAttributeTab(this.tapGroupList[i].gameObject);
                break;
            }
            else
            {
                if (Singleton<GameManager>.instance.NetdataManager.IsReJoinBuyAbleImmortal(GetStageOrderByTAB((TAB)i)))
                {
                    this.SelectAttributeTab(this.tapGroupList[i].gameObject);
                    break;
                }
                else
                {
                    if (Singleton<GameManager>.instance.NetdataManager.IsReJoinAbleImmortal(GetStageOrderByTAB((TAB)i)))
                    {
                        this.SelectAttributeTab(this.tapGroupList[i].gameObject);
                        break;
                    }
                    else if (i == this.tapGroupList.Count - 1)
                    {
                        this.SelectAttributeTab(null);
                    }
                }
            }
        }

        // Runs after the selection, so the tab styling and enter button reflect the chosen curTab.
        SetImmortalTemple();
    }

    private void Update()
    {
        if (Time.time - LastUpdateTime > 1.0f)
        {
            LastUpdateTime = Time.time;

            if ((null != Singleton<GameManager>.instance) &&
                null != Singleton<GameManager>.instance.NetworkManager &&
                null != Singleton<GameManager>.instance.NetworkManager.networkMessenger)
            {
                // Counts down to one day after the reset date, measured against server time.
                // Example: with a reset date at midnight of the current day and a server time of
                // 21:30, the label gets 2, 30 and 0.
                TimeSpan restTime = (Singleton<GameManager>.instance.NetdataManager.GetResetDate()).AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
                this.resetTimeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_33", false), new object[] { restTime.Hours, restTime.Minutes, restTime.Seconds });
            }

        }
    }

    private void SelectAttributeTab(GameObject go)
    {
        for (int i = 0; i < tapGroupList.Count; ++i)
            tapGroupList[i].transform.FindChild("OutLineGroup").gameObject.SetActive(false);

        if(null == go)
        {
            TAB tab = TAB.NONE;

            // Picks the color of the tab scheduled for the current week ID. If several match, the
            // later index wins; if none match, NONE's white is kept.
            for (int i = 0; i < this.tapGroupList.Count; i++)
            {
                // i + 1 equals the tab's stage order from GetStageOrderByTAB.
                if(TableManager.IsDayOfWeekImmortal(i + 1, Singleton<GameManager>.instance.NetdataManager.GetWeekID()))
                {
                    tab = (TAB)i;
                }
            }

            this.verticalEffSprite.color = GetTabVerticalEffSpriteColor(tab);
            // Sets the same disabled state as SetEnterButton's NONE branch, applied here directly.
            this.enterButton.collider.enabled = false;
            this.enterButton.GetComponent<UIButton>().EnableColor(false);
            this.enterButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Battle_UI_7", true);
            this.curTab = TAB.NONE;
        }
        else
        {
            go.GetComponent<UIToggle>().Set(true);
            go.transform.FindChild("OutLineGroup").gameObject.SetActive(true);
            // The toggle's name becomes the TAB value; a name that is not numeric makes int.Parse
            // throw.
            SetTab(int.Parse(go.name));
            SetEnterButton();
        }
    }

    private void SetTab(int tabNum)
    {
        // There is no range check: a number outside 0–4 gives an unnamed TAB, which gets the white
        // color and stage order 0.
        this.curTab = (TAB)tabNum;
        this.verticalEffSprite.color = GetTabVerticalEffSpriteColor(this.curTab);
    }

    private Color GetTabVerticalEffSpriteColor(TAB tab)
    {
        // NONE and any unlisted value fall through to the default color.
        switch (tab)
        {
            case TAB.FIRE: return Variable.GetColor(255, 24, 0);
            case TAB.WIND: return Variable.GetColor(0, 255, 228);
            case TAB.ERATH: return Variable.GetColor(255, 142, 0);
            case TAB.WARTER: return Variable.GetColor(0, 153, 255);
            default: return Variable.GetColor(255, 255, 255);    // WHITE
        }
    }

    private void SetTabGroup()
    { 
        // The fixed indices assume at least four tabs in ERATH, WARTER, FIRE, WIND order. Dimmed
        // tabs get these colors overwritten with white below.
        this.tapGroupList[0].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(255, 153, 54, 255);   // EARTH
        this.tapGroupList[3].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(56, 255, 234, 255);   // WIND
        this.tapGroupList[2].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(255, 93, 61, 255);      // FIRE
        this.tapGroupList[1].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(94, 155, 255, 255);     // WATER

        for (int i = 0; i < this.tapGroupList.Count; ++i)
        {
            // Each tab first gets its default look: attribute name plus a suffix, full icon alpha,
            // the select label shown and the in-progress marker hidden. The checks below then
            // override it. GetStageOrderByAttribute turns index i into attribute i + 1.
            this.tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().text = Util.GetAttriduteString((ATTRIBUTE)GetStageOrderByAttribute((TAB)i), false) + TableManager.ParseUICode("Hero_UI_51", true);
            this.tapGroupList[i].transform.FindChild("AttributeIcon").GetComponent<UISprite>().alpha = 1f;
            this.tapGroupList[i].transform.FindChild("SelectLabel").gameObject.SetActive(true);
            this.tapGroupList[i].transform.FindChild("SelectLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Training_UI_6", true);
            this.tapGroupList[i].transform.FindChild("IngState").gameObject.SetActive(false);

            // A tab not scheduled for this week ID is disabled and relabeled, whatever its join
            // state.
            if (!TableManager.IsDayOfWeekImmortal(i + 1, Singleton<GameManager>.instance.NetdataManager.GetWeekID()))
            {
                this.tapGroupList[i].collider.enabled = false;
                this.tapGroupList[i].transform.FindChild("AttributeIcon").GetComponent<UISprite>().alpha = 0.7f;
                this.tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(255, 255, 255, 255);
                this.tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Common_UI_19", true);
                this.tapGroupList[i].transform.FindChild("SelectLabel").gameObject.SetActive(false);
            }
            else
            {
                // The checks run in priority order: rebuy, re-join, not joinable, in progress. A
                // tab that can be rebought or re-joined keeps its collider even if it cannot be
                // joined.
                if (Singleton<GameManager>.instance.NetdataManager.IsReJoinBuyAbleImmortal(GetStageOrderByTAB((TAB)i)))
                {
                    this.tapGroupList[i].transform.FindChild("AttributeIcon").GetComponent<UISprite>().alpha = 0.7f;
                    this.tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(255, 255, 255, 255);
                    this.tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_1", true) + " " + TableManager.ParseUICode("Immortal_UI_8", true);
                    this.tapGroupList[i].transform.FindChild("SelectLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_29", true);
                }
                else if (Singleton<GameManager>.instance.NetdataManager.IsReJoinAbleImmortal(GetStageOrderByTAB((TAB)i)))
                {
                    this.tapGroupList[i].transform.FindChild("SelectLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_28", true);
                }
                else if (!Singleton<GameManager>.instance.NetdataManager.IsJoinAbleImmortal(GetStageOrderByTAB((TAB)i)))
                {
                    this.tapGroupList[i].collider.enabled = false;
                    this.tapGroupList[i].transform.FindChild("AttributeIcon").GetComponent<UISprite>().alpha = 0.7f;
                    this.tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().color = Variable.GetColor(255, 255, 255, 255);
                    this.tapGroupList[i].transform.FindChild("AttributeLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_1", true) + " " + TableManager.ParseUICode("Immortal_UI_8", true);
                    this.tapGroupList[i].transform.FindChild("SelectLabel").gameObject.SetActive(false);
                }
                else if (Singleton<GameManager>.instance.NetdataManager.IsImmortalStateING(GetStageOrderByTAB((TAB)i)))
                {
                    this.tapGroupList[i].transform.FindChild("SelectLabel").gameObject.SetActive(false);
                    this.tapGroupList[i].transform.FindChild("IngState").gameObject.SetActive(true);
                }
            }
        }
    }

    private void SetImmortalTemple()
    {
        // Tabs are styled before the enter button is set; both read the same NetdataManager
        // checks.
        SetTabGroup();
        this.enterCountLabel.text = TableManager.ParseUICode("Immortal_UI_31", true);
        SetEnterButton();
    }

    private void SetEnterButton()
    {
        // With no tab selected, the button is disabled and shows the same label as when no entries
        // are left.
        if(TAB.NONE == this.curTab)
        {
            this.enterButton.collider.enabled = false;
            this.enterButton.GetComponent<UIButton>().EnableColor(false);
            this.enterButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Battle_UI_7", true);
            return;
        }

        int stageOrder = GetStageOrderByTAB(this.curTab);

        // The button is enabled up front, so the zero-entries branch below has to disable it
        // again.
        this.enterButton.collider.enabled = true;
        this.enterButton.GetComponent<UIButton>().EnableColor(true);

        // Rebuy, re-join and in-progress states are checked before the entry count, so those tabs
        // stay enterable even with zero entries left.
        if (Singleton<GameManager>.instance.NetdataManager.IsReJoinBuyAbleImmortal(stageOrder))
        {
            this.enterButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_28", true);
            // Each enabling branch reassigns the same handler that Init set.
            UIEventListener.Get(this.enterButton).onClick = EnterButtonClick;
        }
        else if (Singleton<GameManager>.instance.NetdataManager.IsReJoinAbleImmortal(stageOrder))
        {
            this.enterButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_28", true);
            UIEventListener.Get(this.enterButton).onClick = EnterButtonClick;
        }
        else if(Singleton<GameManager>.instance.NetdataManager.IsImmortalStateING(stageOrder))
        {
            this.enterButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_1", true);
            UIEventListener.Get(this.enterButton).onClick = EnterButtonClick;
        }
        else if (0 == Singleton<GameManager>.instance.NetdataManager.GetImmortalEnterAbleCount())
        {
            this.enterButton.collider.enabled = false;
            this.enterButton.GetComponent<UIButton>().EnableColor(false);
            this.enterButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Battle_UI_7", true);
        }
        else
        {
            this.enterButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_1", true);
            UIEventListener.Get(this.enterButton).onClick = EnterButtonClick;
        }
    }

    private void RankButtonClick(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.IMMORTAL_RANK_PANEL);
    }

    public void RewardClick()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.IMMORTAL_REWARD_PANEL);
    }

    private void EnterButtonClick(GameObject go)
    {
        // go is not read, which lets RecieveRetryBuyEndCallback call this with null.
        int stageOrder = GetStageOrderByTAB(curTab);
        
        // An in-progress run goes through a detail request and a confirmation popup instead of
        // team selection.
        if (Singleton<GameManager>.instance.NetdataManager.IsImmortalStateING(stageOrder))
        {
            WELVAVEX.EFImmortalDetail.Req req = new WELVAVEX.EFImmortalDetail.Req();
            req.attribute = stageOrder;
            req.SetCallBack(this.ImmortalDetailReceive);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, true);
        }
        else
        {
        // Stage data is looked up by the fixed dungeon ID 1101 and the tab's stage order. The
        // dungeon and stage are stored in GamedataManager before the team select panel is shown.
        RowDataContainer.StageInfo.DataSegment stageData = TableManager.GetStageInfoByDungeonIDStageOrder(1101L, stageOrder);
        
        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID));
        Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(stageData);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);
        }
    }

    private void RetryBuyClick(GameObject go)
    {
        int stageOrder = GetStageOrderByTAB(curTab);
        
        // The callback restyles the panel and then enters the current tab's stage.
        Singleton<GameManager>.instance.NetworkManager.ImmortalRetryBuy(stageOrder, this.RecieveRetryBuyEndCallback);
    }

    private void RecieveRetryBuyEndCallback()
    {
        // Tabs and the enter button are restyled from the current state before entering with the
        // same curTab.
        SetImmortalTemple();
        EnterButtonClick(null);
    }
    
    private void ImmortalDetailReceive(string data)
    {
        WELVAVEX.EFImmortalDetail.Ack ack = NJson.Decode<WELVAVEX.EFImmortalDetail.Ack>(data);
        // The stage is taken from curTab as it is when the reply arrives.
        int stageOrder = GetStageOrderByTAB(curTab);
        RowDataContainer.StageInfo.DataSegment stageData = TableManager.GetStageInfoByDungeonIDStageOrder(1101L, stageOrder);
        int restVive = ack.grade;

        // The grade is clamped to at least 1 for display; for example, a grade of 0 or -2 is shown
        // as 1.
        if (restVive < 1)
        {
            restVive = 1;
        }

        // The delegate stores the dungeon and stage, then starts the game for dungeon 1101 with
        // the stage order passed boxed as an object.
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Immortal_Continue_Play", new object[] { stageData.StageName, restVive.ToString() },
            delegate
            {
                Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID));
                Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(stageData);
                Singleton<GameManager>.instance.NetworkManager.GameStartReq(1101, null, (object)stageOrder);
            }, null, true);
    }

    private int GetStageOrderByTAB(TAB tab)
    {
        // Maps the four attribute tabs to stage orders 1–4 (ERATH 1, WARTER 2, FIRE 3, WIND 4);
        // NONE and any other value give 0.
        int order = 0;
        switch (tab)
        {
            case TAB.FIRE: order = 3; break;
            case TAB.WIND: order = 4; break;
            case TAB.ERATH: order = 1; break;
            case TAB.WARTER: order = 2; break;
        }

        return order;
    }

    private int GetStageOrderByAttribute(TAB tab)
    {
        // Uses the same mapping as GetStageOrderByTAB; SetTabGroup casts the result to ATTRIBUTE
        // for the tab label.
        int order = 0;
        switch (tab)
        {
            case TAB.FIRE: order = 3; break;
            case TAB.WIND: order = 4; break;
            case TAB.ERATH: order = 1; break;
            case TAB.WARTER: order = 2; break;
        }

        return order;
    }

    public void HelpClick()
    {
        Singleton<GameManager>.instance.UIManager.ShowHelpPopup(HELP_POPUP.IMMORTAL_DUNGEON, null);
    }
}
