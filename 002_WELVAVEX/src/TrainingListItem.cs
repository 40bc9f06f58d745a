/*
 * Shows and drives one training slot in a list: its locked, open or occupied state, its upgrade
 * hint, and the experience its assigned character gains. Set reads the slot level and assignment
 * from NetdataManager and switches the UI groups. Update then grants Training_EXP every
 * Training_EXP_Period seconds. While the training button is held, Update instead spends one ticket
 * per tick, and the ticks speed up. UpdateExp is where all experience is applied: it clamps level
 * and exp to the account's character level limit and plays the level-up and max-level effects.
 * Server replies for opening a slot or buying tickets update stored data and then call Set again
 * to redraw.
 */
using UnityEngine;
using System;
using WELVAVEX;
using static WELVAVEX.Account.Team;
using TextInterpretor;

public class TrainingListItem : BaseUIObject
{
    public GameObject lockGroup;
    public GameObject normalGroup;
    public GameObject vipGroup;

    public GameObject openButton;
    public UISprite openCurrencyIcon;
    public UILabel openCurrencyLabel;
    public UILabel vipLabel;
    public GameObject openGroup;

    public UISprite background0;
    public UISprite background1;

    public GameObject upgradeButton;
    public GameObject upgradeToolTipGroup;
    public UILabel upgradeToolTipLabel;
    public GameObject upgradeDescGroup;
    public UILabel upgradeDescLabel;

    public GameObject trainingEffectPref;
    public UISprite trainingIcon;
    public UILabel levelLabel;
    public UILabel expLabel;
    public UILabel descLabel;

    public GameObject emptyGroup;
    public GameObject selectGroup;
    public GameObject charIconRoot;
    public GameObject commonCharacterPref;
    public GameObject husuabiGroup;
    public GameObject common_LabelPref;
    public GameObject changeSprite;
    public GameObject trainingButton;
    public UILabel trainingButtonLabel;

    /// <summary>
    /// Slot index given to Set. It is also the goods id for the opening price and is matched
    /// against the VIP Training_Slot_Buy column. Index 99 has its own clan-based lock and level
    /// label.
    /// </summary>
    public int index;
    int trainingLevel = 0;

    [HideInInspector]
    public WELVAVEX.Character character;

    [HideInInspector]
    public Common_Character commonCharacter;

    /// <summary>
    /// Time of the last experience tick. It is reset in Set and on press, so timers restart from
    /// that moment.
    /// </summary>
    float fSecondUpdateTime = 0f;
    /// <summary>
    /// Gap between ticks while the button is held. A value of 0 means the next tick fires at once.
    /// </summary>
    float fSecondUpdateTraningCountTime = 0f;
    /// <summary>
    /// True while a held press with tickets is running. Update clears it when the button is
    /// released.
    /// </summary>
    bool traningPress = false;

    public int traningCount = 0;
    /// <summary>
    /// Tickets spent by the hold loop during the current press. OnClickTraining reads it so it does
    /// not spend another ticket for the same press.
    /// </summary>
    int PressedAddCount = 0;

    void Awake()
    {
        trainingButtonLabel.text = TableManager.ParseUICode(trainingButtonLabel.text);
        // The character icon is created once per item and reused by every later Set call.
        commonCharacter = NGUITools.AddChild(charIconRoot, commonCharacterPref).GetComponent<Common_Character>();
        commonCharacter.gameObject.transform.localScale = Variable.GetVector3(0.9f, 0.9f, 0.9f);
        UIEventListener.Get(commonCharacter.gameObject).onPress = commonCharacter.CharInfoOnPress;
        UIEventListener.Get(trainingButton).onPress = OnPressTraining;
        UIEventListener.Get(trainingButton).onClick = OnClickTraining;
    }

