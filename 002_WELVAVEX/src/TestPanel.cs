/*
 * Starts a test PvP match against a player found by nickname. The popup list offers one type, and
 * SelectOK sends a friend-find request for the typed nick. FriendFindCallback stores the found
 * nick and sends a PvP test request with the friend's uid. PvPTestCallback then sets a fixed
 * dungeon and stage, the player's PvP team and the opponent, and moves to the loading scene. Each
 * step runs only from the previous step's network callback.
 */
using System;
using WELVAVEX;
using TextInterpretor;
using System.Collections.Generic;
using UnityEngine;
using static WELVAVEX.Account.Team;
using static WELVAVEX.Account;

public class TestPanel : BasePanel
{

    /// <summary>
    /// The entries are kept as constants so the same string fills the list in Init and matches the
    /// case in SelectOK's switch.
    /// </summary>
    private struct TYPE
    {
        public const string PVP_SINGLE = "PVP Single";
    }

    public UIPopupList popupList;
    public UIInput input;

    public string currentType;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        popupList.Clear();
        popupList.AddItem(TYPE.PVP_SINGLE);
    }

    public void ChangePopupList(string select)
    {
        // The stored selection decides what SelectOK sends. The input is cleared so a nick typed
        // for one type is not reused for another.
        currentType = select;
        input.value = string.Empty;
    }

    public void SelectOK()
    {
        // Any type other than PVP_SINGLE sends nothing, but the input is still cleared after the
        // switch.
        switch (currentType)
        {
            case TYPE.PVP_SINGLE:
            {
                var sendMsg = new EFFriendFind.Req();
                sendMsg.nick = input.value;
                sendMsg.SetCallBack(FriendFindCallback);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendMsg);
            }
            break;

        }

        input.value = string.Empty;
    }


    void FriendFindCallback(string data)
    {
        var res = NJson.Decode<EFFriendFind.Ack>(data);
        // Only a bFlag of 1 continues the flow. Any other value ends it silently, with no second
        // request.
        if (res.bFlag == 1)
        {
            // The shared selected member is created on first use and otherwise reused, with only
            // its nick overwritten.
            if (PVPReadyPanel.selectPVPMember == null)
                PVPReadyPanel.selectPVPMember = new EFPvPBattleList.Member();
            PVPReadyPanel.selectPVPMember.nick = res.friend.nick;

            var sendMsg = new EFPvPTest.Req();
            sendMsg.opUid = res.friend.uid;
            sendMsg.SetCallBack(PvPTestCallback);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendMsg);
        }
    }

    void PvPTestCallback(string data)
    {
        var res = NJson.Decode<EFPvPTest.Ack>(data);
        Singleton<GameManager>.instance.GamedataManager.SetDungeonMode(1701);
        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1701));
        Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(170101));

        RowDataContainer.StageInfo.DataSegment curStageInfo = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

        List<int> charIDList = new List<int>();
        // Builds the team from PvP team slots whose charGrp resolves to an owned character. Slots
        // that don't resolve are skipped, so the list can be shorter than the slot count.
        foreach (WELVAVEX.Account.Team.Character c in Singleton<GameManager>.instance.NetdataManager.GetPVPTeamInfo().slots)
        {
            WELVAVEX.Character myC = Singleton<GameManager>.instance.NetdataManager.GetCharacter(c.charGrp);
            if (myC != null)
                charIDList.Add(myC.charGrp);
        }

        Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(charIDList.ToArray(), curStageInfo.StageID.ToString(), true);
        Singleton<GameManager>.instance.GamedataManager.SetGameKey(-1);
        Singleton<GameManager>.instance.GamedataManager.GameReady();

        Singleton<GameManager>.instance.GamedataManager.SetPvpVersusData(res.opponent);
        Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, curStageInfo.Stage_Resource, UI_PANEL.BASE_GAME_PANEL, GameLoadingPanel.LoadType.TYPE_GAME);
        Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.TEST_PANEL);
    }
}
