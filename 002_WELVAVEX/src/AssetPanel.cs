/*
 * Runs the top bar shown over other screens: account level and experience, gold, diamond, an
 * energy-or-ticket slot, one extra currency, a title, navigation buttons and a fading notice. Init
 * stores the calling panel in fromPanel and calls SetGroup, which picks a main-screen layout when
 * a main panel exists and a titled sub-page layout otherwise. fromPanel then steers the title, the
 * visible currencies and which currency each slot shows. Counts cached as -1 are written directly
 * the first time and animate on later changes. Update refreshes the slot and VIP badge each
 * second, and charge countdowns re-arm themselves through named timers.
 */
using UnityEngine;
using System;

/// <summary>
/// The public widget fields are not assigned anywhere in this class, so they must already be set
/// when Init runs; most are used without null checks.
/// </summary>
public class AssetPanel : BasePanel
{
    /// <summary>
    /// Shown only in the main-screen layout; clicking it opens the option panel in its account
    /// view.
    /// </summary>
    public GameObject accountGroup;
    public UISprite accountBgColorSprite;
    public UISprite accountImgSprite;
    public UILabel accountLevelLabel;
    public UILabel accountExpPercentLabel;
    public UISlider accountExpSlider;
    public UILabel accountNickLabel;

    /// <summary>
    /// Visible only in the sub-page layout, where it pairs with the title group.
    /// </summary>
    public GameObject backButton;

    public GameObject titleGroup;
    public UILabel titleLabel;

    /// <summary>
    /// Repositioned after every change of currency visibility in SetCureenyGroup, so the groups
    /// still shown close up.
    /// </summary>
    public UITable currencyGroupTable;
    /// <summary>
    /// The energy slot; depending on fromPanel it shows energy or a PvP, multi-PvP or
    /// spirit-sanctum ticket, with energyIcon, both count labels and the handlers of energyButton
    /// and energyInfoButton changed to match.
    /// </summary>
    public GameObject energyGroup;
    public UISprite energyIcon;
    public GameObject energyInfoButton;
    public GameObject energyButton;
    public UILabel energyCountLabel;
    public UILabel energyMaxCountLabel;
    /// <summary>
    /// Countdown to the next energy charge, shown only on the main screen while energy is below its
    /// maximum; its label is driven by a timer layer.
    /// </summary>
    public GameObject energyChargeGroup;
    public UILabel energyChargeTimeLabel;

    public GameObject goldGroup;
    public GameObject goldButton;
    public UILabel goldCountLabel;
    public GameObject diaGroup;
    public GameObject diaButton;
    public UILabel diaCountLabel;
    /// <summary>
    /// Slot for one extra currency, chosen by SetEtcCurrency from fromPanel.
    /// </summary>
    public GameObject cpGroup;
    public UISprite cpIconLabel;
    public UILabel cpCountLabel;

    /// <summary>
    /// Last counts shown; -1 means nothing has been shown yet, so the next refresh writes the label
    /// directly instead of animating from an old value.
    /// </summary>
    private int energy = -1;
    private int gold = -1;
    private int dia = -1;
    private int etcCount = -1;

    private UI_PANEL fromPanel;//현재 어떤 패널이 호출한건가

    /// <summary>
    /// Notice banner filled by UpdateNotice and faded out after a short delay.
    /// </summary>
    public GameObject alarmGroup;
    public UILabel alarmNickLabel;
    public UILabel alarmLabel;

    /// <summary>
    /// Supplies this panel's depth so gold effects can be drawn one step above it.
    /// </summary>
    private UIPanel CachedUIPanel;
    /// <summary>
    /// Parent and prefab for the effect spawned each time the gold count changes.
    /// </summary>
    public GameObject GoldEffectRoot;
    public GameObject GoldGetEffectObj;

    public UISprite assetBackground;
    public GameObject[] correctionPosList;

    /// <summary>
    /// Holds the single VIP badge rebuilt by SetVIPMark; clicking it opens the VIP info panel.
    /// </summary>
    public GameObject VIPRoot;
    public GameObject vipPrefabs;

    /// <summary>
    /// Laid out once in SetGroup and then disabled.
    /// </summary>
    public UIGrid TopRightGrid;
    public GameObject MailButton;
    public GameObject HomeButton;
    public GameObject ChatButton;
    public GameObject OptionButton;

    /// <summary>
    /// One-shot override for the back button, consumed and cleared by SelectBack.
    /// </summary>
    private System.Action backclickCallback;

    /// <summary>
    /// Time of the last once-per-second refresh in Update.
    /// </summary>
    private float LastUpdateTime = 0f;

    //에너지 도움말 롱 프레스 관련
    bool energyIsDelayPress = false;
    /// <summary>
    /// Together with energyIsDelayPress, tracks a press on the energy info button; held longer than
    /// 0.6 s it becomes a tooltip.
    /// </summary>
    float energyPressStartTime = 0f;
    /// <summary>
    /// The same long-press tracking for the PvP ticket tooltip.
    /// </summary>
    bool PVPTicketIsDelayPress = false;
    float PVPTicketPressStartTime = 0f;

