/*
 * Shows the PvP opponent list. Init makes sure the player has a defence team, fetches or reuses up
 * to four opponents, fills the timer labels once and starts a coroutine that refreshes them every
 * second. The opponent list is kept in the static pvpBattleList, so it outlives the panel and is
 * shared by SelectPVPList, SelectRefresh and the timers. Each list request carries a type: 1 when
 * the panel opens, 2 for a free refresh, 3 for a paid one. Replies go to EFPvPBattleListAck, which
 * retries a flag-1 reply twice before showing an empty-list message.
 */
using WELVAVEX;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using TextInterpretor;
using UnityEngine;

public class PVPBattleListPanel : BasePanel
{
    public UILabel refreshLabel;
    public UILabel timeLabel;
    public PVPMyGroup myTeam;
    /// <summary>
    /// Four opponent slots; only indices 0–3 are ever filled, matching OTHER_TEAM_COUNT.
    /// </summary>
    public PVPListGroup[] otherTeam = new PVPListGroup[4];
    public GameObject recordButton;
    /// <summary>
    /// Static, so the last received list survives closing the panel. A flag of 1 marks it unusable
    /// and forces a new request on the next open.
    /// </summary>
    public static EFPvPBattleList.Ack pvpBattleList;
    public const int OTHER_TEAM_COUNT = 4;
    /// <summary>
    /// Counts consecutive flag-1 replies so that retrying stops at two.
    /// </summary>
    private int battleListRetryCount;

