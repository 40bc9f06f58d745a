/*
 * Shows a post-battle breakdown of each character's attack dealt, damage taken and healing as
 * animated bars, with a row of character cards above them. Init picks the data source from the
 * relay value: live totals in GamedataManager after a battle, a PvP or multi-PvP history fetched
 * from the server, a multi-PvP end or draw ack, a sanctum history pair, or replay data. Whichever
 * source field Init or an ack sets is what SelectTeamSelectButton and UpdateMultiPVP later test
 * for null to decide what to draw. The team button flips curTeamValue between the own and the
 * opposing side, and the arrows cycle SelectTeamNo through teams 1 to 3 in multi-team modes.
 */
using System.Collections.Generic;
using WELVAVEX;


/// <summary>
/// Public fields are scene references; Init calls SetActive on the arrow and multi groups before
/// any branch, so those three must be assigned for every mode.
/// </summary>
public class BattleStatsPanel : BasePanel
{
    /// <summary>
    /// Which side is on screen; curTeamValue holds it and each team-button press flips it.
    /// </summary>
    public enum TEAM
    {
        MY = 1,
        ENEMY = 2
    }

    /// <summary>
    /// Toggle button whose children Label, Background and PointIcon are looked up by name every
    /// time its look changes, so those child names must stay as they are.
    /// </summary>
    public UnityEngine.GameObject teamSelectButton;

    public UILabel titleLabel;

    /// <summary>
    /// Card row; every SetCharacterGroup overload clears it and adds one characterPref instance per
    /// character.
    /// </summary>
    public UIGrid characterGrid;
    public UnityEngine.GameObject characterPref;

    /// <summary>
    /// One row per character slot, in the same order as the characters given to SetStats; each row
    /// must have AttackSlider, DamageSlider and HealSlider children.
    /// </summary>
    public UnityEngine.GameObject[] statsGroup;

    /// <summary>
    /// Axis tick labels from 0 to the rounded maximum; SetStatsAxisLabel indexes
    /// rightLineLabelGroup with the left group's indices, so the right array needs at least as many
    /// entries.
    /// </summary>
    public UILabel[] leftLineLabelGroup;
    public UILabel[] rightLineLabelGroup;

    /// <summary>
    /// Starts at MY, so the first team-button press shows the opposing side.
    /// </summary>
    TEAM curTeamValue = TEAM.MY;

    /// <summary>
    /// Data-source fields: Init stores the relay value in one of these and leaves the others null,
    /// and the team-button and multi-team handlers choose their branch by which ones are non-null.
    /// </summary>
    EFPvPHistory.Result result;
    EFMultiPvPHistory.Result multiresult;

    /// <summary>
    /// Set only when the server answers the history requests below; until then they stay null.
    /// </summary>
    EFPvPHistoryStats.Ack historyStats;
    EFMultiPvPHistoryStats.Ack multihistoryStats;

    EFMultiPvPGameLinkEnd.Ack multipvpEndAck;
    EFMultiPvPGameDraw.Ack multipvpDrawAck;

    /// <summary>
    /// Filled from element 0 of the two-element array Init accepts for sanctum history.
    /// </summary>
    EFSanctumHistory.Ack sanctumHistoryAck;

    /// <summary>
    /// Set for replays; its singleAck or multiAck decides between the one-team and the three-team
    /// layout.
    /// </summary>
    EFReplayDataGet.Ack replayData;

    /// <summary>
    /// Opponent nick that arrives with the sanctum history, used as the label when that record is
    /// toggled.
    /// </summary>
    string sanctumopponentNick = string.Empty;

    /// <summary>
    /// Multi-team controls; Init hides them first and only the multi-team branches show them again.
    /// </summary>
    public UnityEngine.GameObject LeftArrowGroup;
    public UnityEngine.GameObject RightArrowGroup;
    public UnityEngine.GameObject MultiPVPGroup;

    /// <summary>
    /// Current, previous and next team titles and attribute texts, filled by UpdateMultiPVPLabel.
    /// </summary>
    public UILabel CurrentTitleLabel;
    public UILabel LeftTitleLabel;
    public UILabel RightTitleLabel;

    public UILabel CurrentAttributeLabel;
    public UILabel LeftAttributeLabel;
    public UILabel RightAttributeLabel;

    /// <summary>
    /// Multi-team index kept in 1..3 by SelectLeftTeam and SelectRightTeam; UpdateMultiPVP maps it
    /// to teamStats1..3 or stats[0..2].
    /// </summary>
    int SelectTeamNo = 1;
    
    /// <summary>
    /// Sets up the panel from the relay data: each branch writes the own-side title, labels the
    /// team button with the opponent nick, and either draws at once or zeroes the bars and waits
    /// for a server reply.
    /// </summary>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);


        // Hidden first so that only the multi-team branches below leave the arrows and team labels
        // visible.
        LeftArrowGroup.SetActive(false);
        RightArrowGroup.SetActive(false);
        MultiPVPGroup.SetActive(false);