    void Update()
    {
        // 훈련소에 봐야 할 캐릭터가 있다면
        if (Singleton<GameManager>.instance.NetdataManager.GetTraining(index) == null || character == null)
            return;

        // 만렙 캐릭터 경험치 처리(실제 경험치 받아오는 속도와는 일치하지 않음)
        LDCharacterProperty prop = new LDCharacterProperty(character.charGrp, character.grade, character.costume.id);
        // Row for the next level in the character's EXP group. Null means the table has no higher
        // level.
        RowDataContainer.Char_EXP.DataSegment nextLevel = TableManager.GetCharExpData(prop.EXPGroup, character.level + 1);
        // Stops all gain once the table ends, or once the character is at the account's level
        // limit with exp at or past the next level's AccEXP. That is where UpdateExp leaves a
        // clamped character.
        if (nextLevel == null || (character.level == TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Character_Level_Limit && nextLevel.AccEXP <= character.exp))
            return;

        // 훈련소에 육성 중인 캐릭터가 있고 소모할 소모권이 없을 때
        if (!traningPress)
        {
            // Passive gain. For example, with a period of 5 and Training_EXP of 20, every 5
            // seconds after the last tick adds 20.
            if (Time.time - fSecondUpdateTime >= TableManager.GetTraingByLevle(trainingLevel).Training_EXP_Period)
            {
                fSecondUpdateTime = Time.time;
                UpdateExp(TableManager.GetTraingByLevle(trainingLevel).Training_EXP);
            }
        }
        else
        {
            // 버튼이 눌려져 있으면 훈련소 UI 진입 시 처음 계산이 안됨
            if (UICamera.IsPressed(trainingButton))
            {
                // Held ticks speed up. The gap starts at 0, so the first tick is immediate. It
                // then becomes 1 second and drops by 0.3 per tick while above 0.3, giving gaps of
                // 0, 1, 0.7, 0.4 and then about 0.1 seconds from then on.
                if (Time.time - fSecondUpdateTime >= fSecondUpdateTraningCountTime)
                {
                    fSecondUpdateTime = Time.time;
                    if (fSecondUpdateTraningCountTime == 0f)
                    {
                        fSecondUpdateTraningCountTime = 1f;
                    }
                    else if (fSecondUpdateTraningCountTime > 0.3f)
                    {
                        fSecondUpdateTraningCountTime -= 0.3f;
                    }

                    // A tick spends a ticket only if at least one remains. With none left the hold
                    // keeps running but grants nothing.
                    if (Singleton<GameManager>.instance.NetdataManager.GetTrainingTicket() - 1 >= 0)
                    {
                        PressedAddCount++;
                        traningCount++;
                        Singleton<GameManager>.instance.NetdataManager.SetTrainingTicket(Singleton<GameManager>.instance.NetdataManager.GetTrainingTicket() - 1);
                        // Lowers the stored ticket count by one and refreshes the asset panel
                        // label without animation, before the experience is applied.
                        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetNOAnimationEtcCurrencyLabel(12);
                        UpdateExp(TableManager.GetTraingByLevle(trainingLevel).Training_Ticket_EXP, true);
                    }
                }
            }
            else
            {
                // Releasing the button ends the hold, so the next press starts again with an
                // immediate tick and then a 1 second gap.
                fSecondUpdateTraningCountTime = 0f;
                traningPress = false;
                PressedAddCount = 0;
            }

        }
    }

    /// <summary>
    /// Sets up the item for a slot and restarts the passive timer. It runs when the item is first
    /// set up and again after each server reply.
    /// </summary>
    public void Set(int index)
    {
        this.index = index;
        fSecondUpdateTime = Time.time;
        if (index == 99)
        {
            // Slot 99 stays locked, with its own message and no open button or price. It opens
            // only when the joined clan's gid is not 0 and its grade is below 9.
            if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == 0 || Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade >= 9)
            {
                lockGroup.SetActive(true);
                normalGroup.SetActive(true);
                vipGroup.SetActive(false);
                openGroup.SetActive(false);
                lockGroup.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Training_UI_31");
                lockGroup.transform.FindChild("OpenButton").gameObject.SetActive(false);
                openCurrencyIcon.gameObject.SetActive(false);
                openCurrencyLabel.gameObject.SetActive(false);
                return;
            }
        }
        // A training level of 0 means the slot is not open yet. Any other value is the open slot's
        // level.
        trainingLevel = Singleton<GameManager>.instance.NetdataManager.GetTrainingSlotLevel(index);