    /// <summary>
    /// Adds the "new" marker to the record button when the PvP data's rewards count is above zero.
    /// </summary>
    public void CheckPVPNewLable()
    {
        if (Singleton<GameManager>.instance.NetdataManager.GetPvP().rewards > 0)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(this.recordButton, 0.8f, -30f, 30f, 0, false);
        }
    }

    /// <summary>
    /// Order: the defence-team check runs first, then the list is shown or requested, and the timer
    /// labels are filled once so they are not blank before the first coroutine tick.
    /// </summary>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        this.SetDefaultPVPTeam();
        this.ShowPanel();
        this.UpdatePVPTime();
        base.StartCoroutine("UpdatePerSecond");
    }

    /// <summary>
    /// Stores the team returned by the server and redraws myTeam from it.
    /// </summary>
    private void PvPDefendTeamSetAck(string data)
    {
        EFPvPDefendTeamSet.Ack ack = NJson.Decode<EFPvPDefendTeamSet.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetPVPTeamInfo(ack.team);
        this.myTeam.Set();
    }

    /// <summary>
    /// The reply is stored in the static field before the flag is checked, so even a failed reply
    /// replaces the cached list and makes a later open request again.
    /// </summary>
    private void EFPvPBattleListAck(string data)
    {
        pvpBattleList = NJson.Decode<EFPvPBattleList.Ack>(data);
        if (pvpBattleList.flag == 1)
        {
            // Trace: the first flag-1 reply sets the count to 1 and resends, and the second sets
            // it to 2 and resends. The third finds 2, resets it and shows "__pvp_empty", so there
            // are three requests in all. Each retry reuses the type echoed in the reply.
            if (this.battleListRetryCount == 2)
            {
                this.battleListRetryCount = 0;
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__pvp_empty", null, null, null, true);
            }
            else
            {
                this.battleListRetryCount++;
                EFPvPBattleList.Req req = new EFPvPBattleList.Req();
                req.type = pvpBattleList.type;
                req.SetCallBack(new Action<string>(this.EFPvPBattleListAck));
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
            }
        }
        else
        {
            // On success: reset the retry count, copy the PvP points, show at most four members
            // and update the asset info.
            this.battleListRetryCount = 0;
            Singleton<GameManager>.instance.NetdataManager.GetPvP().points = pvpBattleList.points;
            for (int i = 0; i < pvpBattleList.members.Count; i++)
            {
                if (i >= 4)
                {
                    break;
                }
                this.otherTeam[i].gameObject.SetActive(true);
                this.otherTeam[i].Set(pvpBattleList.members[i], i);
            }
            Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(pvpBattleList.asset, true);
        }
    }

    /// <summary>
    /// Runs only when the defence team has no slots. It builds a team from the account's last-used
    /// team, computing each character's evolution group, grade and verify stats, and sends it for
    /// the first stage of dungeon 0x6a5. PvPDefendTeamSetAck handles the reply.
    /// </summary>
    private void SetDefaultPVPTeam()
    {
        if (Singleton<GameManager>.instance.NetdataManager.GetPVPTeamInfo().slots.Count == 0)
        {
            EFPvPDefendTeamSet.Req req = new EFPvPDefendTeamSet.Req();
            req.SetCallBack(new Action<string>(this.PvPDefendTeamSetAck));
            req.stageIdx = TableManager.GetStageInfoByDungeonID(0x6a5L)[0].StageID;
            WELVAVEX.Account.Team accLastTeamInfo = Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo();
            foreach (WELVAVEX.Account.Team.Character character in accLastTeamInfo.slots)
            {
                GameStart.Req.Team.Character item = new GameStart.Req.Team.Character();
                WELVAVEX.Character character2 = Singleton<GameManager>.instance.NetdataManager.GetCharacter(character.charGrp);
                LDCharacterProperty property = new LDCharacterProperty(character2.charGrp, character2.grade, character2.costume.id);
                item.charGrp = property.Evolution_Group_Index;
                item.grade = property.Evolution_Grade;
                // Also copies the character's current costume onto the last-team slot entry
                // itself.
                character.costume = character2.costume;
                LDPawnStatInfo army = CharacterGenerator.GenerateStatInfo(property, character2, 0);
                item.stats.AddRange(Util.GetCharacterVerifyStat(character2, property, army));
                req.team.slots.Add(item);
            }
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
    }

    public void SelectHelp()
    {
        Singleton<GameManager>.instance.UIManager.ShowHelpPopup(14, null);
    }

    /// <summary>
    /// The list button's name is the member index "0"–"3"; that member is stored for PVPReadyPanel
    /// before the panel opens.
    /// </summary>
    public void SelectPVPList(GameObject go)
    {
        PVPReadyPanel.selectPVPMember = pvpBattleList.members[int.Parse(go.name)];
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_READY_PANEL, null);
    }

    public void SelectRankReward()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_RANK_REWARD_PANEL, new BaseUIRelayData(UI_PANEL.PVP_RANK_REWARD_PANEL, WELVAVEX.EFTopRankerList.RankType.ePVP_SINGLE_MODE));
    }

    public void SelectRecord()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_RECORD_PANEL, new BaseUIRelayData(UI_PANEL.PVP_RECORD_PANEL, WELVAVEX.EFTopRankerList.RankType.ePVP_SINGLE_MODE));
        Singleton<GameManager>.instance.UIManager.RemoveNewObj(this.recordButton);
    }

    /// <summary>
    /// Does nothing until a list exists. Once the next-refresh time has passed, it requests a free
    /// refresh (type 2). Otherwise it offers a paid refresh priced by the first category-30 goods
    /// entry, showing the time left; for example, 3 min 20 s left passes 3 and 20.
    /// </summary>
    public void SelectRefresh()
    {
        if (pvpBattleList != null)
        {
            TimeSpan span = (TimeSpan) (pvpBattleList.next - Singleton<GameManager>.instance.NetdataManager.GetServerTime());
            if (span.TotalSeconds < 0.0)
            {
                this.UpdateOtherTeam(2);
            }
            else
            {
                Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("PVP_List_Refresh_Cash", TableManager.GetGoodsByCategory(30)[0].Currency, TableManager.GetGoodsByCategory(30)[0].Price_Min, new object[] { span.Minutes, span.Seconds, TableManager.GetGoodsByCategory(30)[0].Price_Min }, () => {
                    // If currency 2 cannot cover Price_Min, the player is offered the currency
                    // shop instead; otherwise a paid refresh (type 3) is requested.
                    if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(2, TableManager.GetGoodsByCategory(30)[0].Price_Min, 0L))
                    {
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(2, 0L), Util.GetCurrencyName(2, 0L) }, () => {
                            Util.ShowCurrencyShop(2);
                        }, null, true);
                    }
                    else
                    {
                        this.UpdateOtherTeam(3);
                    }
                }, null, true);
            }
        }
    }

    public void SelectShop()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_PANEL, new BaseUIRelayData(UI_PANEL.SHOP_PANEL, 9));
    }

    public void SelectTeam()
    {
        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(0x6a5L));
        Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(170101L));
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL, null);
    }

    /// <summary>
    /// Clears any previously selected opponent before requesting or reusing the list with type 1.
    /// </summary>
    private void ShowPanel()
    {
        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(0x6a5L));
        PVPReadyPanel.selectPVPMember = null;
        this.UpdateOtherTeam(1);
    }

    /// <summary>
    /// Type 1 is the open-panel request. It reuses the cached list and contacts the server only
    /// when there is no usable list yet; types 2 and 3 always send a request.
    /// </summary>
    private void UpdateOtherTeam(int type)
    {
        // All four slots are hidden first and re-shown only as members are set, so slots beyond
        // the list's count stay hidden.
        for (int i = 0; i < 4; i++)
        {
            this.otherTeam[i].gameObject.SetActive(false);
        }
        if (pvpBattleList == null || pvpBattleList.flag == 1)
        {
            EFPvPBattleList.Req req = new EFPvPBattleList.Req();
            req.type = type;
            req.SetCallBack(new Action<string>(this.EFPvPBattleListAck));
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
        else if ((type == 2) || (type == 3))
        {
            EFPvPBattleList.Req req2 = new EFPvPBattleList.Req();
            req2.type = type;
            req2.SetCallBack(new Action<string>(this.EFPvPBattleListAck));
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req2, false);
        }
        else
        {
            for (int j = 0; j < pvpBattleList.members.Count; j++)
            {
                if (j >= 4)
                {
                    break;
                }
                this.otherTeam[j].gameObject.SetActive(true);
                this.otherTeam[j].Set(pvpBattleList.members[j], j);
            }
        }
        // The reward marker is rechecked on every call, whichever branch ran.
        this.CheckPVPNewLable();
    }

    /// <summary>
    /// Waits one second, updates the labels, then starts a fresh copy of itself by name, which
    /// keeps the per-second loop going.
    /// </summary>
    private IEnumerator UpdatePerSecond()
    {
        yield return new WaitForSeconds(1f);
        this.UpdatePVPTime();
        base.StartCoroutine("UpdatePerSecond");
    }

    private void UpdatePVPTime()
    {
        TimeSpan span = (TimeSpan) (Singleton<GameManager>.instance.NetdataManager.GetPvP().endDate - Singleton<GameManager>.instance.NetdataManager.GetServerTime());
        // Under a full day left, or once the end date has passed, the label shows hours, minutes
        // and seconds with PVP_UI_5; otherwise it shows days, hours and minutes with PVP_UI_4. For
        // example, 1 day 2 h 5 min passes 1, 2 and 5.
        if (span.Days <= 0)
        {
            this.timeLabel.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_5", false), new object[] { span.Hours.ToString(), span.Minutes.ToString(), span.Seconds.ToString() });
        }
        else
        {
            this.timeLabel.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_4", false), new object[] { span.Days.ToString(), span.Hours.ToString(), span.Minutes.ToString() });
        }
        // Appends a notice line when content 10 is usable.
        if (ContentOpenManager.IsUseableContennt(10, false))
        {
            object[] args = new object[0];
            this.timeLabel.text = this.timeLabel.text + LDStringParser.Format(TableManager.ParseUICode("PVP_Notice_UI_01", false), args);
        }
        // Once the next-refresh time has passed, the refresh label shows PVP_UI_41 (the free
        // refresh); otherwise it counts down in minutes and seconds. With no list yet, the label
        // is blank.
        if (pvpBattleList != null)
        {
            span = (TimeSpan) (pvpBattleList.next - Singleton<GameManager>.instance.NetdataManager.GetServerTime());
            if (span.TotalSeconds < 0.0)
            {
                this.refreshLabel.text = TableManager.ParseUICode("PVP_UI_41", true);
            }
            else
            {
                this.refreshLabel.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_42", false), new object[] { span.Minutes.ToString(), span.Seconds.ToString() });
            }
        }
        else
        {
            this.refreshLabel.text = string.Empty;
        }
    }
}
