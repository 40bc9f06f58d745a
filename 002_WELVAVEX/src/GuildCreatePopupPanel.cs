/*
 * Popup for founding a guild, paid in currency type 1. ShowPanel shows the price from the
 * GUILD_OPEN_PRICE table value, OnSubmit trims the typed name, and SelectCreate checks the name
 * and balance before sending a clan-open request. That reply updates the local clan record and
 * balance and then requests full clan info. The second reply stores the clan, joins guild chat and
 * replaces the creation page with the guild main panel. Rejected names are replaced by a hint text
 * that a 2-second timer clears again.
 */
using UnityEngine;
using WELVAVEX;

public class GuildCreatePopupPanel : BasePanel
{
    public UILabel message;
    public UIInput input;
    public UIButton createButton;
    public UILabel price;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        ShowPanel();
    }

    public override void OnEscape()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_CREATE_POPUP_PANEL);
    }

    private void ShowPanel()
    {
        // The price is formatted with no decimals, so 500.0 shows as "500".
        message.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Guild_UI_12", false), TableManager.GetFixCByParameter("GUILD_OPEN_PRICE").Value.ToString("0"));
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(price, 1, (int)TableManager.GetFixCByParameter("GUILD_OPEN_PRICE").Value, 0L, false);
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_CREATE_POPUP_PANEL);
    }

    public void OnSubmit()
    {
        // Names longer than GUILD_MAX_NAME_LEN are cut to that length; with a limit of 8, a
        // 12-character name keeps its first 8 characters.
        if(input.value.Length >  (int)TableManager.GetFixCByParameter("GUILD_MAX_NAME_LEN").Value)
        {
            input.value = input.value.Substring(0, (int)TableManager.GetFixCByParameter("GUILD_MAX_NAME_LEN").Value);
        }        
    }

    public void SelectCreate()
    {
        // An empty name is never sent; the hint text Guild_UI_40 is shown in the field instead.
        if (input.value.Length == 0)
        {
            // 뭔가 글자는 넣어줘야 한다.
            input.validation = UIInput.Validation.None;    // 초기화 않하면 문자열 표시가 안된다.
            input.value = TableManager.ParseUICode("Guild_UI_40", true);
            input.validation = UIInput.Validation.Character;

            // 잠시 후 다시 초기화
            Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
            {
                // The panel may be destroyed during the 2 seconds, in which case the callback does
                // nothing.
                if (bDestroy)
                    return;

                input.validation = UIInput.Validation.None;
                input.value = string.Empty;
                input.validation = UIInput.Validation.Character;
            }, "GuildCreateSelectCreate", 2f, false, false);

            return;
        }

        // 내가 가진 몰라가 생성 비용보다 크면 진행, 작으면 몰라상점 가기
        if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(1, (int)TableManager.GetFixCByParameter("GUILD_OPEN_PRICE").Value, 0L))
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(1, 0L), Util.GetCurrencyName(1, 0L) }, () => { Util.ShowCurrencyShop(1); }, null, true);
        }
        else if (TableManager.IsErrorLengthByApply(input.value, TableManager.TABLE_CODE_CHECK_APPLY.GUILD_NAME))
        {
            // 글자수가 제한 이상 넘는다.
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Guild_Letter_Count", null, null, null, true);

            // 뭔가 글자는 넣어줘야 한다.
            input.validation = UIInput.Validation.None;    // 초기화 않하면 문자열 표시가 안된다.
            input.value = TableManager.ParseUICode("Guild_UI_40", true);
            input.validation = UIInput.Validation.Character;

            // 잠시 후 다시 초기화
            Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
            {
                if (bDestroy)
                    return;

                input.validation = UIInput.Validation.None;
                input.value = string.Empty;
                input.validation = UIInput.Validation.Character;
            }, "GuildCreateSelectCreate", 2f, false, false);
        }
        else if (TableManager.IsProhibitByApply(input.value, TableManager.TABLE_CODE_CHECK_APPLY.GUILD_NAME))
        {
            // Noun과 비교하여 Bad_Word가 있는지 확인한다.

            // 뭔가 글자는 넣어줘야 한다.
            input.validation = UIInput.Validation.None;    // 초기화 않하면 문자열 표시가 안된다.
            // Prohibited names get only the hint and the timed reset, with no popup.
            input.value = TableManager.ParseUICode("Guild_UI_40", true);
            input.validation = UIInput.Validation.Character;

            // 잠시 후 다시 초기화
            Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
            {
                if (bDestroy)
                    return;

                input.validation = UIInput.Validation.None;
                input.value = string.Empty;
                input.validation = UIInput.Validation.Character;
            }, "GuildCreateSelectCreate", 2f, false, false);
        }
        else
        {
            // The request carries the name, the Guild_UI_19 text as the default intro and
            // approval-based joining; OpenClanAck handles the reply.
            WELVAVEX.EFClanOpen.Req req = new WELVAVEX.EFClanOpen.Req();
            req.name = input.value;
            req.intro = TableManager.ParseUICode("Guild_UI_19", true);
            req.joinType = (short)NotificationStructs.JOIN_TYPE.APPROVE;
            req.SetCallBack(OpenClanAck);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, true);

            // Disabling the button for 2 seconds keeps repeated taps from sending more open
            // requests within that time.
            createButton.isEnabled = false;

            // 잠시 후에 다시 enable 시킨다.
            Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
            {
                if (bDestroy)
                    return;

                // Also skips re-enabling if the button reference is gone.
                if(createButton == null)
                    return;

                createButton.isEnabled = true;
            }, "GuildCreateCreateBtnEnable", 2f, false, false);

        }
    }

    void OpenClanAck(string data)
    {
        WELVAVEX.EFClanOpen.Ack ack = NJson.Decode<WELVAVEX.EFClanOpen.Ack>(data);

        // clan에 대한 정보가 없기에, NetdataManager clan정보에 대해서 약식으로나마 채워주도록 하자.
        Singleton<GameManager>.instance.NetdataManager.GetJoinClan().name = ack.name;
        // Only the name, gid and leader grade are filled here; the full record arrives in
        // GetClanInfoAck.
        Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid = ack.clanGid;
        Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade = (short)NotificationStructs.GUILD_RANK.LEADER;

        // 길드 생성 비용에 대해서 몰라 차감.
        Singleton<GameManager>.instance.NetdataManager.SetCurrency(1, ack.remain, 0L);

        // Requesting the full clan info chains into GetClanInfoAck, which finishes the creation
        // flow.
        WELVAVEX.EFClanInfoGet.Req req = new WELVAVEX.EFClanInfoGet.Req();
        req.clanGid = ack.clanGid;
        req.SetCallBack(GetClanInfoAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    void GetClanInfoAck(string data)
    {
        WELVAVEX.EFClanInfoGet.Ack ack = NJson.Decode<WELVAVEX.EFClanInfoGet.Ack>(data);

        // Clan 정보를 채워주도록 한다.
        Singleton<GameManager>.instance.NetdataManager.SetClan(ack.clan);

        // 길드 채팅 channel 연동 시켜주도록 한다.
        Singleton<GameManager>.instance.ChatManager.ConnectChannel(true);

        // The creation page is taken off the page stack before the guild main panel opens with the
        // clan as its relay data.
        Singleton<GameManager>.instance.UIManager.RemovePagePanelStack(UI_PANEL.GUILD_CREATE_PANEL);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_MAIN_PANEL, new BaseUIRelayData(UI_PANEL.GUILD_MAIN_PANEL, ack.clan));
    }
}