    /// <summary>
    /// Click handlers are bound before base.Init; CachedUIPanel and fromPanel must be set before
    /// SetGroup, because the layout, title and gold effect read them. data.relayValue is cast to
    /// UI_PANEL, so callers pass the calling panel there.
    /// </summary>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        // Opens the energy shop unless a reserved UI action is pending or CheckStart reports true
        // for the energy induction type; in that case only the induction panel's message flag is
        // cleared and no shop opens.
        UIEventListener.Get(energyButton).onClick = delegate(GameObject go)
        {
            if (Singleton<GameManager>.instance.UIManager.UIReserveActionCheck() == true)
                return;

            InductionPaymentManager.START_TYPE[] existLog = new InductionPaymentManager.START_TYPE[] { InductionPaymentManager.START_TYPE.DATE_ENERGY };
            if (Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(existLog) == true)
            {
                InductionPaymentPanel.showMessage = false;
                return;
            }
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENERGY_SHOP_PANEL);
        };
        UIEventListener.Get(energyChargeGroup).onClick = delegate(GameObject go)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENERGY_TIP_PANEL);
        };
        // No tip opens in PvP screens or in team select for a friend-PvP dungeon; in the PvP
        // screens SetPVPTicket replaces this handler anyway on the first refresh from Update.
        UIEventListener.Get(energyInfoButton).onClick = delegate(GameObject go)
        {
            if ((fromPanel == UI_PANEL.PVP_BATTLE_LIST_PAENL || fromPanel == UI_PANEL.PVP_READY_PANEL || fromPanel == UI_PANEL.PVP_VIEW_PANEL) || (fromPanel == UI_PANEL.TEAM_SELECT_PANEL && Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL).GetComponent<TeamSelectPanel>().SelectDungeonData.Type == (long)DUNGEON_TYPE.PVP_FRIEND))
            {
                return;
            }
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENERGY_TIP_PANEL);
        };

        UIEventListener.Get(goldButton).onClick = delegate(GameObject go)
        {
            if (Singleton<GameManager>.instance.UIManager.UIReserveActionCheck() == true)
                return;

            InductionPaymentManager.START_TYPE[] existLog = new InductionPaymentManager.START_TYPE[] { InductionPaymentManager.START_TYPE.DATE_GOLD };
            if (Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(existLog) == true)
            {
                InductionPaymentPanel.showMessage = false;
                return;
            }
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GOLD_SHOP_PANEL);
        };

        // Unlike gold and energy, diamonds skip the induction payment check and go through
        // Util.ShowCurrencyShop.
        UIEventListener.Get(diaButton).onClick = delegate(GameObject go)
        {
            if (Singleton<GameManager>.instance.UIManager.UIReserveActionCheck() == true)
                return;
            
            Util.ShowCurrencyShop(2);
        };

        // Opens VIP info for the current grade; the badge's own collider is switched off in
        // SetVIPMark.
        UIEventListener.Get(VIPRoot).onClick = delegate(GameObject go)
        {
            GameObject PopUp = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_INFO_PANEL);
            PopUp.GetComponent<VipInfoPanel>().Set(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade);
        };

        base.Init(panel, data);

        // Cached for the gold effect's render queue in SetCureenyGroup.
        CachedUIPanel = ((GameObject)gameObject).GetComponent<UIPanel>();
        fromPanel = (UI_PANEL)data.relayValue;
        SetGroup();


        // Opens the same option panel as SelectOption, but switched to its account view.
        UIEventListener.Get(accountGroup).onClick = delegate(GameObject go)
        {
            GameObject panelObj = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.OPTION_PANEL);
            OptionPanel optionPanel = panelObj.GetComponent<OptionPanel>();
            optionPanel.SetAcount();
        };

        // Badges are drawn once now and redrawn whenever their events fire afterwards.
        UpdateMailInfo();
        UpdateChatInfo();

        // Each registration here is matched by a RemoveEvent in Destroy; keep both lists in step
        // when adding or removing a handler.
        EventListener.RegistEvent(UpdateAccInfo);
        EventListener.RegistEvent(UpdateMailInfo);
        EventListener.RegistEvent(UpdateChatInfo);
        EventListener.RegistEvent(UpdateNotice);

        //튜토리얼 스킵중엔 버튼을 없앤다
        if ((Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) != null && Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL).GetComponent<QuestPanel>().SkipButton.activeSelf == true)
            || (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null && Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL).GetComponent<TutorialPanel>().SkipButton.activeSelf == true))
        {
            // Runs only when the quest or tutorial panel exists and its SkipButton is active; a
            // missing panel counts as no skip. The path must match the prefab hierarchy, or Find
            // returns null and this line throws.
            transform.Find("Anchor_TopRight/A_Top1").gameObject.SetActive(false);
        }

        // Draws the badge now instead of waiting for the first one-second tick in Update.
        SetVIPMark();
    }

    //공지를 표시하는 공지 표시기
    void UpdateNotice(object msg)
    {
        // Runs on each notice event: the nickname and message are taken from the message object,
        // the text is cut to 20 visible characters by GetAlarmString, and the label's encoding
        // support follows the message, so color tags render only for messages that allow them.
        alarmNickLabel.text = Util.GetChatNickMessage(msg);

        alarmLabel.supportEncoding = Common_ChatLabel.IsEncoding(msg);
        alarmLabel.text = GetAlarmString(Util.GetEncodingChatMessage(msg));

        // Alpha is reset to 1 first so a new notice shows fully even if the previous fade is
        // midway; the new fade starts after a 2 s delay.
        alarmGroup.GetComponent<UIWidget>().alpha = 1f;
        CUSTOM_ANIMATION_DATA alarmFadeOutData = new CUSTOM_ANIMATION_DATA();
        alarmFadeOutData.delayTime = 2f;
        UIDirectionManager.SetAnimation(alarmGroup, UIDirectionManager.ANIMAIONTYPE.FADE_OUT, null, alarmFadeOutData);
        
        // The named timer is removed before it is created again, so back-to-back notices restart
        // the 2.8 s window instead of queuing several callbacks.
        SetPosEnergyChargeTime(true);
        Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetPosEnergyChargeTime");
        Singleton<GameManager>.instance.timeModulator.CreateTimer(delegate(string obj)
        {
            SetPosEnergyChargeTime(false);
        }
        , "SetPosEnergyChargeTime", 2.8f);
    }

    /// <summary>
    /// Cuts the text to 20 visible characters, where NGUI symbols such as color tags do not count.
    /// It walks each '[' in turn, lets NGUIText.ParseSymbol measure any symbol there, and adds that
    /// length to filtertCut while fewer than 20 visible characters come before it. It then keeps 20
    /// + filtertCut characters and appends "...". Null returns null, and text within the limit
    /// comes back unchanged.
    /// </summary>
    string GetAlarmString(string originString)
    {
        int filter_length = 20;

        if (originString != null)
        {
            int originTagStart = 0;
            int filterStart = 0;
            int filtertCut = 0;
            int tagLength = 0;

            // The counter i only bounds the number of passes; the scan position is kept in
            // filterStart.
            for (int i = 0; i < originString.Length; i++)
            {
                bool existTag = false;

                // Finds the next '[' at or after filterStart; if none is left, the walk ends.
                for (int j = filterStart; j < originString.Length; ++j)
                {
                    if (originString[j] == '[')
                    {
                        originTagStart = j;
                        existTag = true;
                        break;
                    }
                }
                
                if (!existTag)
                    break;

                filterStart = originTagStart;
                NGUIText.ParseSymbol(originString, ref filterStart); // [와 ] 사이의 컬러스트링 구문을 햇갈리지 않게 건너뜁니다.
                tagLength = filterStart - originTagStart;
                // A '[' that does not start a symbol leaves filterStart where it was, so it is
                // stepped over as plain text and the scan cannot stall on it.
                if (filterStart == originTagStart)
                {
                    filterStart += 1; //무한루프 방지
                    continue;
                }

                // filterStart - (filtertCut + tagLength) equals originTagStart - filtertCut, the
                // number of visible characters before this tag; once that reaches 20, the tag lies
                // past the cut and is not counted.
                if (filter_length <= filterStart - (filtertCut + tagLength))
                {
                    break;
                }

                filtertCut += tagLength;
            }

            // Example: "[ff0000]Hello[-] world, this is long text" has 41 characters. The
            // 8-character color tag comes after 0 visible characters and the 3-character [-] after
            // 5, so filtertCut is 11 and the limit becomes 31. The result is the first 31
            // characters plus "...", which is 20 visible characters.
            filter_length = filter_length + filtertCut;
            if (originString.Length > filter_length)
            {
                originString = originString.Substring(0, filter_length);
                originString += "...";
            }
        }

        return originString;
    }

    /// <summary>
    /// Shows the new-mail count on whichever of HomeButton or MailButton is visible; SetGroup makes
    /// them exclusive, with Home on sub-pages and Mail on the main screen. Nothing changes while
    /// the mail panel is open or while mail content is not usable.
    /// </summary>
    void UpdateMailInfo()
    {
        if (ContentOpenManager.IsUseableContennt(ContentOpenManager.ConentType.CONTENT_MAIL, false))
        {
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIL_PANEL) == null)
            {
                // Only sender-type mail is counted, and the same count is fetched again for the
                // badge text.
                int mailNumber = Singleton<GameManager>.instance.MailManager.NewMailCount((int)Mail_Constant.MAIL_ACCOUNT_TYPE.SENDER);
                if (HomeButton.activeSelf)
                {
                    if (mailNumber > 0)
                    {
                        Singleton<GameManager>.instance.UIManager.AddNewObj(HomeButton, 0.5f, -25f, 10f, Singleton<GameManager>.instance.MailManager.NewMailCount((int)Mail_Constant.MAIL_ACCOUNT_TYPE.SENDER));
                    }
                    else
                    {
                        Singleton<GameManager>.instance.UIManager.RemoveNewObj(HomeButton);
                    }
                }
                else
                {
                    if (mailNumber > 0)
                    {
                        Singleton<GameManager>.instance.UIManager.AddNewObj(MailButton, 0.5f, -25f, 10f, Singleton<GameManager>.instance.MailManager.NewMailCount((int)Mail_Constant.MAIL_ACCOUNT_TYPE.SENDER));
                    }
                    else
                    {
                        Singleton<GameManager>.instance.UIManager.RemoveNewObj(MailButton);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The badge on ChatButton mirrors ChatManager.newGuildChat, so it stays until that flag is
    /// cleared and this handler runs again.
    /// </summary>
    void UpdateChatInfo()
    {
        if (Singleton<GameManager>.instance.ChatManager.newGuildChat == true)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(ChatButton, 0.5f, -25f, 10f);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(ChatButton);
        }
    }

    /// <summary>
    /// Unregisters exactly the four handlers that Init registered, after base.Destroy.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

        EventListener.RemoveEvent(UpdateAccInfo);
        EventListener.RemoveEvent(UpdateMailInfo);
        EventListener.RemoveEvent(UpdateChatInfo);
        EventListener.RemoveEvent(UpdateNotice);
    }

    /// <summary>
    /// Chooses the layout by whether a main panel currently exists, not by fromPanel. The main
    /// layout shows account info, mail and option buttons and the charge countdown, with no back
    /// button or title. The sub-page layout shows the back button, the title from SetTitle, the
    /// background and the home button, with no countdown. Both layouts refresh the currencies.
    /// </summary>
    public void SetGroup()
    {
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null)
        {
            accountGroup.SetActive(true);
            assetBackground.gameObject.SetActive(false);
            SetAccountGroup();
            SetCureenyGroup();
            backButton.SetActive(false);
            titleGroup.SetActive(false);
            HomeButton.SetActive(false);
            MailButton.SetActive(true);
            OptionButton.SetActive(true);
            // The grid is laid out once for the buttons just toggled and then disabled, so it
            // stays as placed.
            TopRightGrid.Reposition();
            TopRightGrid.enabled = false;

            
            // Starts or stops the energy countdown; outside the main layout it leaves the
            // countdown hidden.
            SetEnergyChargeTime();
        }
        else
        {
            accountGroup.SetActive(false);
            backButton.SetActive(true);
            titleGroup.SetActive(true);
            assetBackground.gameObject.SetActive(true);
            SetTitle();
            SetCureenyGroup();
            HomeButton.SetActive(true);
            MailButton.SetActive(false);
            OptionButton.SetActive(false);
            TopRightGrid.Reposition();
            TopRightGrid.enabled = false;
            energyChargeGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Maps fromPanel to a localized title through TableManager.ParseUICode; a few screens use the
    /// name of the selected dungeon or stage instead. Any panel without a case shows its enum name,
    /// so a new sub-page needs its own case to get a real title.
    /// </summary>
    public void SetTitle()
    {
        switch (fromPanel)
        {
            case UI_PANEL.BATTLE_MAP_PANEL: titleLabel.text = TableManager.ParseUICode("Main_UI_8", true); break;
            case UI_PANEL.GUILD_MAIN_PANEL:
            case UI_PANEL.GUILD_CREATE_PANEL: titleLabel.text = TableManager.ParseUICode("Main_UI_9", true); break;
            case UI_PANEL.WEEKLY_GACHA_PANEL: titleLabel.text = TableManager.ParseUICode("Weekly_Soulbox_UI_1", true); break;
            case UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL: titleLabel.text = TableManager.ParseUICode("Ancient_Dungeon_UI_1", true); break;
            case UI_PANEL.DAILY_QUEST_PANEL: titleLabel.text = TableManager.ParseUICode("Daily_Quest_UI_1", true); break;
            case UI_PANEL.MAIL_PANEL: titleLabel.text = TableManager.ParseUICode("Mail_UI_30", true); break;
            case UI_PANEL.ACHIEVEMENT_PANEL: titleLabel.text = TableManager.ParseUICode("Achievement_UI_1", true); break;
            case UI_PANEL.GUILD_DUNGEON_MAP_PANEL: titleLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_22", true); break;
            case UI_PANEL.LUCKY_BOX_PANEL: titleLabel.text = TableManager.ParseUICode("Shop_UI_2", true); break;

            case UI_PANEL.STAGE_MAP_PANEL: titleLabel.text = Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)DUNGEON_TYPE.STORY).Name; break; //이거 저거는 스토리던전밖에 없으니까 무관
            case UI_PANEL.GUILD_DUNGEON_ENTER_PANEL:
            case UI_PANEL.TEAM_SELECT_PANEL: //상세던전 상태로 파티편성에서 로그인창 열릴 경우 파티편성
                // Takes the name of the last selected stage rather than a UI string.
                titleLabel.text = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageName; break;            
            case UI_PANEL.CHARACTER_INFO_PANEL:
            case UI_PANEL.CHARACTER_LIST_PANEL: titleLabel.text = TableManager.ParseUICode("N_D_UI_6", true); break;
            case UI_PANEL.INVEN_PANEL: titleLabel.text = TableManager.ParseUICode("Bag_UI_01", true); break;
            case UI_PANEL.FRIENDBOSS_MAIN_PANEL: titleLabel.text = TableManager.GetDungeonInfoByDungeonID((int)DUNGEON_TYPE.FRIENDBOSS).Name; break;
            case UI_PANEL.FRIENDBOSS_RUINS_PANEL: titleLabel.text = TableManager.ParseUICode("Friend_Dungeon_UI_8", true); break;
            case UI_PANEL.RECOMMEND_CHARACTER_PANEL: titleLabel.text = TableManager.ParseUICode("Rcm_Character_UI_01", true); break;
            case UI_PANEL.PVP_BATTLE_LIST_PAENL:
            case UI_PANEL.PVP_READY_PANEL:
            case UI_PANEL.PVP_VIEW_PANEL: titleLabel.text = TableManager.ParseUICode("Common_UI_14", true); break;
            case UI_PANEL.MULTI_PVP_PANEL:
            case UI_PANEL.MULTI_PVP_READY_PANEL:
            case UI_PANEL.MULTI_PVP_VIEW_PANEL: titleLabel.text = TableManager.ParseUICode("Common_UI_17", true); break;
            case UI_PANEL.FRIEND_MAIN_PANEL: titleLabel.text = TableManager.ParseUICode("Main_UI_10", true); break;
            case UI_PANEL.EVENT_MAIN_PAENL: titleLabel.text = TableManager.ParseUICode("Event_UI_01", true); break;
            case UI_PANEL.RANKING_PANEL:  titleLabel.text = TableManager.ParseUICode("Rank_Page_UI_11", true); break;
            case UI_PANEL.HEROES_TOWER_PANEL: titleLabel.text = Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)DUNGEON_TYPE.HEROES_TOWER).Name; break; //이거 저거는 히어로 타워밖에 없으니까 무관
            case UI_PANEL.HEROES_TOWER_MAP_PANEL: titleLabel.text = TableManager.ParseUICode("Tower_UI_Top", true); break;
            case UI_PANEL.SHOP_PANEL: titleLabel.text = TableManager.ParseUICode("Main_UI_16", true); break;
            case UI_PANEL.SALE_SHOP_PANEL: titleLabel.text = TableManager.ParseUICode("Sale_Shop_01", true); break;
            case UI_PANEL.TRAINING_PANEL: titleLabel.text = TableManager.ParseUICode("Training_UI_1", true); break;
            case UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL: titleLabel.text = TableManager.ParseUICode("Common_UI_4", true); break;
            case UI_PANEL.HEROES_BATTLE_MAIN_PANEL: titleLabel.text = TableManager.ParseUICode("Hero_Sparring_Dungeon_UI_1", true); break;
            case UI_PANEL.VISIT_PANEL: titleLabel.text = TableManager.ParseUICode("Guild_UI_10", true); break;

            case UI_PANEL.COLLECTION_PANEL: titleLabel.text = TableManager.ParseUICode("Main_UI_13", true); break;
            case UI_PANEL.COLLECTION_DETAIL_PANEL: titleLabel.text = TableManager.ParseUICode("Main_UI_13", true); break;
            case UI_PANEL.BINGO_PANEL: titleLabel.text = TableManager.ParseUICode("Bingo_Event_UI_01", true); break;
            case UI_PANEL.CASH_SHOP_PANEL: titleLabel.text = TableManager.ParseUICode("Main_UI_22", true); break;
            case UI_PANEL.JEWEL_INFO_PANEL: titleLabel.text = TableManager.ParseUICode("Bag_UI_03", true); break;
            case UI_PANEL.JEWEL_FOREST_PANEL: titleLabel.text = TableManager.ParseUICode("Jewel_Forest_UI_04", true); break;
            case UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL: titleLabel.text = TableManager.ParseUICode("Spirit_Sanctum_UI_01", true); break;
            case UI_PANEL.SPIRIT_SANCTUM_READY_PANEL: titleLabel.text = TableManager.ParseUICode("Spirit_Sanctum_UI_01", true); break;
            case UI_PANEL.SPIRIT_INFO_PANEL: titleLabel.text = TableManager.ParseUICode("Spirit_UI_30", true); break;
            case UI_PANEL.SPIRIT_LUCKY_BOX_PANEL: titleLabel.text = TableManager.ParseUICode("Spirit_Sanctum_UI_06", true); break;
            case UI_PANEL.SPIRIT_ADMIN_PANEL: titleLabel.text = TableManager.ParseUICode("N_D_UI_7", true); break;
            case UI_PANEL.SOULSTONE_SUCTION_PANEL: titleLabel.text = TableManager.ParseUICode("SoulStone_Absorb_07", true); break;
			default: titleLabel.text = fromPanel.ToString(); break;
        }
    }

    /// <summary>
    /// Lets a calling screen override the title chosen from fromPanel; a later SetTitle() or
    /// sub-page SetGroup writes the table title back.
    /// </summary>
    public void SetTitle(string title)
    {
        titleLabel.text = title;
    }

    /// <summary>
    /// The experience label shows the percent with two decimals, and the slider receives the same
    /// value divided by 100.
    /// </summary>
    void SetAccountGroup()
    {
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accountImgSprite, accountBgColorSprite, Singleton<GameManager>.instance.NetdataManager.GetDelegatee());
        accountLevelLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();
        accountExpPercentLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccExpPercent().ToString("0.00") + "%";
        accountExpSlider.value = Singleton<GameManager>.instance.NetdataManager.GetAccExpPercent() / 100;
        accountNickLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName();
    }

    /// <summary>
    /// Compares each cached count with the current one. On the first call or when nothing changed,
    /// the label is set directly; a change plays a scale animation from the old text to the new,
    /// and for gold it also spawns an effect. The counts are then cached, the extra currency is
    /// refreshed, and slot visibility is set from fromPanel.
    /// </summary>
    void SetCureenyGroup()
    {
        if (gold == -1 || gold == Singleton<GameManager>.instance.NetdataManager.GetAccGold())
        {
            // Format "###,##0" groups thousands and keeps at least one digit: 1234567 becomes
            // "1,234,567" and 0 becomes "0".
            goldCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccGold().ToString("###,##0");
        }
        else
        {
            LabelScaleAnimation.Begin(goldCountLabel, gold.ToString("###,##0"), Singleton<GameManager>.instance.NetdataManager.GetAccGold().ToString("###,##0"));
            
            // A new effect instance is created for each gold change under GoldEffectRoot, on that
            // root's layer, with a render queue one above this panel's depth so it draws over the
            // panel.
            GameObject eff = NGUITools.AddChild(GoldEffectRoot, GoldGetEffectObj);
            Util.SetLayer(eff, GoldEffectRoot.layer);            
            eff.GetComponent<EFXUIRenderQueue>().SetChangeRenderQueue(CachedUIPanel.depth + 1);
            eff.GetComponent<EFXUIRenderQueue>().iRenderQueue = CachedUIPanel.depth + 1;
        }

        if (dia == -1 || dia == Singleton<GameManager>.instance.NetdataManager.GetAccDiamond())
        {
            diaCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccDiamond().ToString("###,##0");
        }
        else
        {
            LabelScaleAnimation.Begin(diaCountLabel, dia.ToString("###,##0"), Singleton<GameManager>.instance.NetdataManager.GetAccDiamond().ToString("###,##0"));

        }

        // Caching after the comparisons is what makes the next change animate from these values.
        gold = Singleton<GameManager>.instance.NetdataManager.GetAccGold();
        dia = Singleton<GameManager>.instance.NetdataManager.GetAccDiamond();
        SetEtcCurrency();

        // The battle and hero-tower maps hide every currency. The main screen and the three
        // screens listed second hide the extra currency. Only the main screen shows the VIP badge,
        // and every other screen shows energy, gold, diamond and the extra currency.
        switch (fromPanel)
        {
            case UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL:
            case UI_PANEL.STAGE_MAP_PANEL:
            case UI_PANEL.JEWELTREE_INFO_PANEL:
            case UI_PANEL.DAILY_QUEST_NOTIFICATION_PANEL:
            case UI_PANEL.INDUCTION_PAYMENT_PANEL:
            case UI_PANEL.HEROES_BATTLE_MAIN_PANEL:
                energyGroup.SetActive(true);
                goldGroup.SetActive(true);
                diaGroup.SetActive(true);
                cpGroup.SetActive(true);
                VIPRoot.SetActive(false);
                currencyGroupTable.Reposition();
                break;
            case UI_PANEL.JEWEL_FOREST_PANEL:
            case UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL:
            case UI_PANEL.FRIENDBOSS_MAIN_PANEL:
                energyGroup.SetActive(true);
                goldGroup.SetActive(true);
                diaGroup.SetActive(true);
                cpGroup.SetActive(false);
                VIPRoot.SetActive(false);
                currencyGroupTable.Reposition();
                break;
            case UI_PANEL.MAIN_PANEL:
                energyGroup.SetActive(true);
                goldGroup.SetActive(true);
                diaGroup.SetActive(true);
                cpGroup.SetActive(false);
                VIPRoot.SetActive(true);
                currencyGroupTable.Reposition();
                break;
            case UI_PANEL.HEROES_TOWER_MAP_PANEL:
            case UI_PANEL.BATTLE_MAP_PANEL:
                energyGroup.SetActive(false);
                goldGroup.SetActive(false);
                diaGroup.SetActive(false);
                cpGroup.SetActive(false);
                VIPRoot.SetActive(false);
                currencyGroupTable.Reposition();
                break;
            default:
                energyGroup.SetActive(true);
                goldGroup.SetActive(true);
                diaGroup.SetActive(true);
                cpGroup.SetActive(true);
                VIPRoot.SetActive(false);
                currencyGroupTable.Reposition();
                break;
        }
    }

    /// <summary>
    /// Called once per second from Update. For PvP, multi-PvP and spirit-sanctum screens, and for
    /// team select by selected dungeon type, it routes the slot to a ticket display; otherwise it
    /// shows energy. Handlers set by the ticket routines on energyButton and energyInfoButton stay
    /// in place afterwards.
    /// </summary>
    void SetEnergy()
    {
        switch (fromPanel)
        {
            case UI_PANEL.PVP_BATTLE_LIST_PAENL:
            case UI_PANEL.PVP_READY_PANEL:
            case UI_PANEL.PVP_VIEW_PANEL:
                SetPVPTicket();
                break;
            case UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL:
            case UI_PANEL.SPIRIT_SANCTUM_READY_PANEL:
                SetSpiritSanctumTicket();
                break;
            case UI_PANEL.MULTI_PVP_PANEL:
            case UI_PANEL.MULTI_PVP_READY_PANEL:
            case UI_PANEL.MULTI_PVP_VIEW_PANEL:
                SetMultiPVPTicket();
                break;
            case UI_PANEL.TEAM_SELECT_PANEL:
                // With no team select panel open, this case falls through to the energy display.
                GameObject obj = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL);
                if( obj!=null && obj.GetComponent<TeamSelectPanel>().SelectDungeonData.Type == (long)DUNGEON_TYPE.PVP_FRIEND )
                {
                    SetPVPTicket();
                    break;
                }
                if (obj != null && obj.GetComponent<TeamSelectPanel>().SelectDungeonData.Type == (long)DUNGEON_TYPE.PVP_FRIEND_MULTI)
                {
                    SetMultiPVPTicket();
                    break;
                }
                if (obj != null && obj.GetComponent<TeamSelectPanel>().SelectDungeonData.Type == (long)DUNGEON_TYPE.SUMMON_SPIRIT)
                {
                    SetSpiritSanctumTicket();
                    break;
                }
                Singleton<GameManager>.instance.UIManager.SetIcon(energyIcon, Util.GetCurrencyIconSpriteName((int)CURRENCY_SORT.ENERGY, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
                int energyNum = Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount((long)CURRENCY_SORT.ENERGY);
                int energyMax = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((long)CURRENCY_SORT.ENERGY);
                // The maximum is shown only when the count is above it, wrapped in an NGUI color
                // tag: 130 of 100 shows "130" and "/[90E4FF]100[-]", while 80 of 100 shows "80"
                // alone.
                if (energyNum > energyMax)
                {
                    energyMaxCountLabel.text = "/[90E4FF]" + energyMax.ToString() + "[-]";
                }
                else
                {
                    energyMaxCountLabel.text = string.Empty;
                }
                if (energy == -1 || energy == energyNum)
                {
                    energyCountLabel.text = energyNum.ToString("###,##0");
                }
                else
                {
                    // A change raises the UpdateAccInfo event before animating from the cached
                    // value to the new count.
                    EventListener.TriggerEvent("UpdateAccInfo");
                    LabelScaleAnimation.Begin(energyCountLabel, energy.ToString("###,##0"), energyNum.ToString("###,##0"));
                }
                energy = energyNum;

                // 맥스가 아니라면 에너지 맥스값 x 이펙트 자리로.
                energyMaxCountLabel.transform.localPosition = Variable.GetVector3(50, energyMaxCountLabel.transform.localPosition.y, energyMaxCountLabel.transform.localPosition.z);
                energyButton.gameObject.SetActive(true);
                break;
            // The same energy display as the team select path.
            default:
                Singleton<GameManager>.instance.UIManager.SetIcon(energyIcon, Util.GetCurrencyIconSpriteName((int)CURRENCY_SORT.ENERGY, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
                int energyNum1 = Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount((long)CURRENCY_SORT.ENERGY);
                int energyMax1 = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((long)CURRENCY_SORT.ENERGY);
                if (energyNum1 > energyMax1)
                {
                    energyMaxCountLabel.text = "/[90E4FF]" + energyMax1.ToString() + "[-]";
                }
                else
                {
                    energyMaxCountLabel.text = string.Empty;
                }
                if (energy == -1 || energy == energyNum1)
                {
                    energyCountLabel.text = energyNum1.ToString("###,##0");
                }
                else
                {
                    EventListener.TriggerEvent("UpdateAccInfo");
                    LabelScaleAnimation.Begin(energyCountLabel, energy.ToString("###,##0"), energyNum1.ToString("###,##0"));
                }
                energy = energyNum1;

                // 맥스가 아니라면 에너지 맥스값 x 이펙트 자리로.
                energyMaxCountLabel.transform.localPosition = Variable.GetVector3(50, energyMaxCountLabel.transform.localPosition.y, energyMaxCountLabel.transform.localPosition.z);
                energyButton.gameObject.SetActive(true);
                break;
        }
    }
    /// <summary>
    /// Shows tickets as "count/max" entirely in energyMaxCountLabel (3 of 5 gives "3/5"), clears
    /// energyCountLabel, and moves the label to x 78 so it sits where the count would be. It also
    /// hides the buy button and points the info button at the PvP ticket tip popup. No animation or
    /// cached count is used.
    /// </summary>
    void SetPVPTicket()
    {
        Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(energyIcon, Util.GetCurrencyIconSpriteName((int)CURRENCY_SORT.PVP_TICKET, 0, ICON_SPRITE_SIZE.SMALL_SPRITE), 0.7f);
        energyCountLabel.text = string.Empty;
        energyMaxCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount((long)CURRENCY_SORT.PVP_TICKET).ToString() + "/" + Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((long)CURRENCY_SORT.PVP_TICKET).ToString();

        energyMaxCountLabel.transform.localPosition = Variable.GetVector3(78, energyMaxCountLabel.transform.localPosition.y, energyMaxCountLabel.transform.localPosition.z);
        
        energyButton.gameObject.SetActive(false);

        UIEventListener.Get(energyInfoButton).onClick = delegate(GameObject go)
        {
            Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.PVPTICKET_TIP_PANEL, null);
        };
    }

    /// <summary>
    /// The same layout as SetPVPTicket, for multi-PvP tickets and their own tip popup.
    /// </summary>
    void SetMultiPVPTicket()
    {
        Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(energyIcon, Util.GetCurrencyIconSpriteName((int)CURRENCY_SORT.MULTI_PVP_TICKET, 0, ICON_SPRITE_SIZE.SMALL_SPRITE), 0.7f);
        energyCountLabel.text = string.Empty;
        energyMaxCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount((long)CURRENCY_SORT.MULTI_PVP_TICKET).ToString() + "/" +
            Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((long)CURRENCY_SORT.MULTI_PVP_TICKET).ToString();

        energyMaxCountLabel.transform.localPosition = Variable.GetVector3(78, energyMaxCountLabel.transform.localPosition.y, energyMaxCountLabel.transform.localPosition.z);

        energyButton.gameObject.SetActive(false);

        UIEventListener.Get(energyInfoButton).onClick = delegate(GameObject go)
        {
            Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.MULTI_PVPTICKET_TIP_PANEL, null);
        };
    }

    /// <summary>
    /// Spirit-sanctum tickets use the energy layout (maximum shown only on overflow, x 50, buy
    /// button visible) without animation. The buy button is rebound to the ticket shop, and the
    /// info button to the energy tip panel with relay value 5.
    /// </summary>
    void SetSpiritSanctumTicket()
    {
        Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(energyIcon, Util.GetCurrencyIconSpriteName((int)CURRENCY_SORT.SUMMON_TICKET, 0, ICON_SPRITE_SIZE.SMALL_SPRITE), 0.65f);
        int energyNum = Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount((long)CURRENCY_SORT.SUMMON_TICKET);
        int energyMax = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((long)CURRENCY_SORT.SUMMON_TICKET);
        
        if (energyNum > energyMax)
        {
            energyMaxCountLabel.text = "/[90E4FF]" + energyMax.ToString() + "[-]";
        }
        else
        {
            energyMaxCountLabel.text = string.Empty;
        }

        energyCountLabel.text = energyNum.ToString("###,##0");

        // 맥스가 아니라면 에너지 맥스값 x 이펙트 자리로.
        energyMaxCountLabel.transform.localPosition = Variable.GetVector3(50, energyMaxCountLabel.transform.localPosition.y, energyMaxCountLabel.transform.localPosition.z);
        energyButton.gameObject.SetActive(true);

        UIEventListener.Get(energyButton).onClick = delegate(GameObject go)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SANCTUN_TICKET_SHOP_PANEL);
        };

        UIEventListener.Get(energyInfoButton).onClick = delegate(GameObject go)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENERGY_TIP_PANEL, new BaseUIRelayData(UI_PANEL.ENERGY_TIP_PANEL, 5));
        };
    }

    /// <summary>
    /// Picks which currency the extra slot shows from fromPanel, with honor points as the default;
    /// team select and the shop look further, at the selected dungeon type and the shop's current
    /// category. The count then goes through the same -1 cache and animation as gold.
    /// </summary>
    public void SetEtcCurrency()
    {
        int currencySort = (int)CURRENCY_SORT.HONOR_POINT;
        switch (fromPanel)
        {
            case UI_PANEL.GUILD_DUNGEON_ENTER_PANEL:
                currencySort = (int)CURRENCY_SORT.GUILD_DUNGEON_POINT; break;
            case UI_PANEL.BATTLE_MAP_PANEL:
            case UI_PANEL.STAGE_MAP_PANEL:
            case UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL:
                currencySort = (int)CURRENCY_SORT.TICKET_GUILD_DUNGEON; break;
            // A missing panel, a missing component or an unlisted dungeon type leaves the honor
            // point default in place.
            case UI_PANEL.TEAM_SELECT_PANEL:
                if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null)
                {
                    TeamSelectPanel teamSelectPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL).GetComponent<TeamSelectPanel>();
                    if(teamSelectPanel != null)
                    {
                        switch(teamSelectPanel.SelectDungeonData.Type)
                        {
                            case DUNGEON_TYPE.STORY:
                            case DUNGEON_TYPE.GUILD:
                            case DUNGEON_TYPE.IMMORTAL:
                            case DUNGEON_TYPE.WEEKLY:
                            case DUNGEON_TYPE.HEROES_TOWER:
                            case DUNGEON_TYPE.TOWER_OF_VALOR:
                            case DUNGEON_TYPE.SUMMON_SPIRIT:
                                currencySort = (int)CURRENCY_SORT.TICKET_GUILD_DUNGEON;
                                break;
                            case DUNGEON_TYPE.PVP_FRIEND: 
                                currencySort = (int)CURRENCY_SORT.PVP_POINT; 
                                break;
                            case DUNGEON_TYPE.PVP_FRIEND_MULTI: 
                                currencySort = (int)CURRENCY_SORT.MULTI_PVP_POINT; 
                                break;
                            default:
                                break;
                        }
                    }
                }
                break;
            case UI_PANEL.PVP_BATTLE_LIST_PAENL:
            case UI_PANEL.PVP_READY_PANEL:
            case UI_PANEL.PVP_VIEW_PANEL:
                currencySort = (int)CURRENCY_SORT.PVP_POINT; break;
            case UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL:
            case UI_PANEL.SPIRIT_SANCTUM_READY_PANEL:
                currencySort = (int)CURRENCY_SORT.TICKET_GUILD_DUNGEON;
                break;
            case UI_PANEL.MULTI_PVP_PANEL:
            case UI_PANEL.MULTI_PVP_READY_PANEL:
            case UI_PANEL.MULTI_PVP_VIEW_PANEL:
                currencySort = (int)CURRENCY_SORT.MULTI_PVP_POINT;
                break;
            case UI_PANEL.FRIEND_MAIN_PANEL: currencySort = (int)CURRENCY_SORT.HONOR_POINT; break;
            case UI_PANEL.FRIENDBOSS_RUINS_PANEL: currencySort = (int)CURRENCY_SORT.TICKET_TRIAL; break;
            case UI_PANEL.TRAINING_PANEL: currencySort = (int)CURRENCY_SORT.TRAINING_POINT; break;
            // The shop's category decides: PvP, clan and multi-PvP categories show their own
            // points, and any other category shows honor points; with no shop panel the default
            // stays.
            case UI_PANEL.SHOP_PANEL:
                GameObject obj = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SHOP_PANEL);
                if (obj != null)
                {
                    switch (obj.GetComponent<ShopPanel>().curCategoryGroup)
                    {
                        case CATEGORY_GROUP.PVP:
                            currencySort = (int)CURRENCY_SORT.PVP_POINT;
                            break;
                        case CATEGORY_GROUP.CLAN:
                            currencySort = (int)CURRENCY_SORT.GUILD_POINT;
                            break;
                        case CATEGORY_GROUP.MULTI_PVP:
                            currencySort = (int)CURRENCY_SORT.MULTI_PVP_POINT;
                            break;
                        default:
                            currencySort = (int)CURRENCY_SORT.HONOR_POINT;
                            break;
                    }
                }
                break;
            case UI_PANEL.HEROES_TOWER_MAP_PANEL:
            case UI_PANEL.HEROES_TOWER_PANEL: currencySort = (int)CURRENCY_SORT.TICKET_GUILD_DUNGEON; break;
            case UI_PANEL.HEROES_BATTLE_MAIN_PANEL: currencySort = (int)CURRENCY_SORT.TICKET_GUILD_DUNGEON; break;
            case UI_PANEL.GUILD_MAIN_PANEL:
            case UI_PANEL.GUILD_DUNGEON_MAP_PANEL: currencySort = (int)CURRENCY_SORT.GUILD_POINT; break;
            default: currencySort = (int)CURRENCY_SORT.HONOR_POINT; break;
        }
        
        int etcCountData = Singleton<GameManager>.instance.NetdataManager.GetCurrency(currencySort);
        // The icon is set on every call, because team select and the shop can choose a different
        // currency for the same fromPanel.
        Singleton<GameManager>.instance.UIManager.SetIcon(cpIconLabel, Util.GetCurrencyIconSpriteName(currencySort, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
        if (etcCount == -1 || etcCount == etcCountData)
        {
            cpCountLabel.text = etcCountData.ToString("###,##0");
        }
        else
        {
            LabelScaleAnimation.Begin(cpCountLabel, etcCount.ToString("###,##0"), etcCountData.ToString("###,##0"));
        }
        etcCount = etcCountData;
    }

    /// <summary>
    /// Handler registered in Init; it refreshes the account row, the currencies and the energy
    /// countdown together.
    /// </summary>
    void UpdateAccInfo()
    {
        SetAccountGroup();
        SetCureenyGroup();
        SetEnergyChargeTime();
    }

    /// <summary>
    /// Writes the label straight from the given currency, without animation and without updating
    /// etcCount, so the next SetEtcCurrency still compares against the older cached count and may
    /// animate.
    /// </summary>
    public void SetNOAnimationEtcCurrencyLabel(int currency)
    {
        int etcCountData = Singleton<GameManager>.instance.NetdataManager.GetCurrency(currency);
        cpCountLabel.text = etcCountData.ToString("###,##0");
    }

    /// <summary>
    /// Only one callback is kept; registering again replaces it, and SelectBack clears it after one
    /// use.
    /// </summary>
    public void RegsistBackClick(System.Action callback)
    {
        backclickCallback = callback;
    }

    /// <summary>
    /// Returns to the previous screen using UIManager.pagePanelStack, and an empty stack opens the
    /// main panel. A registered callback runs instead of showing a panel, after popping the top
    /// entry, plus one more when the current panel is a PAGE and entries remain. Without a
    /// callback, a PAGE pops twice and reopens the second popped entry with its saved relay data,
    /// or opens the main panel if fewer than two entries exist. For example, stack [A, B] on a PAGE
    /// pops B, then A, and shows A.
    /// </summary>
    public void SelectBack()
    {
        if (Singleton<GameManager>.instance.UIManager.UIReserveActionCheck() == true)
            return;

        // Raised before any stack change, and also when the stack is empty and the main panel
        // opens.
        EventListener.TriggerEvent("SelectBack");

        if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count == 0)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
            return;
        }

        if (backclickCallback != null)
        {
            if (Singleton<GameManager>.instance.UIManager.GetCurPagePanel().GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.PAGE)
            {
                Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count > 0)
                    Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
            }
            backclickCallback.Invoke();
            backclickCallback = null;
            return;
        }

        //페이지 패널이면 두번 뽑고 전 상황으로 보내줌
        if (Singleton<GameManager>.instance.UIManager.GetCurPagePanel().GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.PAGE)
        {
            if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count >= 2)
            {
                BaseUIRelayData prevData = Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                prevData = Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                Singleton<GameManager>.instance.UIManager.ShowPanel(prevData.panel, prevData);
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
            }
        }
        else
        {
            // The count is at least 1 here, because an empty stack already returned above.
            if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count >= 1)
            {
                BaseUIRelayData prevData = Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                Singleton<GameManager>.instance.UIManager.ShowPanel(prevData.panel, prevData);
            }
           
        }
    }

    /// <summary>
    /// Passes true to the content check, unlike UpdateMailInfo, which passes false.
    /// </summary>
    public void SelectMail()
    {
        if (Singleton<GameManager>.instance.UIManager.UIReserveActionCheck() == true)
            return;

        if (ContentOpenManager.IsUseableContennt(ContentOpenManager.ConentType.CONTENT_MAIL, true))
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIL_PANEL);
        }
    }

    /// <summary>
    /// Goes straight to the main panel without touching pagePanelStack.
    /// </summary>
    public void SelectHome()
    {
        if (Singleton<GameManager>.instance.UIManager.UIReserveActionCheck() == true)
            return;

        EventListener.TriggerEvent("SelectBack");   // 홈버튼도 뒤로가기처럼 FadeIn 처리가 되도록 수정
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
    }

    /// <summary>
    /// Opens the option panel in its option view; the account group opens the same panel through
    /// SetAcount.
    /// </summary>
    public void SelectOption()
    {
        GameObject panelObj = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.OPTION_PANEL);
        OptionPanel optionPanel = panelObj.GetComponent<OptionPanel>();
        optionPanel.SetOption();
    }

    public void SelectChat()
    {
        if (Singleton<GameManager>.instance.UIManager.UIReserveActionCheck() == true)
            return;
        
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHAT_PANEL);
    }

    /// <summary>
    /// The same as the VIPRoot click handler in Init, plus the big-button sound.
    /// </summary>
    void VipClick(GameObject go)
    {
        GameObject panelObj = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_INFO_PANEL);
        VipInfoPanel scriptPanel = panelObj.GetComponent<VipInfoPanel>();
        scriptPanel.Set(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade);
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.BigButton]);
    }

    /// <summary>
    /// On the main screen Escape opens the ending popup; elsewhere it acts as the back button,
    /// including any registered callback.
    /// </summary>
    public override void OnEscape()
    {
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL);
        }
        else
        {
            SelectBack();
        }

    }

    /// <summary>
    /// Long-press timing is checked every frame, while the slot and badge refresh at most once a
    /// second. For example, if the last refresh was at 9.1 s and this frame is at 10.2 s, the
    /// difference of 1.1 exceeds 1.0, so it refreshes and stores 10.2; the next refresh comes after
    /// 11.2 s.
    /// </summary>
    void Update()
    {
        EnergyCheckDelayPress();
    
        if (Time.time - LastUpdateTime > 1.0f)
        {
            LastUpdateTime = Time.time;
            SetEnergy();
            // The badge is rebuilt from scratch on each of these ticks.
            SetVIPMark();
        }
    }

    /// <summary>
    /// Fires once, 0.6 s after a press began, and clears the flag so the tooltip is not shown again
    /// until the next press.
    /// </summary>
    void EnergyCheckDelayPress()
    {
        if (energyIsDelayPress && energyPressStartTime + 0.6f < Time.time)
        {
            energyIsDelayPress = false;
            Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.Energy, energyInfoButton.transform, Variable.GetVector3(50f, 50f, 1f));
        }
    }
    
    /// <summary>
    /// A press records its start time only if no press is already pending; a release hides the
    /// tooltip and clears the flag. Example: pressed at 5.0 s and released at 5.8 s, 5.6 &lt; 5.8,
    /// so the click is suppressed; released at 5.3 s, the click goes through and the info button's
    /// handler runs.
    /// </summary>
    public void EnergyOnPress(GameObject go, bool State)
    {
        //롱프레스 도움말 대응
        if (!State)
        {
            Singleton<GameManager>.instance.UIManager.HideToolTip(go.transform);
            energyIsDelayPress = false;

            // 롱프레스의 경우 클릭 이벤트가 발동되지 않도록 처리
            if (energyPressStartTime + 0.6f < Time.time)
            {
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
            }
        }
        else
        {
            if (energyIsDelayPress == false)
            {
                if (State)
                {
                    energyPressStartTime = Time.time;
                    energyIsDelayPress = true;
                }
            }
        }
    }

    public void SetPosEnergyChargeTime(bool isUp)
    {
        if (energyChargeGroup == null)
            return;
    }

    /// <summary>
    /// Keeps the next-charge countdown going. At or above the maximum, it hides the group and
    /// removes the timer. Below the maximum, it does nothing unless the main panel exists;
    /// otherwise it shows the group and starts a timer for the time until the next charge. That
    /// timer's callback calls this method again, so the countdown re-arms until energy is full.
    /// </summary>
    public void SetEnergyChargeTime()
    {
        if (energyChargeGroup == null)
            return;

        int energyMax = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((long)CURRENCY_SORT.ENERGY);
        if (Singleton<GameManager>.instance.NetdataManager.GetCurrency((long)CURRENCY_SORT.ENERGY) >= energyMax)
        {
            energyChargeGroup.SetActive(false);
            Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetEnergyChargeTime");
        }
        else
        {
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) == null)
                return;

            energyChargeGroup.SetActive(true);

            float time = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeTime((long)CURRENCY_SORT.ENERGY);
            // Removing first keeps a single countdown under this name, even though this method
            // runs from events, its own timer and SetGroup.
            Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetEnergyChargeTime");
            // The label layer formats the time as minutes and seconds, and its extra callback
            // raises UpdateEnergyTime for other listeners.
            TimerLayer timerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(delegate(string obj)
            {
                SetEnergyChargeTime();
            }
            , "SetEnergyChargeTime", time);

            (timerLayer as LDLabelTimeLayer).SetLDLabelTimeLayer(energyChargeTimeLabel, TimerLayer.FormatType.Format_MinuteSec, "", "", () =>
            {
                EventListener.TriggerEvent("UpdateEnergyTime");
            }
            );

        }
    }

    void PVPTicketCheckDelayPress()
    {
        if (PVPTicketIsDelayPress && PVPTicketPressStartTime + 0.6f < Time.time)
        {
            energyIsDelayPress = false;
            Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.PVP, energyInfoButton.transform, Variable.GetVector3(50f, 50f, 1f));
        }
    }

    /// <summary>
    /// Mirrors EnergyOnPress with its own flag and start time and the same 0.6 s threshold.
    /// </summary>
    public void PVPTicketOnPress(GameObject go, bool State)
    {
        //롱프레스 도움말 대응
        if (!State)
        {
            Singleton<GameManager>.instance.UIManager.HideToolTip(go.transform);
            PVPTicketIsDelayPress = false;

            // 롱프레스의 경우 클릭 이벤트가 발동되지 않도록 처리
            if (PVPTicketPressStartTime + 0.6f < Time.time)
            {
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
            }
        }
        else
        {
            if (PVPTicketIsDelayPress == false)
            {
                if (State)
                {
                    PVPTicketPressStartTime = Time.time;
                    PVPTicketIsDelayPress = true;
                }
            }
        }
    }

    public void SetPosPVPTicketChargeTime(bool isUp)
    {
        if (energyChargeGroup == null)
            return;
    }

    /// <summary>
    /// The same re-arming countdown as SetEnergyChargeTime for PvP tickets, under its own timer
    /// name but sharing energyChargeGroup and its label with the energy countdown.
    /// </summary>
    public void SetPVPTicketChargeTime()
    {
        if (energyChargeGroup == null)
            return;

        int energyMax = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((long)CURRENCY_SORT.PVP_TICKET);
        if (Singleton<GameManager>.instance.NetdataManager.GetCurrency((long)CURRENCY_SORT.PVP_TICKET) >= energyMax)
        {
            energyChargeGroup.SetActive(false);
            Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetPVPTicketChargeTime");
        }
        else
        {
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) == null)
                return;

            energyChargeGroup.SetActive(true);

            float time = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeTime((long)CURRENCY_SORT.PVP_TICKET);
            Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetPVPTicketChargeTime");
            TimerLayer timerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(delegate(string obj)
            {
                SetPVPTicketChargeTime();
            }
            , "SetPVPTicketChargeTime", time);

            (timerLayer as LDLabelTimeLayer).SetLDLabelTimeLayer(energyChargeTimeLabel, TimerLayer.FormatType.Format_MinuteSec, "", "", () =>
            {
                EventListener.TriggerEvent("UpdatePVPTicketTime");
            });

        }
    }

    /// <summary>
    /// The same re-arming countdown for multi-PvP tickets, also drawn into the shared
    /// energyChargeGroup and label.
    /// </summary>
    public void SetMultiPVPTicketChargeTime()
    {
        if (energyChargeGroup == null)
            return;

        int energyMax = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((long)CURRENCY_SORT.MULTI_PVP_TICKET);
        if (Singleton<GameManager>.instance.NetdataManager.GetCurrency((long)CURRENCY_SORT.MULTI_PVP_TICKET) >= energyMax)
        {
            energyChargeGroup.SetActive(false);
            Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetMultiPVPTicketChargeTime");
        }
        else
        {
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) == null)
                return;

            energyChargeGroup.SetActive(true);

            float time = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeTime((long)CURRENCY_SORT.MULTI_PVP_TICKET);
            Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetMultiPVPTicketChargeTime");
            TimerLayer timerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(delegate(string obj)
            {
                SetMultiPVPTicketChargeTime();
            }
            , "SetMultiPVPTicketChargeTime", time);

            (timerLayer as LDLabelTimeLayer).SetLDLabelTimeLayer(energyChargeTimeLabel, TimerLayer.FormatType.Format_MinuteSec, "", "", delegate() { EventListener.TriggerEvent("UpdateMultiPVPTicketTime"); });

        }
    }

    /// <summary>
    /// Rebuilds the badge for the current grade with its collider off, so the badge itself takes no
    /// touches, and sets its label font size to 20. From grade 2 up, it then checks the VIP
    /// special-shop goods for each sorting value from 2 to grade - 1 and puts a new-mark on the
    /// badge at the first one the account can still buy. Grade 5 checks 2, 3 and 4; grade 2 checks
    /// none.
    /// </summary>
    void SetVIPMark()
    {
        // 일단 VIP 뱃지를 한 차례 비운다.
        Util.RemoveAllChild(VIPRoot, false);
        
        VipItem bagde = NGUITools.AddChild(VIPRoot, vipPrefabs).GetComponent<VipItem>();
        bagde.Set(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade, false, 1.0f);
        bagde.GetComponent<BoxCollider>().enabled = false;
        bagde.transform.Find("Label").GetComponent<UILabel>().fontSize = 20;
        var vp = Singleton<GameManager>.instance.NetdataManager.GetMyVipData();
        if (2 > vp.Grade)
            return;

        RowDataContainer.Goods.DataSegment data = null;
        for (int i = 2; i < vp.Grade; i++)
        {
            data = TableManager.GetGoodsByCategory_Sorting(CATEGORY_TYPE.VIP_SPECIAL_SHOP, i);
            if (data != null)
            {
                // Whether the goods can still be bought is decided from their Account_Limit; the
                // first buyable one ends the search.
                bool result = Singleton<GameManager>.instance.NetdataManager.IsAbleBuyGoods(data.Account_Limit);
                if (result)
                {
                    Singleton<GameManager>.instance.UIManager.AddNewObj(bagde.gameObject, 0.6f, -43f, -31f);
                    break;
                }
            }
        }
    }
}
