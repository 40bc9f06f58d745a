/*
 * Lists opponents for multi-team PvP from a server acknowledgement held in a static field, so the
 * last received list outlives any one panel. Init stores the relay data when it is that
 * acknowledgement, totals the player's saved team strength, fills the slots and starts a countdown
 * that updates once a second. A refresh is free once the server's next time has passed and costs
 * diamonds before that. The reply then replaces the static data, rebuilds the slots and raises an
 * "UpdateMultiPVPData" event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiPVPBattleListPanel : BasePanel {

    public UILabel refreshLabel;
    public UILabel TeamStrengthLabel;
    public PVPListGroup[] BattleTeamList;

    /// <summary>
    /// Shared by all instances. SetBattleList and SelectPvp read it without null checks, so it must
    /// hold data before Init reaches them.
    /// </summary>
    public static WELVAVEX.EFMultiPvPBattleList.Ack MultiPVPData;

    static System.Action dismissCallback;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // Any other relay data keeps the previously stored list.
        if (data != null && data.relayValue is WELVAVEX.EFMultiPvPBattleList.Ack)
        {
            MultiPVPData = data.relayValue as WELVAVEX.EFMultiPvPBattleList.Ack;
        }

        SetMyTeamStrength();
        SetBattleList();

        UpdatePVPTime();
        StartCoroutine("UpdatePerSecond");
    }

    void SetMyTeamStrength()
    {
        int teamPoint = 0;
        GameDataManager gameData = Singleton<GameManager>.instance.GamedataManager;
        // Teams 1 to 3 are read from saved preferences keyed by the last selected dungeon's ID
        // followed by the team number. Each entry must parse as an integer, characters that are
        // not found are skipped, and the three team strengths are summed.
        for (int teamIndex = 1; teamIndex < 4; teamIndex++)
        {
            List<WELVAVEX.Character> charList = new List<WELVAVEX.Character>();
            string[] strCharList = gameData.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID + teamIndex.ToString());
            foreach (string strCharGrp in strCharList)
            {
                WELVAVEX.Character pvpStrictTeamCharacter = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(strCharGrp));
                if (pvpStrictTeamCharacter != null)
                {
                    charList.Add(pvpStrictTeamCharacter);
                }
            }
            teamPoint += Util.GetTeamStrength(charList);
        }

        TeamStrengthLabel.text = teamPoint.ToString();

    }

    /// <summary>
    /// Each run waits one second, updates the label and starts a new run by name, so the countdown
    /// continues while the panel's object stays active.
    /// </summary>
    IEnumerator UpdatePerSecond()
    {
        yield return new WaitForSeconds(1);
        UpdatePVPTime();
        StartCoroutine("UpdatePerSecond");
    }


    void UpdatePVPTime()
    {
        if (MultiPVPData != null)
        {
            // Remaining time is the server's next time minus the current server time. Once
            // negative, the free refresh text shows; otherwise the minutes and seconds components
            // show, e.g. 2 min 30 s gives "2" and "30".
            var remainTime = MultiPVPData.next - Singleton<GameManager>.instance.NetdataManager.GetServerTime();

            if (remainTime.TotalSeconds < 0)
            {
                refreshLabel.text = TableManager.ParseUICode("PVP_UI_41");
            }
            else
            {
                refreshLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("PVP_UI_42", false),
                remainTime.Minutes.ToString(), remainTime.Seconds.ToString());
            }
        }
        else
        {
            refreshLabel.text = string.Empty;
        }
    }

    void SetBattleList()
    {
        // Members fill the slots in order and the rest are hidden; the member count must not
        // exceed BattleTeamList.Length.
        for (int i = 0; i < MultiPVPData.members.Count; i++)
        {
            BattleTeamList[i].gameObject.SetActive(true);
            BattleTeamList[i].Set(MultiPVPData.members[i], i);
        }
        for (int i = MultiPVPData.members.Count; i < BattleTeamList.Length; i++)
        {
            BattleTeamList[i].gameObject.SetActive(false);
        }
    }

    public void SelectPvp(GameObject go)
    {
        // The pressed object's name must be the member's index as text, e.g. "0" selects the first
        // member.
        MultiPVPReadyPanel.selectPVPMember = MultiPVPData.members[int.Parse(go.name)];

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MULTI_PVP_READY_PANEL);
    }

    /// <summary>
    /// Network callback: the decoded reply replaces the static list and the slots are rebuilt.
    /// Listeners then get the raw JSON, and asset totals are updated from the reply. The countdown
    /// picks up the new next time on its next tick.
    /// </summary>
    void UpdateMultiPVPData(string data)
    {
        MultiPVPData = NJson.Decode<WELVAVEX.EFMultiPvPBattleList.Ack>(data);
        SetBattleList();
        EventListener.TriggerEvent("UpdateMultiPVPData", data);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(MultiPVPData.asset, true);
    }

    void UpdateOtherTeam(int RefreshType)
    {
        var pvpListReq = new WELVAVEX.EFMultiPvPBattleList.Req();
        pvpListReq.type = RefreshType;
        pvpListReq.SetCallBack(UpdateMultiPVPData);

        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, pvpListReq, true);
    }

    public void SelectRefresh()
    {
        if (MultiPVPData == null)
            return;

        var remainTime = MultiPVPData.next - Singleton<GameManager>.instance.NetdataManager.GetServerTime();

        // An expired countdown gives a free refresh. Otherwise a purchase prompt shows the
        // remaining minutes and seconds and a price, taken from the first goods entry in the
        // refresh category.
        if (remainTime.TotalSeconds < 0)
        {
            UpdateOtherTeam(PVP_BATTLE_LIST_TYPE.NORMAL);
        }
        else
        {
            Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("PVP_List_Refresh_Cash", TableManager.GetGoodsByCategory((int)GoodsType.MatchMakingRefreshCash)[0].Currency, TableManager.GetGoodsByCategory((int)GoodsType.MatchMakingRefreshCash)[0].Price_Min, new object[] { remainTime.Minutes, remainTime.Seconds, TableManager.GetGoodsByCategory((int)GoodsType.MatchMakingRefreshCash)[0].Price_Min }, () =>
            {
                // Diamonds are checked only after the player confirms. Without enough, a message
                // offers the diamond shop; otherwise a paid refresh request is sent.
                if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency((int)GOODS_TYPE.DIA, TableManager.GetGoodsByCategory((int)GoodsType.MatchMakingRefreshCash)[0].Price_Min, 0))
                {
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName((int)GOODS_TYPE.DIA, 0), Util.GetCurrencyName((int)GOODS_TYPE.DIA, 0) },
                    () =>
                        {
                            Util.ShowCurrencyShop((int)GOODS_TYPE.DIA);
                        });
                }
                else
                {
                    UpdateOtherTeam(PVP_BATTLE_LIST_TYPE.DIA);
                }
            }, null, true);
        }
    }

    public override void OnEscape()
    {
        base.OnEscape();
        CloseClick();
    }

}