        switch (trainingLevel)
        {
            // 미개방 상태일 때
            case 0:
                {
                    lockGroup.SetActive(true);
                    normalGroup.SetActive(true);
                    vipGroup.SetActive(false);
                    openGroup.SetActive(false);
                    trainingButton.SetActive(false);

                    // The opening price comes from goods of category 16 whose goods id equals the
                    // slot index.
                    RowDataContainer.Goods.DataSegment goods = TableManager.GetGoodsByCategory_GoodsID(16, index);
                    Singleton<GameManager>.instance.UIManager.SetIcon(openCurrencyIcon, Util.GetCurrencyIconSpriteName(goods.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
                    Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(openCurrencyLabel, goods.Currency, goods.Price_Min, 0, false);

                    // OpenVIPGrade returns int.MaxValue when no VIP grade is needed. The VIP group
                    // replaces the normal group only for a real requirement.
                    int openVIPGrade = OpenVIPGrade(index);
                    if (openVIPGrade != int.MaxValue)
                    {
                        normalGroup.SetActive(false);
                        vipGroup.SetActive(true);
                        vipGroup.transform.FindChild("VIPLabel").GetComponent<UILabel>().text = TableManager.GetVIPByGrade(openVIPGrade).VIP_Grade_Name;
                    }
                    else
                    {
                        normalGroup.SetActive(true);
                        vipGroup.SetActive(false);
                    }
                }
                break;
            // 개방된 상태일 때
            default:
                {
                    lockGroup.SetActive(false);
                    openGroup.SetActive(true);
                    // Hidden by default; it is shown again below only when a character is
                    // assigned.
                    trainingButton.SetActive(false);

                    // Turns input back on in case SetMaxLevelupAnimaion turned it off for an
                    // earlier character.
                    trainingButton.collider.enabled = true;
                    trainingButton.GetComponent<UIButton>().EnableColor(true);

                    RowDataContainer.Training.DataSegment curTrainingDataSeg = TableManager.GetTraingByLevle(trainingLevel);
                    RowDataContainer.Training.DataSegment nextTrainingDataSeg = TableManager.GetTraingByLevle(trainingLevel + 1);
                    // The upgrade button appears only if a next-level row exists and the account
                    // level meets its Need_A_Level.
                    if (nextTrainingDataSeg != null)
                    {
                        if (nextTrainingDataSeg.Need_A_Level <= Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
                        {
                            upgradeButton.gameObject.SetActive(true);
                            upgradeToolTipLabel.text = LDStringParser.Format(TableManager.ParseUICode("Training_UI_41", false), (trainingLevel + 1).ToString());
                            upgradeDescLabel.text = LDStringParser.Format(TableManager.ParseUICode("Training_UI_40", false), (trainingLevel + 1).ToString());
                        }
                        else
                        {
                            upgradeButton.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        upgradeButton.gameObject.SetActive(false);
                    }

                    if (index == 99)
                        levelLabel.text = LDStringParser.Format(TableManager.ParseUICode("Training_UI_32", false), trainingLevel.ToString());
                    else
                        levelLabel.text = LDStringParser.Format(TableManager.ParseUICode("Training_UI_4", false), trainingLevel.ToString());

                    expLabel.text = LDStringParser.Format(TableManager.ParseUICode("Training_UI_23", false), curTrainingDataSeg.Training_EXP.ToString());
                    // Outline colour channels are stored as 0 to 255 and divided by 255 for the 0
                    // to 1 colour range. For example, 255, 128, 0 becomes 1, about 0.5, 0.
                    expLabel.color = Variable.GetColor(curTrainingDataSeg.OutLine_R / 255f, curTrainingDataSeg.OutLine_G / 255f, curTrainingDataSeg.OutLine_B / 255f);
                    descLabel.text = LDStringParser.Format(TableManager.ParseUICode("Training_UI_21", false), curTrainingDataSeg.Training_EXP_Period.ToString());
                    descLabel.color = Variable.GetColor(curTrainingDataSeg.OutLine_R / 255f, curTrainingDataSeg.OutLine_G / 255f, curTrainingDataSeg.OutLine_B / 255f);

                    background0.color = Variable.GetColor(curTrainingDataSeg.OutLine_R / 255f, curTrainingDataSeg.OutLine_G / 255f, curTrainingDataSeg.OutLine_B / 255f);
                    background1.color = Variable.GetColor(curTrainingDataSeg.OutLine_R / 255f, curTrainingDataSeg.OutLine_G / 255f, curTrainingDataSeg.OutLine_B / 255f);

                    // A missing training record and a charGrp of 0 both count as empty. Character
                    // becomes null, which also stops Update.
                    if (Singleton<GameManager>.instance.NetdataManager.GetTraining(index) == null || Singleton<GameManager>.instance.NetdataManager.GetTraining(index).charGrp == 0)
                    {
                        character = null;
                        emptyGroup.gameObject.SetActive(true);
                        selectGroup.gameObject.SetActive(false);
                    }
                    else
                    {
                        character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(Singleton<GameManager>.instance.NetdataManager.GetTraining(index).charGrp);
                        emptyGroup.gameObject.SetActive(false);
                        selectGroup.gameObject.SetActive(true);
                        trainingButton.SetActive(true);
                        commonCharacter.SetMaxLevel(false);

                        // Removes any rotation left by SetMaxLevelupAnimaion and resets the angle,
                        // because that method adds a new tween on each call.
                        if (changeSprite.GetComponent<TweenRotation>() != null)
                        {
                            ResourceManager.Destroy(changeSprite.GetComponent<TweenRotation>());
                            changeSprite.transform.localRotation = Quaternion.Euler(Variable.GetVector3(0f, 0f, 0f));
                        }


                        commonCharacter.SetAttribute_Grade_BotInfo_ExpType(character, 0);
                        LDCharacterProperty prop = new LDCharacterProperty(character.charGrp, character.grade, character.costume.id);
                        RowDataContainer.Char_EXP.DataSegment characterNextEXP = TableManager.GetCharExpData(prop.EXPGroup, (int)character.level + 1);

                        // Shows the max-level state at once when the character is at the limit
                        // with exp exactly at the next level's AccEXP, the value UpdateExp stores
                        // when clamping.
                        if (characterNextEXP != null && character.level == TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Character_Level_Limit && characterNextEXP.AccEXP == character.exp)
                            SetMaxLevelupAnimaion();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Applies exp to the character locally, clamped to the account level limit, then plays effects
    /// and notifies listeners. Character must be non-null.
    /// </summary>
    public void UpdateExp(int exp, bool specilTraining = false)
    {
        LDCharacterProperty prop = new LDCharacterProperty(character.charGrp, character.grade, character.costume.id);

        // The clan bonus applies only to ticket training, and only when the clan gid is not 0 and
        // its grade is not 0 and below 9.
        if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 0 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade < 9)
        {
            if (specilTraining)
                exp = (int)((TableManager.GetGuildBuffByGuildLevel(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().level).Guild_Skill_2 + 1.0f) * exp);
        }

        // Finds the level row whose range contains the new total exp, then the row after it.
        RowDataContainer.Char_EXP.DataSegment characterLevelEXP = TableManager.GetCharExpDataByInclusionExp(prop.EXPGroup, (int)character.exp + exp);
        RowDataContainer.Char_EXP.DataSegment characterNextEXP = TableManager.GetCharExpData(prop.EXPGroup, characterLevelEXP.Level + 1);

        // Past the limit, level is set to the limit. The level-up effect plays only if the
        // character was below the limit; the max-level effect always plays.
        if (characterLevelEXP.Level > TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Character_Level_Limit)
        {
            if (characterNextEXP != null)
            {
                if (character.level != TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Character_Level_Limit)
                    SetLevelupAnimaion();
                SetMaxLevelupAnimaion();
                character.level = (int)TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Character_Level_Limit;
                // Exp becomes the AccEXP of the row after the computed level, which meets the stop
                // check in Update.
                character.exp = (uint)characterNextEXP.AccEXP;
            }
            else
            {
                if (character.level != TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Character_Level_Limit)
                    SetLevelupAnimaion();
                SetMaxLevelupAnimaion();
                // With no next row, exp becomes the computed level's own AccEXP.
                RowDataContainer.Char_EXP.DataSegment characterMaxEXP = TableManager.GetCharExpData(prop.EXPGroup, characterLevelEXP.Level);
                character.level = (int)TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Character_Level_Limit;
                character.exp = (uint)characterMaxEXP.AccEXP;
            }
        }
        else
        {
            // Within the limit, level follows the table and exp is simply added. For example,
            // level 4 with 90 exp gaining 20 becomes level 5 with 110, if the row containing 110
            // is level 5, and the level-up effect plays.
            if ((int)character.level != characterLevelEXP.Level)
                SetLevelupAnimaion();
            character.level = (int)characterLevelEXP.Level;
            character.exp += (uint)exp;
        }

        // The hit effect and sound are added only for ticket training, and only if no earlier
        // effect is still a child of the icon.
        if (trainingIcon.transform.childCount == 0)
        {
            if (specilTraining)
            {
                NGUITools.AddChild(trainingIcon.gameObject, trainingEffectPref);
                NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Training_Hit]);
            }
        }

        // Each call spawns a "+exp" label that moves up 70 units and destroys itself when its
        // animation ends.
        GameObject expLabel = NGUITools.AddChild(husuabiGroup, common_LabelPref);
        expLabel.GetComponent<UILabel>().text = "+" + exp;
        CUSTOM_ANIMATION_DATA animData = new CUSTOM_ANIMATION_DATA();
        animData.ToPosition = Variable.GetVector3(0f, 70f, 0f);
        UIDirectionManager.SetAnimation(expLabel, UIDirectionManager.ANIMAIONTYPE.CUSTOM_MOVE, () => { UnityEngine.Object.Destroy(expLabel); }, animData);

        commonCharacter.UpdateExpAndLevel(character);
        // Raises UpdateExpCharacterList so listeners can refresh with the new level and exp.
        EventListener.TriggerEvent("UpdateExpCharacterList");
    }

    public void SetLevelupAnimaion()
    {
        commonCharacter.SetLevelUp();
    }

    /// <summary>
    /// Marks the icon as max level, turns off the training button's collider and colour, and starts
    /// an endless 360 degree rotation on changeSprite. Set removes that rotation again.
    /// </summary>
    public void SetMaxLevelupAnimaion()
    {
        commonCharacter.SetMaxLevel(true);
        trainingButton.collider.enabled = false;
        trainingButton.GetComponent<UIButton>().EnableColor(false);
        TweenRotation tRotation = changeSprite.AddComponent<TweenRotation>();
        tRotation.style = UITweener.Style.Loop;
        tRotation.from = Variable.GetVector3(0f, 0f, 360f);
        tRotation.to = Variable.GetVector3(0f, 0f, 0f);
    }

    public void SelectUpgrade()
    {
        // The slot number is parsed from this GameObject's name, so the name must be an integer
        // string or int.Parse throws.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TRAINING_SLOT_UPGRADE_PANEL, new BaseUIRelayData(UI_PANEL.TRAINING_SLOT_UPGRADE_PANEL, int.Parse(this.name)));
    }

    /// <summary>
    /// Does nothing for slot 99. Otherwise the checks run in this order: enough currency, then VIP
    /// grade, then a purchase confirmation whose accept sends the slot-add request.
    /// </summary>
    public void SelectOpen()
    {
        if (index == 99)
            return;

        int openVIPGrade = OpenVIPGrade(index);

        RowDataContainer.Goods.DataSegment goods = TableManager.GetGoodsByCategory_GoodsID(16, index);

        // Too little currency shows a popup that can open the currency shop, and no request is
        // sent.
        if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(goods.Currency, goods.Price_Min))
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop",
                new object[] { Util.GetCurrencyName(goods.Currency), Util.GetCurrencyName(goods.Currency) }, () =>
                {
                    Util.ShowCurrencyShop(goods.Currency);
                });
            return;
        }

        if (openVIPGrade != int.MaxValue)
        {
            // If the required grade is above the player's grade, this shows the VIP group and a
            // popup with the points needed, then stops.
            if (openVIPGrade > Singleton<GameManager>.instance.NetdataManager.GetVIP().grade)
            {
                normalGroup.SetActive(false);
                vipGroup.SetActive(true);
                vipGroup.transform.FindChild("VIPLabel").GetComponent<UILabel>().text = TableManager.GetVIPByGrade(openVIPGrade).VIP_Grade_Name;
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Low_VIP_Action",
                    new object[] { Util.GetVipAbleButtonActionString(15), TableManager.GetVIPByGrade(openVIPGrade).VIP_Grade_Name,
                        TableManager.GetVIPByGrade(openVIPGrade).VIP_Grade_Name, Singleton<GameManager>.instance.NetdataManager.GetVipNeedPoint(openVIPGrade).ToString() });
                return;
            }
        }

        Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Training_Slot_Open", goods.Currency, goods.Price_Min, null, () =>
        {
            var sendMsg = new EFTrainingSlotAdd.Req();
            sendMsg.slot = index;
            sendMsg.SetCallBack(SlotAddAck);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendMsg);
        });
    }

    /// <summary>
    /// Stores the returned assets and slot data, then redraws through Set.
    /// </summary>
    void SlotAddAck(string data)
    {
        EFTrainingSlotAdd.Ack ack = NJson.Decode<EFTrainingSlotAdd.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        Singleton<GameManager>.instance.NetdataManager.SetTraining(ack.slot);

        Set(index);
    }

    public void SelectJoin()
    {
        TrainingPanel_N panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>();
        panel.ShowCharacterList(true);
        panel.CharacterSelectMode(this);
    }

    /// <summary>
    /// Same as SelectJoin: opens the panel's character list in select mode for this item.
    /// </summary>
    public void SelectChange()
    {
        TrainingPanel_N panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>();
        panel.ShowCharacterList(true);
        panel.CharacterSelectMode(this);
    }

    /// <summary>
    /// Returns the lowest VIP grade whose Training_Slot_Buy equals index, or int.MaxValue when none
    /// matches. A result of 1 is also turned into int.MaxValue and treated as no requirement. For
    /// example, matching rows with grades 3 and 1 give 1, which becomes int.MaxValue.
    /// </summary>
    int OpenVIPGrade(int index)
    {
        int vipGrade = int.MaxValue;

        RowDataContainer.VIP _cTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_VIP, "VIP") as RowDataContainer.VIP;
        foreach (RowDataContainer.SheetData.DataUnit pUnit in _cTable.GetDataUnitsToArray())
        {
            RowDataContainer.VIP.DataSegment vip = pUnit as RowDataContainer.VIP.DataSegment;

            if (vip.Training_Slot_Buy == index)
            {
                if (vipGrade > vip.Grade)
                    vipGrade = vip.Grade;
            }
        }

        if (vipGrade == 1)
            vipGrade = int.MaxValue;

        return vipGrade;
    }

    /// <summary>
    /// Only the press-down edge does anything here. With no tickets it offers to buy some;
    /// otherwise it starts the hold that Update advances. Release is handled in Update.
    /// </summary>
    public void OnPressTraining(GameObject go, bool state)
    {
        // 버튼을 누르고 있으면 초당 일정량(1초) 경험치가 상승해야 하고 일정시간(1 보스) 누르고 있다면 초당 일정량의 경험치 연출이 보여야 한다.
        if (state)
        {
            // 훈련권이 없는 상태라면
            if (Singleton<GameManager>.instance.NetdataManager.GetTrainingTicket() == 0)
            {
                int buyCount = Singleton<GameManager>.instance.NetdataManager.GetVipInfoValue(17);
                float rateFactor = (TableManager.GetPriceRate(11, buyCount + 1) / 10000f);
                // Ticket price is Price_Min plus Price_Min times the rate for the next purchase
                // count divided by 10000, truncated. For example, 100 and a rate of 5000 give 100
                // + 50 = 150.
                float additionalGold = TableManager.GetGoodsByCategory(17)[0].Price_Min * rateFactor;
                int currencyValue = TableManager.GetGoodsByCategory(17)[0].Price_Min + (int)additionalGold;
                int currencyType = TableManager.GetGoodsByCategory(17)[0].Currency;

                Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Training_Add_Buy", currencyType, currencyValue,
                    new object[] { Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_Grade_Name,
                    Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(17),
                    Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Training_Ticket_Count },
                    () =>
                    {
                        TrainBuyTicket();
                    });
            }
            // 훈련권이 충분하다면 누르고 있을 시 경험치가 성장해야 한다.
            else
            {
                traningPress = state;
                fSecondUpdateTime = Time.time;
            }
        }
    }

    /// <summary>
    /// A click with no tickets offers the same purchase as OnPressTraining.
    /// </summary>
    public void OnClickTraining(GameObject go)
    {
        if (Singleton<GameManager>.instance.NetdataManager.GetTrainingTicket() == 0)
        {
            int buyCount = Singleton<GameManager>.instance.NetdataManager.GetVipInfoValue(17);
            float rateFactor = (TableManager.GetPriceRate(11, buyCount + 1) / 10000f);
            float additionalGold = TableManager.GetGoodsByCategory(17)[0].Price_Min * rateFactor;
            int currencyValue = TableManager.GetGoodsByCategory(17)[0].Price_Min + (int)additionalGold;
            int currencyType = TableManager.GetGoodsByCategory(17)[0].Currency;

            Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Training_Add_Buy", currencyType, currencyValue,
                new object[] { Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_Grade_Name,
                    Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(17),
                    Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Training_Ticket_Count },
                () =>
                {
                    TrainBuyTicket();
                });
        }
        else
        {
            // A click spends one ticket only if the hold loop spent none during this press, so one
            // press is not charged twice. The count then resets for the next press.
            if (PressedAddCount <= 0)
            {
                traningCount++;
                Singleton<GameManager>.instance.NetdataManager.SetTrainingTicket(Singleton<GameManager>.instance.NetdataManager.GetTrainingTicket() - 1);
                Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetNOAnimationEtcCurrencyLabel(12);
                UpdateExp(TableManager.GetTraingByLevle(trainingLevel).Training_Ticket_EXP, true);
            }

            PressedAddCount = 0;
        }
    }

    void TrainBuyTicket()
    {
        // A request is sent only while purchases remain. Otherwise a message says no more can be
        // bought.
        if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(17) > 0)
        {
            var sendMsg = new WELVAVEX.EFTrainBuyTicket.Req();
            sendMsg.SetCallBack(TrainBuyTicketAck);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendMsg);
        }
        else
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("TrainningTicket_cannot_buy");
        }
    }

    /// <summary>
    /// Stores the assets, rewards and VIP data from the reply, then redraws through Set.
    /// </summary>
    void TrainBuyTicketAck(string data)
    {
        WELVAVEX.EFTrainBuyTicket.Ack ack = NJson.Decode<WELVAVEX.EFTrainBuyTicket.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards);
        Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);

        Set(index);
    }

    /// <summary>
    /// Plays only while the upgrade button is visible.
    /// </summary>
    public void StartUpgradeAni()
    {
        if (!upgradeButton.activeSelf)
            return;

        for (int i = 0; i < upgradeToolTipGroup.transform.childCount; ++i)
        {
            // Each tooltip child fades from alpha 1 to 0 over 0.5 seconds, after a 1 second delay.
            TweenAlpha lTween = TweenAlpha.Begin(upgradeToolTipGroup.transform.GetChild(i).gameObject, 0.5f, 0f);
            lTween.delay = 1f;
            lTween.from = 1f;
            // Only the first child's tween chains the description animation, so it starts once
            // rather than once per child.
            if (i == 0)
            {
                lTween.onFinished.Add(new EventDelegate(() =>
                {
                    for (int j = 0; j < upgradeDescGroup.transform.childCount; ++j)
                    {
                        TweenAlpha lTween2 = TweenAlpha.Begin(upgradeDescGroup.transform.GetChild(j).gameObject, 2f, 0f);
                        lTween2.delay = 1f;
                        // The curve keeps full alpha for the first quarter, fades over the middle
                        // half and holds 0 for the last quarter of each 2 second leg. PingPong
                        // then reverses it, so the description keeps blinking.
                        lTween2.animationCurve = (new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 0f), new Keyframe(0.75f, 1f), new Keyframe(1f, 1f)));
                        lTween2.from = 1f;
                        lTween2.style = UITweener.Style.PingPong;
                    }
                }));
            }
        }
    }
}