        // No relay value means the panel opened right after a battle, so it reads live
        // per-character totals from GamedataManager under team number 1.
        if (data == null || data.relayValue == null)
        {
            // Only PvP and spirit-sanctum stages have an opponent to toggle to; for other dungeon
            // types the button is hidden, and SelectTeamSelectButton has no branch for them
            // either.
            if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.PVP ||
                Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.SPIRIT_SANCTUM)
            {
                if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.SPIRIT_SANCTUM)
                {
                    titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName(), " ", TableManager.ParseUICode("Battle_Stats_7"));
                    // The sanctum opponent's nick comes from the ack stored by
                    // GetSpiritSanctumLickAck, not from a relay value.
                    teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.nick, " ", TableManager.ParseUICode("Battle_Stats_7"));
                    teamSelectButton.SetActive(true);
                }
                else
                {
                    titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName(), " ", TableManager.ParseUICode("Battle_Stats_7"));
                    teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(PVPReadyPanel.selectPVPMember.nick, " ", TableManager.ParseUICode("Battle_Stats_7"));
                    teamSelectButton.SetActive(true);
                }
            }
            else
            {
                teamSelectButton.SetActive(false);
            }

   
            // Collects the charGrp of each selected character; these ids are the keys GetMaxValue
            // and SetStats use to read the per-team totals.
            List<int> list = new List<int>();
            
            foreach (Character data2 in Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList())
            {
                list.Add(data2.charGrp);
            }
            
                 
            SetCharacterGroup(Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList());
            // The same list goes to GetMaxValue and SetStats, so the bars are scaled by this
            // team's largest single total; the opponent overload later passes team number 2.
            SetStats(list.ToArray(), 1, GetMaxValue(list.ToArray(), 1));
        }
        else if (data.relayValue is EFPvPHistory.Result)
        {
            // Bars and axis are zeroed here and filled only when PvPHistoryStatsAck arrives, since
            // the server reply, not the relay value, holds the per-character stats.
            result = ((EFPvPHistory.Result)(data.relayValue));
            titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName(), " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(result.opNick, " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.SetActive(true);

            InitStats();
            SetStatsAxisLabel(0);

            PvPHistoryStatsReq();
        }
        else if (data.relayValue is EFMultiPvPHistory.Result)
        {
            // Multi-team history: same waiting pattern, but the reply holds three teams and is
            // drawn through UpdateMultiPVP.
            LeftArrowGroup.SetActive(true);
            RightArrowGroup.SetActive(true);
            MultiPVPGroup.SetActive(true);


            multiresult = ((EFMultiPvPHistory.Result)(data.relayValue));
            titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName(), " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(multiresult.opNick, " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.SetActive(true);


            InitStats();
            SetStatsAxisLabel(0);

            MultiPvPHistoryStatsReq();
        }
        else if (data.relayValue is EFMultiPvPGameLinkEnd.Ack)
        {
            LeftArrowGroup.SetActive(true);
            RightArrowGroup.SetActive(true);
            MultiPVPGroup.SetActive(true);


            // End and draw acks already carry teamStats1..3 and opponentStats1..3, so no request
            // is needed and team 1 is drawn at once.
            multipvpEndAck = ((EFMultiPvPGameLinkEnd.Ack)(data.relayValue));
            titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName(), " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(MultiPVPReadyPanel.selectPVPMember.nick, " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.SetActive(true);

            InitStats();
            SetStatsAxisLabel(0);

            // Reset to team 1 so the first screen always shows the first team, whatever index an
            // earlier use left.
            SelectTeamNo = 1;
            UpdateMultiPVP();
        }
        else if (data.relayValue is EFMultiPvPGameDraw.Ack)
        {
            LeftArrowGroup.SetActive(true);
            RightArrowGroup.SetActive(true);
            MultiPVPGroup.SetActive(true);


            multipvpDrawAck = ((EFMultiPvPGameDraw.Ack)(data.relayValue));
            titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName(), " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(MultiPVPReadyPanel.selectPVPMember.nick, " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.SetActive(true);

            InitStats();
            SetStatsAxisLabel(0);

            SelectTeamNo = 1;
            UpdateMultiPVP();
        }
        else if (data.relayValue is object[])
        {
            // Sanctum history comes as a two-element array: the ack, then the opponent nick. Any
            // other length leaves the panel as set above, and elements of other types throw
            // InvalidCastException at the casts.
            object[] parameter = data.relayValue as object[];
            if (parameter.Length == 2)
            {
                sanctumHistoryAck = (EFSanctumHistory.Ack)parameter[0];
                sanctumopponentNick = (string)parameter[1];

                titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName(), " ", TableManager.ParseUICode("Battle_Stats_7"));
                teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(sanctumopponentNick, " ", TableManager.ParseUICode("Battle_Stats_7"));
                teamSelectButton.SetActive(true);

                InitStats();
                SetStatsAxisLabel(0);

                // A non-OK flag closes the panel and shows the message with code
                // PVP_Record_Missing instead of drawing anything.
                if (sanctumHistoryAck.flag == (int)EFSanctumHistory.Ack.RESULT.OK)
                {
                    SetCharacterGroup(sanctumHistoryAck.teamStats);
                    SetStats(sanctumHistoryAck.teamStats, GetMaxValue(sanctumHistoryAck.teamStats));
                }
                else
                {
                    CloseClick();
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("PVP_Record_Missing", null, null, null);
                }
            }
        }
        else if (data.relayValue is EFReplayDataGet.Ack)
        {
            replayData = (EFReplayDataGet.Ack)(data.relayValue);

            // A single replay titles the panel with the attacker's nick and puts the defender's on
            // the button; the first view is stats[0].atk, read through
            // NetdataManager.GetReplayData().
            if (replayData.singleAck != null)
            {
                titleLabel.text = Variable.GetString(replayData.info["atk"].nick, " ", TableManager.ParseUICode("Battle_Stats_7"));
                teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(replayData.info["def"].nick, " ", TableManager.ParseUICode("Battle_Stats_7"));
                teamSelectButton.SetActive(true);

                InitStats();
                SetStatsAxisLabel(0);

                SetCharacterGroup(Singleton<GameManager>.instance.NetdataManager.GetReplayData().stats[0].atk);
                SetStats(Singleton<GameManager>.instance.NetdataManager.GetReplayData().stats[0].atk, GetMaxValue(Singleton<GameManager>.instance.NetdataManager.GetReplayData().stats[0].atk));
            }
            else if (replayData.multiAck != null)
            {
                // A multi replay titles the panel with the local nick, shows the defender on the
                // button, and lets UpdateMultiPVP read stats[SelectTeamNo - 1].atk.
                LeftArrowGroup.SetActive(true);
                RightArrowGroup.SetActive(true);
                MultiPVPGroup.SetActive(true);


                multiresult = data.relayValue as EFMultiPvPHistory.Result;
                titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName(), " ", TableManager.ParseUICode("Battle_Stats_7"));
                teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(replayData.info["def"].nick, " ", TableManager.ParseUICode("Battle_Stats_7"));
                teamSelectButton.SetActive(true);

                InitStats();
                SetStatsAxisLabel(0);

                SelectTeamNo = 1;
                UpdateMultiPVP();
            }
        }
    }

    /// <summary>
    /// Asks the game server for the per-team stats of the history entry named by multiresult's type
    /// and historyKey; the reply is handled by MultiPvPHistoryStatsAck. Needs multiresult set,
    /// which only the multi-history branch of Init does before calling it.
    /// </summary>
    void MultiPvPHistoryStatsReq()
    {
        EFMultiPvPHistoryStats.Req req = new EFMultiPvPHistoryStats.Req();
        req.type = multiresult.type;
        req.historyKey = multiresult.historyKey;
        req.SetCallBack(MultiPvPHistoryStatsAck);

        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    void MultiPvPHistoryStatsAck(string data)
    {
        // The decoded reply is kept in a field because SelectTeamSelectButton and UpdateMultiPVP
        // read it again on every button press.
        multihistoryStats = NJson.Decode<EFMultiPvPHistoryStats.Ack>(data);

        // On success team 1 is drawn; on failure the panel closes and the PVP_Record_Missing
        // message is shown.
        if(multihistoryStats.flag == (int)EFPvPHistoryStats.Ack.RESULT.OK)
        {
            SelectTeamNo = 1;
            UpdateMultiPVP();
        }
        else
        {
            CloseClick();
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("PVP_Record_Missing", null, null, null);
        }
    }

    /// <summary>
    /// Same request for a single-team PvP history entry, keyed by result's type and historyKey;
    /// PvPHistoryStatsAck receives the reply.
    /// </summary>
    void PvPHistoryStatsReq()
    {
        EFPvPHistoryStats.Req req = new EFPvPHistoryStats.Req();
        req.type = result.type;
        req.historyKey = result.historyKey;
        req.SetCallBack(PvPHistoryStatsAck);

        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    void PvPHistoryStatsAck(string data)
    {
        // Kept in a field because the team button later reads teamStats and opponentStats from it.
        historyStats = NJson.Decode<EFPvPHistoryStats.Ack>(data);

        if (historyStats.flag == (int)EFPvPHistoryStats.Ack.RESULT.OK)
        {
            // Own team is drawn first, matching curTeamValue's starting value MY.
            SetCharacterGroup(historyStats.teamStats);
            SetStats(historyStats.teamStats, GetMaxValue(historyStats.teamStats));
        }
        else
        {
            CloseClick();
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("PVP_Record_Missing", null, null, null);
        }
    }


    /// <summary>
    /// Rebuilds the card row for own characters. When a game is running (GameBase non-null), a card
    /// also gets an HP bar from the matching live player, or the Battle_Stats_8 label plus the bar
    /// if the player is found only among the dead; with no match the card shows no bar.
    /// </summary>
    public void SetCharacterGroup(List<Character> characterList)
    {
        NGUITools.RemoveAllChild(characterGrid.gameObject);

        // A direct cast, so a current app state of another type throws InvalidCastException; GB
        // may still be null, which the checks below allow.
        GameBase gameBase = ((APP_STATE_GAME)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()).GB;

        foreach (Character data in characterList)
        {
            UnityEngine.GameObject character = NGUITools.AddChild(characterGrid.gameObject, characterPref);
            character.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(data);

            // GetPlayer is tried before GetDiePlayer, so a character found alive never gets the
            // Battle_Stats_8 label.
            if (gameBase != null && gameBase.teamController.GetPlayer(data.charGrp) != null)
            {
                LDPlayerController player = gameBase.teamController.GetPlayer(data.charGrp);

                character.GetComponent<Common_Character>().expGroup.SetActive(true);
                // Not scaled by 100, so the slider takes a 0..1 ratio; the label scales that
                // same ratio by 100 and prints it with "N0" and a percent sign.
                character.GetComponent<Common_Character>().expSlider.value = player.GetLDPawnStat().HP / player.GetLDPawnStat().GetMaxHP();
                character.GetComponent<Common_Character>().expLabel.text = (character.GetComponent<Common_Character>().expSlider.value * 100).ToString("N0") + "%";
            }
            else if (gameBase != null && gameBase.teamController.GetDiePlayer(data.charGrp) != null)
            {
                LDPlayerController player = gameBase.teamController.GetDiePlayer(data.charGrp);

                // The label group is switched on only for players returned by GetDiePlayer.
                character.GetComponent<Common_Character>().LabelGroup.SetActive(true);
                character.GetComponent<Common_Character>().LabelGroupLabel.text = TableManager.ParseUICode("Battle_Stats_8");

                character.GetComponent<Common_Character>().expGroup.SetActive(true);
                character.GetComponent<Common_Character>().expSlider.value = player.GetLDPawnStat().HP / player.GetLDPawnStat().GetMaxHP();
                character.GetComponent<Common_Character>().expLabel.text = character.GetComponent<Common_Character>().expSlider.value.ToString("N0") + "%";
            }                      
        }

        characterGrid.Reposition();
    }

    /// <summary>
    /// Same card rebuild for the opposing side's slots, looking players up in
    /// teamController.OtherTeam; a null OtherTeam leaves every card without an HP bar.
    /// </summary>
    public void SetCharacterGroup(List<Opponent.Character> characterList)
    {
        NGUITools.RemoveAllChild(characterGrid.gameObject);

        GameBase gameBase = ((APP_STATE_GAME)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()).GB;

        foreach (Opponent.Character data in characterList)
        {
            UnityEngine.GameObject character = NGUITools.AddChild(characterGrid.gameObject, characterPref);
            character.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(data);

            if (gameBase != null && gameBase.teamController.OtherTeam != null && gameBase.teamController.OtherTeam.GetPlayer(data.charGrp) != null)
            {
                LDPlayerController player = gameBase.teamController.OtherTeam.GetPlayer(data.charGrp);

                character.GetComponent<Common_Character>().expGroup.SetActive(true);
                character.GetComponent<Common_Character>().expSlider.value = player.GetLDPawnStat().HP / player.GetLDPawnStat().GetMaxHP();
                character.GetComponent<Common_Character>().expLabel.text = (character.GetComponent<Common_Character>().expSlider.value * 100).ToString("N0") + "%";
            }
            else if (gameBase != null && gameBase.teamController.OtherTeam != null && gameBase.teamController.OtherTeam.GetDiePlayer(data.charGrp) != null)
            {
                LDPlayerController player = gameBase.teamController.OtherTeam.GetDiePlayer(data.charGrp);

                character.GetComponent<Common_Character>().LabelGroup.SetActive(true);
                character.GetComponent<Common_Character>().LabelGroupLabel.text = TableManager.ParseUICode("Battle_Stats_8");

                character.GetComponent<Common_Character>().expGroup.SetActive(true);
                character.GetComponent<Common_Character>().expSlider.value = player.GetLDPawnStat().HP / player.GetLDPawnStat().GetMaxHP();
                character.GetComponent<Common_Character>().expLabel.text = character.GetComponent<Common_Character>().expSlider.value.ToString("N0") + "%";
            }   
        }

        characterGrid.Reposition();
    }

    /// <summary>
    /// Builds cards from recorded stats instead of a live game: copies the display fields into a
    /// new Character so the same SetAttribute_Grade_BotInfo call can be used, then takes the HP bar
    /// from the recorded hp and maxHp.
    /// </summary>
    public void SetCharacterGroup(Dictionary<string, CharacterStats> stats)
    {
        NGUITools.RemoveAllChild(characterGrid.gameObject);


        // Cards follow stats.Values order, the same order SetStats uses for the bar rows, so card
        // i and bar row i describe one character.
        foreach (CharacterStats data in stats.Values)
        {
            Character characterdata = new Character();
            characterdata.level = data.level;
            characterdata.grade = data.grade;
            characterdata.charGrp = data.charGrp;
            characterdata.itemAdvance = data.itemAdvance;
            characterdata.costume = data.costume;



            UnityEngine.GameObject character = NGUITools.AddChild(characterGrid.gameObject, characterPref);
            character.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(characterdata);


            // Shown only when hp is 0 or below; the text is set in every case so it is ready
            // whenever the group is shown.
            character.GetComponent<Common_Character>().LabelGroup.SetActive((data.hp <= 0));
            character.GetComponent<Common_Character>().LabelGroupLabel.text = TableManager.ParseUICode("Battle_Stats_8");

            character.GetComponent<Common_Character>().expGroup.SetActive(true);
            // Float division keeps partial HP: hp 300 of maxHp 1200 gives 0.25, which the next
            // line shows as 25%.
            character.GetComponent<Common_Character>().expSlider.value = ((float)data.hp / (float)data.maxHp);
            character.GetComponent<Common_Character>().expLabel.text = (character.GetComponent<Common_Character>().expSlider.value * 100).ToString("N0") + "%";
        }

        // Called after all children are added so the grid lays out the new cards.
        characterGrid.Reposition();
    }

    /// <summary>
    /// Resets every row in statsGroup to empty, not only the rows the next SetStats will fill, so
    /// rows past the current team's size show nothing.
    /// </summary>
    public void InitStats()
    {
        foreach (UnityEngine.GameObject stats in statsGroup)
        {
            UISlider attack = stats.transform.FindChild("AttackSlider").GetComponent<UISlider>();
            UISlider damage = stats.transform.FindChild("DamageSlider").GetComponent<UISlider>();
            UISlider heal = stats.transform.FindChild("HealSlider").GetComponent<UISlider>();

            // Any UISliderSmoothValue left from an earlier animation is removed before the value
            // is set to 0, so that component is gone when the new animation starts from 0.
            if (attack.GetComponent<UISliderSmoothValue>() != null)
            {
                DestroyImmediate(attack.GetComponent<UISliderSmoothValue>());
            }

            if (damage.GetComponent<UISliderSmoothValue>() != null)
            {
                DestroyImmediate(damage.GetComponent<UISliderSmoothValue>());
            }

            if (heal.GetComponent<UISliderSmoothValue>() != null)
            {
                DestroyImmediate(heal.GetComponent<UISliderSmoothValue>());
            }

            attack.value = 0.0f;
            damage.value = 0.0f;
            heal.value = 0.0f;
        }
    }

    /// <summary>
    /// Draws bars from GamedataManager totals keyed by charGrp and team number. Row i of statsGroup
    /// belongs to charGidList[i], so statsGroup must have at least as many rows as the list has
    /// entries.
    /// </summary>
    public void SetStats(int[] charGidList, int teamNumber, long maxValue)
    {
        InitStats();

        // Integer division rounds the axis up to the next multiple of 500: 1234 gives (2 + 1) *
        // 500 = 1500, an exact 1500 gives 2000, and 0 gives 500, so the divisor below is never
        // zero.
        long maxAxisValue = ((maxValue / 500) + 1) * 500;
        SetStatsAxisLabel(maxAxisValue);

        for (int i = 0; i < charGidList.Length; ++i)
        {
            UISlider attack = statsGroup[i].transform.FindChild("AttackSlider").GetComponent<UISlider>();
            UISlider damage = statsGroup[i].transform.FindChild("DamageSlider").GetComponent<UISlider>();
            UISlider heal = statsGroup[i].transform.FindChild("HealSlider").GetComponent<UISlider>();

            // Each bar animates from 0 to its share of the axis: an attack total of 900 on a 1500
            // axis fills 0.6 of the slider.
            UIDirectionManager.StartSliderSmoothValue(attack, 0.0f, Singleton<GameManager>.instance.GamedataManager.GetTotalAttackDamegeDic(charGidList[i], teamNumber) / (float)maxAxisValue);
            UIDirectionManager.StartSliderSmoothValue(damage, 0.0f, Singleton<GameManager>.instance.GamedataManager.GetTotalTakeDamageDic(charGidList[i], teamNumber) / (float)maxAxisValue);
            UIDirectionManager.StartSliderSmoothValue(heal, 0.0f, Singleton<GameManager>.instance.GamedataManager.GetTotalHealDic(charGidList[i], teamNumber) / (float)maxAxisValue);
        }
    }

    /// <summary>
    /// Same drawing from recorded per-character stats; the row index advances with stats.Values, so
    /// the dictionary must not hold more characters than statsGroup has rows.
    /// </summary>
    public void SetStats(Dictionary<string, CharacterStats> stats, long maxValue)
    {
        InitStats();

        long maxAxisValue = ((maxValue / 500) + 1) * 500;
        SetStatsAxisLabel(maxAxisValue);


        int i = 0;
        foreach (CharacterStats data in stats.Values)
        {
            UISlider attack = statsGroup[i].transform.FindChild("AttackSlider").GetComponent<UISlider>();
            UISlider damage = statsGroup[i].transform.FindChild("DamageSlider").GetComponent<UISlider>();
            UISlider heal = statsGroup[i].transform.FindChild("HealSlider").GetComponent<UISlider>();


            UIDirectionManager.StartSliderSmoothValue(attack, 0.0f, data.attack / (float)maxAxisValue);
            UIDirectionManager.StartSliderSmoothValue(damage, 0.0f, data.damage / (float)maxAxisValue);
            UIDirectionManager.StartSliderSmoothValue(heal, 0.0f, data.heal / (float)maxAxisValue);

            i++;
        }
    }

    /// <summary>
    /// Writes evenly spaced tick values with integer division: an axis of 2000 over five labels
    /// gives steps of 2000 / 4 = 500, so 0, 500, 1,000, 1,500, 2,000. An axis of 0, as Init passes
    /// while waiting, makes every label 0.
    /// </summary>
    public void SetStatsAxisLabel(long maxAxisValue)
    {
        for (int i = 0; i < leftLineLabelGroup.Length; ++i)
        {
            UILabel leftLabel = leftLineLabelGroup[i];
            // The format adds group separators and always prints at least one digit, so zero
            // appears as "0" and 1500 as "1,500".
            leftLabel.text = ((maxAxisValue / (leftLineLabelGroup.Length - 1)) * i).ToString("###,##0");

            UILabel rightLabel = rightLineLabelGroup[i];
            rightLabel.text = ((maxAxisValue / (rightLineLabelGroup.Length - 1)) * i).ToString("###,##0");
        }
    }

    /// <summary>
    /// Team-button handler. It finds the active data source by testing fields in a fixed order
    /// (multi-team history, end or draw; single replay; multi replay; live battle; PvP history;
    /// sanctum history) and passes both sides plus the opponent nick to ActionSelectButtonClickPVP,
    /// which flips the view.
    /// </summary>
    public void SelectTeamSelectButton()
    {
        if(multihistoryStats != null || multipvpEndAck != null || multipvpDrawAck != null)
        {
            // Within the multi-team branch multiresult is checked first, then the end ack, then
            // the draw ack; SelectTeamNo picks pair 1, 2 or 3, and any other value draws nothing.
            if(multiresult != null)
            {
                switch(SelectTeamNo)
                {
                    case 1:
                        ActionSelectButtonClickPVP(multihistoryStats.teamStats1, multihistoryStats.opponentStats1, multiresult.opNick);
                        break;

                    case 2:
                        ActionSelectButtonClickPVP(multihistoryStats.teamStats2, multihistoryStats.opponentStats2, multiresult.opNick);
                        break;

                    case 3:
                        ActionSelectButtonClickPVP(multihistoryStats.teamStats3, multihistoryStats.opponentStats3, multiresult.opNick);
                        break;
                }
            }
            else if(multipvpEndAck != null)
            {
                switch (SelectTeamNo)
                {
                    case 1:
                        ActionSelectButtonClickPVP(multipvpEndAck.teamStats1, multipvpEndAck.opponentStats1, MultiPVPReadyPanel.selectPVPMember.nick);
                        break;

                    case 2:
                        ActionSelectButtonClickPVP(multipvpEndAck.teamStats2, multipvpEndAck.opponentStats2, MultiPVPReadyPanel.selectPVPMember.nick);
                        break;

                    case 3:
                        ActionSelectButtonClickPVP(multipvpEndAck.teamStats3, multipvpEndAck.opponentStats3, MultiPVPReadyPanel.selectPVPMember.nick);
                        break;
                }
            }
            else if (multipvpDrawAck != null)
            {
                switch (SelectTeamNo)
                {
                    case 1:
                        ActionSelectButtonClickPVP(multipvpDrawAck.teamStats1, multipvpDrawAck.opponentStats1, MultiPVPReadyPanel.selectPVPMember.nick);
                        break;

                    case 2:
                        ActionSelectButtonClickPVP(multipvpDrawAck.teamStats2, multipvpDrawAck.opponentStats2, MultiPVPReadyPanel.selectPVPMember.nick);
                        break;

                    case 3:
                        ActionSelectButtonClickPVP(multipvpDrawAck.teamStats3, multipvpDrawAck.opponentStats3, MultiPVPReadyPanel.selectPVPMember.nick);
                        break;
                }
            }
        }
        else if(replayData != null && replayData.singleAck != null)
        {
            // A single replay holds one team, so stats[0] is used regardless of SelectTeamNo.
            ActionSelectButtonClickPVP(replayData.stats[0].atk, replayData.stats[0].def, replayData.info["def"].nick);
        }
        else if (replayData != null && replayData.multiAck != null)
        {
            // Multi replay: team n reads stats[n - 1], while the nick stays the one defender name
            // from info["def"].
            switch (SelectTeamNo)
            {
                case 1:
                    ActionSelectButtonClickPVP(replayData.stats[0].atk, replayData.stats[0].def, replayData.info["def"].nick);
                    break;

                case 2:
                    ActionSelectButtonClickPVP(replayData.stats[1].atk, replayData.stats[1].def, replayData.info["def"].nick);
                    break;

                case 3:
                    ActionSelectButtonClickPVP(replayData.stats[2].atk, replayData.stats[2].def, replayData.info["def"].nick);
                    break;
            }
        }
        else if (result == null && sanctumHistoryAck == null)
        {
            // Reached only with no stored result or sanctum history, which is the live
            // after-battle case; the opponent comes from GamedataManager according to the last
            // selected dungeon type.
            if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.PVP)
            {
                ActionSelectButtonClickPVP(Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData(), PVPReadyPanel.selectPVPMember.nick);
            }
            else if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == (int)DUNGEON_TYPE.SPIRIT_SANCTUM)
            {
                string nick = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.nick;
                Opponent opponentInfo = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.teams;
                ActionSelectButtonClickPVP(opponentInfo, nick);
            }
        }
        else if (result != null)
        {
            // Reads historyStats, which PvPHistoryStatsAck sets only after a successful reply.
            ActionSelectButtonClickPVP(historyStats.teamStats, historyStats.opponentStats, result.opNick);
        }
        else if (sanctumHistoryAck != null)
        {
            ActionSelectButtonClickPVP(sanctumHistoryAck.teamStats, sanctumHistoryAck.opponentStats, sanctumopponentNick);
        }
    }

    /// <summary>
    /// Live-battle toggle. Both sides are scaled by the larger of their two maxima so bars stay
    /// comparable when flipping: own maximum 1200 and enemy maximum 1800 give 1800 for both, which
    /// SetStats rounds to a 2000 axis.
    /// </summary>
    void ActionSelectButtonClickPVP(Opponent OpponentInfo, string nick)
    {
        long tempStatValue = 0;

        List<int> characterList = new List<int>();
        foreach (Opponent.Character data in OpponentInfo.slots)
        {
            characterList.Add(data.charGrp);
        }

        // Enemy totals are read under team number 2 and own totals under team number 1.
        long enemyStat = GetMaxValue(characterList.ToArray(), 2);
        long myStat = GetMaxValue(Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList(), 1);

        tempStatValue = enemyStat <= myStat ? myStat : enemyStat;

        // MY means own side is on screen, so the press switches to the opposing side and the
        // button relabels to offer own side back; ENEMY does the reverse. Each case sets title,
        // button sprite, label text and colours, then bars and cards.
        switch (curTeamValue)
        {
            case TEAM.MY:
                curTeamValue = TEAM.ENEMY;
                titleLabel.text = nick + " " + TableManager.ParseUICode("Battle_Stats_7");

                teamSelectButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_dg_green";
                teamSelectButton.GetComponent<UIButton>().normalSprite = "button_dg_green";

                // For replays the attacker's nick stands for own side, because the local player's
                // nick may not belong to either team.
                if (replayData != null)
                {
                    teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = replayData.info["atk"].nick + " " + TableManager.ParseUICode("Battle_Stats_7");
                }
                else
                {
                    teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Singleton<GameManager>.instance.NetdataManager.GetNickName() + " " + TableManager.ParseUICode("Battle_Stats_7");
                }
                
                teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(0.8352941f, 1, 0.1647059f);
                teamSelectButton.transform.FindChild("PointIcon").GetComponent<UISprite>().color = Variable.GetColor(0.8352941f, 1, 0.1647059f);

                // Opponent bars use team number 2 and the cards come from the same
                // OpponentInfo.slots, so rows and cards share one order.
                SetStats(characterList.ToArray(), 2, tempStatValue);
                SetCharacterGroup(OpponentInfo.slots);
                break;

            case TEAM.ENEMY:
                curTeamValue = TEAM.MY;
                if (replayData != null)
                {
                    titleLabel.text = replayData.info["atk"].nick + " " + TableManager.ParseUICode("Battle_Stats_7");
                }
                else
                {
                    titleLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName() + " " + TableManager.ParseUICode("Battle_Stats_7");
                }

                teamSelectButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_dg_red";
                teamSelectButton.GetComponent<UIButton>().normalSprite = "button_dg_red";

                teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = nick + " " + TableManager.ParseUICode("Battle_Stats_7");
                teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(1, 0.6156863f, 0.1647059f);
                teamSelectButton.transform.FindChild("PointIcon").GetComponent<UISprite>().color = Variable.GetColor(1, 0.6156863f, 0.1647059f);

                // Own bars come from GetSelectCharacterList while the cards come from
                // GetSelectLDCharacterDATAList; the two lists must list characters in the same
                // order for rows and cards to match.
                SetStats(Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList(), 1, tempStatValue);
                SetCharacterGroup(Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList());
                break;
        }
    }

    /// <summary>
    /// Same flip for recorded stats, using the larger of the two sides' maxima as the shared scale
    /// for both views.
    /// </summary>
    void ActionSelectButtonClickPVP(Dictionary<string, WELVAVEX.CharacterStats> teamStats, Dictionary<string, WELVAVEX.CharacterStats> opponentStats, string nick)
    {
        long enemyStat = GetMaxValue(opponentStats);
        long myStat = GetMaxValue(teamStats);

        long tempStatValue = myStat <= enemyStat ? enemyStat : myStat;

        switch (curTeamValue)
        {
            case TEAM.MY:
                curTeamValue = TEAM.ENEMY;
                titleLabel.text = nick + " " + TableManager.ParseUICode("Battle_Stats_7");

                teamSelectButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_dg_green";
                teamSelectButton.GetComponent<UIButton>().normalSprite = "button_dg_green";
                if (replayData != null)
                {
                    teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = replayData.info["atk"].nick + " " + TableManager.ParseUICode("Battle_Stats_7");
                }
                else
                {
                    teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Singleton<GameManager>.instance.NetdataManager.GetNickName() + " " + TableManager.ParseUICode("Battle_Stats_7");
                }
                
                teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(0.8352941f, 1, 0.1647059f);
                teamSelectButton.transform.FindChild("PointIcon").GetComponent<UISprite>().color = Variable.GetColor(0.8352941f, 1, 0.1647059f);

                // SetStats and SetCharacterGroup both walk opponentStats.Values, so bar row i and
                // card i describe the same character.
                SetStats(opponentStats, tempStatValue);
                SetCharacterGroup(opponentStats);
                break;

            case TEAM.ENEMY:
                curTeamValue = TEAM.MY;
                if (replayData != null)
                {
                    titleLabel.text = replayData.info["atk"].nick + " " + TableManager.ParseUICode("Battle_Stats_7");
                }
                else
                {
                    titleLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName() + " " + TableManager.ParseUICode("Battle_Stats_7");
                }

                teamSelectButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_dg_red";
                teamSelectButton.GetComponent<UIButton>().normalSprite = "button_dg_red";

                teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = nick + " " + TableManager.ParseUICode("Battle_Stats_7");
                teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(1, 0.6156863f, 0.1647059f);
                teamSelectButton.transform.FindChild("PointIcon").GetComponent<UISprite>().color = Variable.GetColor(1, 0.6156863f, 0.1647059f);

                SetStats(teamStats, tempStatValue);
                SetCharacterGroup(teamStats);
                break;
        }
    }

 


    /// <summary>
    /// Escape closes the panel the same way the close button does.
    /// </summary>
    public override void OnEscape()
    {
        CloseClick();
    }

    /// <summary>
    /// Largest of attack dealt, damage taken and healing over all listed characters of one team
    /// number; an empty list gives 0, which SetStats turns into a 500 axis. Totals (800, 1200, 300)
    /// and (1000, 400, 50) give 1200.
    /// </summary>
    long GetMaxValue(int[] charGidList, int teamNumber)
    {
        long maxValue = 0;

        for (int i = 0; i < charGidList.Length; ++i)
        {
            if (maxValue < Singleton<GameManager>.instance.GamedataManager.GetTotalAttackDamegeDic(charGidList[i], teamNumber))
            {
                maxValue = (long)Singleton<GameManager>.instance.GamedataManager.GetTotalAttackDamegeDic(charGidList[i], teamNumber);
            }

            if (maxValue < Singleton<GameManager>.instance.GamedataManager.GetTotalTakeDamageDic(charGidList[i], teamNumber))
            {
                maxValue = (long)Singleton<GameManager>.instance.GamedataManager.GetTotalTakeDamageDic(charGidList[i], teamNumber);
            }

            if (maxValue < Singleton<GameManager>.instance.GamedataManager.GetTotalHealDic(charGidList[i], teamNumber))
            {
                maxValue = (long)Singleton<GameManager>.instance.GamedataManager.GetTotalHealDic(charGidList[i], teamNumber);
            }
        }

        return maxValue;
    }

    /// <summary>
    /// Same maximum over recorded stats: the largest attack, damage or heal value of any character,
    /// or 0 for an empty dictionary.
    /// </summary>
    long GetMaxValue(Dictionary<string, CharacterStats> stats)
    {
        long maxValue = 0;

        foreach (CharacterStats data in stats.Values)
        {
            if (maxValue < data.attack)
            {
                maxValue = data.attack;
            }

            if (maxValue < data.damage)
            {
                maxValue = data.damage;
            }

            if (maxValue < data.heal)
            {
                maxValue = data.heal;
            }
        }

        return maxValue;
    }

    /// <summary>
    /// Arrow handler for the previous team, wrapping 1 to 3. It resets the view to own side with
    /// the button offering the opponent, so the next team-button press again goes to the opposing
    /// side, then redraws through UpdateMultiPVP.
    /// </summary>
    public void SelectLeftTeam()
    {
        SelectTeamNo -= 1;

        if (SelectTeamNo < 1)
        {
            SelectTeamNo = 3;
        }

        curTeamValue = TEAM.MY;
        titleLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName() + " " + TableManager.ParseUICode("Battle_Stats_7");

        teamSelectButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_dg_red";
        teamSelectButton.GetComponent<UIButton>().normalSprite = "button_dg_red";

        // The opponent nick comes from the history result when there is one, otherwise from the
        // member chosen in MultiPVPReadyPanel.
        if (multiresult != null)
        {
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = multiresult.opNick + " " + TableManager.ParseUICode("Battle_Stats_7");
        }
        else
        {
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = MultiPVPReadyPanel.selectPVPMember.nick + " " + TableManager.ParseUICode("Battle_Stats_7");
        }
        
        teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(1, 0.6156863f, 0.1647059f);
        teamSelectButton.transform.FindChild("PointIcon").GetComponent<UISprite>().color = Variable.GetColor(1, 0.6156863f, 0.1647059f);

        UpdateMultiPVP();
    }

    /// <summary>
    /// Arrow handler for the next team, wrapping 3 to 1, with the same reset to own side as
    /// SelectLeftTeam.
    /// </summary>
    public void SelectRightTeam()
    {
        SelectTeamNo += 1;
        if (SelectTeamNo > 3)
        {
            SelectTeamNo = 1;
        }

        curTeamValue = TEAM.MY;
        titleLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName() + " " + TableManager.ParseUICode("Battle_Stats_7");

        teamSelectButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_dg_red";
        teamSelectButton.GetComponent<UIButton>().normalSprite = "button_dg_red";
        
        if (multiresult != null)
        {
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = multiresult.opNick + " " + TableManager.ParseUICode("Battle_Stats_7");
        }
        else
        {
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = MultiPVPReadyPanel.selectPVPMember.nick + " " + TableManager.ParseUICode("Battle_Stats_7");
        }
        
        teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(1, 0.6156863f, 0.1647059f);
        teamSelectButton.transform.FindChild("PointIcon").GetComponent<UISprite>().color = Variable.GetColor(1, 0.6156863f, 0.1647059f);

        UpdateMultiPVP();
    }

    /// <summary>
    /// Draws own side of team SelectTeamNo from the first non-null source, in the order history
    /// stats, end ack, draw ack, multi replay; while a history reply is still pending none is set,
    /// so only the labels change.
    /// </summary>
    void UpdateMultiPVP()
    {
        switch (SelectTeamNo)
        {
            case 1:
                if (multihistoryStats != null)
                {
                    SetCharacterGroup(multihistoryStats.teamStats1);
                    SetStats(multihistoryStats.teamStats1, GetMaxValue(multihistoryStats.teamStats1));
                }
                else if (multipvpEndAck != null)
                {
                    SetCharacterGroup(multipvpEndAck.teamStats1);
                    SetStats(multipvpEndAck.teamStats1, GetMaxValue(multipvpEndAck.teamStats1));
                }
                else if (multipvpDrawAck != null)
                {
                    SetCharacterGroup(multipvpDrawAck.teamStats1);
                    SetStats(multipvpDrawAck.teamStats1, GetMaxValue(multipvpDrawAck.teamStats1));
                }
                else if (replayData != null && replayData.multiAck != null)
                {
                    // Replay teams are zero-based in stats, so team 1 reads stats[0], team 2
                    // stats[1] and team 3 stats[2].
                    SetCharacterGroup(replayData.stats[0].atk);
                    SetStats(replayData.stats[0].atk, GetMaxValue(replayData.stats[0].atk));
                }
                break;

            case 2:
                if (multihistoryStats != null)
                {
                    SetCharacterGroup(multihistoryStats.teamStats2);
                    SetStats(multihistoryStats.teamStats2, GetMaxValue(multihistoryStats.teamStats2));
                }
                else if (multipvpEndAck != null)
                {
                    SetCharacterGroup(multipvpEndAck.teamStats2);
                    SetStats(multipvpEndAck.teamStats2, GetMaxValue(multipvpEndAck.teamStats2));
                }
                else if (multipvpDrawAck != null)
                {
                    SetCharacterGroup(multipvpDrawAck.teamStats2);
                    SetStats(multipvpDrawAck.teamStats2, GetMaxValue(multipvpDrawAck.teamStats2));
                }
                else if (replayData != null && replayData.multiAck != null)
                {
                    SetCharacterGroup(replayData.stats[1].atk);
                    SetStats(replayData.stats[1].atk, GetMaxValue(replayData.stats[1].atk));
                }
                break;

            case 3:
                if (multihistoryStats != null)
                {
                    SetCharacterGroup(multihistoryStats.teamStats3);
                    SetStats(multihistoryStats.teamStats3, GetMaxValue(multihistoryStats.teamStats3));
                }
                else if (multipvpEndAck != null)
                {
                    SetCharacterGroup(multipvpEndAck.teamStats3);
                    SetStats(multipvpEndAck.teamStats3, GetMaxValue(multipvpEndAck.teamStats3));
                }
                else if (multipvpDrawAck != null)
                {
                    SetCharacterGroup(multipvpDrawAck.teamStats3);
                    SetStats(multipvpDrawAck.teamStats3, GetMaxValue(multipvpDrawAck.teamStats3));
                }
                else if (replayData != null && replayData.multiAck != null)
                {
                    SetCharacterGroup(replayData.stats[2].atk);
                    SetStats(replayData.stats[2].atk, GetMaxValue(replayData.stats[2].atk));
                }
                break;
        }

        UpdateMultiPVPLabel();
    }

    /// <summary>
    /// Fills titles and attribute texts for the current team and its neighbours with wrap-around:
    /// current team 1 gives left 3 and right 2. Each team's attribute set is a bit value read from
    /// the fixed-table key TEAMPVP_TEAM&lt;n&gt;_ATTRIBUTE and turned into names by
    /// Util.GetAttributeStrings.
    /// </summary>
    void UpdateMultiPVPLabel()
    {
        int CurrentTeamNo = SelectTeamNo;
        CurrentTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), new object[] { CurrentTeamNo.ToString() });

        int CurrentAttribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + CurrentTeamNo.ToString() + "_ATTRIBUTE").Value;
        string CurrentAttributeString = string.Empty;
        string[] CurrentAttributeStrings = Util.GetAttributeStrings(CurrentAttribute);

        // Joins the names with "/" and no trailing separator: names A, B, C give "A/B/C".
        for (int i = 0; i < CurrentAttributeStrings.Length; i++)
        {
            if (i == CurrentAttributeStrings.Length - 1)
            {
                CurrentAttributeString = CurrentAttributeString + CurrentAttributeStrings[i];
            }
            else
            {
                CurrentAttributeString = CurrentAttributeString + CurrentAttributeStrings[i] + "/";
            }
        }

        // When the value equals every attribute bit, the current label shows the text for code
        // Hall_of_Victory_UI_14 instead of the list; the neighbour labels have no such check.
        if (CurrentAttribute == Util.GetAllAttributeBit())
        {
            CurrentAttributeLabel.text = TableManager.ParseUICode("Hall_of_Victory_UI_14");
        }
        else
        {
            CurrentAttributeLabel.text = CurrentAttributeString;
        }


        int LeftTeamNo = CurrentTeamNo - 1;
        if (LeftTeamNo < 1)
        {
            LeftTeamNo = 3;
        }

        int LeftAttribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + LeftTeamNo.ToString() + "_ATTRIBUTE").Value;
        string LeftAttributeString = string.Empty;
        string[] LeftAttributeStrings = Util.GetAttributeStrings(LeftAttribute);

        // Neighbour labels break the line after the first name: A, B, C give "A/", a newline, then
        // "B/C".
        for (int i = 0; i < LeftAttributeStrings.Length; i++)
        {
            if (i == 0)
            {
                LeftAttributeString = LeftAttributeString + LeftAttributeStrings[i] + "/" + "\n";
            }
            else if (i == LeftAttributeStrings.Length - 1)
            {
                LeftAttributeString = LeftAttributeString + LeftAttributeStrings[i];
            }
            else
            {
                LeftAttributeString = LeftAttributeString + LeftAttributeStrings[i] + "/";
            }
        }

        LeftTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), new object[] { LeftTeamNo.ToString() });
        LeftAttributeLabel.text = LeftAttributeString;
 

        int RightTeamNo = CurrentTeamNo + 1;
        if (RightTeamNo > 3)
        {
            RightTeamNo = 1;
        }

        int RightAttribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + RightTeamNo.ToString() + "_ATTRIBUTE").Value;
        string RightAttributeString = string.Empty;
        string[] RightAttributeStrings = Util.GetAttributeStrings(RightAttribute);

        // Same joining as the left label, applied to the next team's attribute names.
        for (int i = 0; i < RightAttributeStrings.Length; i++)
        {
            if (i == 0)
            {
                RightAttributeString = RightAttributeString + RightAttributeStrings[i] + "/" + "\n";
            }
            else if (i == RightAttributeStrings.Length - 1)
            {
                RightAttributeString = RightAttributeString + RightAttributeStrings[i];
            }
            else
            {
                RightAttributeString = RightAttributeString + RightAttributeStrings[i] + "/";
            }
        }

        RightTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), new object[] { RightTeamNo.ToString() });
        RightAttributeLabel.text = RightAttributeString;
    }
}
