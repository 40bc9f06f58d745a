/*
 * Composes a mail to one player. SetReceiver records the nick and shows the icon, and the input
 * counts characters against a limit of 45. SelectSend filters the text, Base64-encodes it and
 * sends it, then shows a confirmation popup and closes when the reply arrives.
 */
using UnityEngine;
using WELVAVEX;

public class MailWritePanel : BasePanel {
    private string ReceiverName;

    public UISprite AccountBGColorSprite;
    public UISprite AccountImage;
    public UILabel NameLabel;
    public UIInput ContextInput;
    public UILabel CountLabel;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        // Updates the counter on every edit.
        ContextInput.onChange.Add(new EventDelegate(OnChange));
    }

    public void OnSubmit()
    {
        // Cuts submitted text to its first 45 characters; for example, 50 characters become 45.
        if (ContextInput.value.Length > 45)
        {
            ContextInput.value = ContextInput.value.Substring(0, 45);
        }
    }

    void OnChange()
    {
        CountLabel.text = ContextInput.value.Length.ToString() + " / 45";
    }

    /// <summary>
    /// Accepts a friend, a received mail or a clan member, each supplying a nick and a delegatee;
    /// any other object leaves the previous receiver in place.
    /// </summary>
    public void SetReceiver(object Data)
    {
        if (Data is FriendBase)
        {
            FriendBase pFriendBase = Data as FriendBase;
            ReceiverName = pFriendBase.nick;
            Singleton<GameManager>.instance.UIManager.SetAccountIcon(AccountImage, AccountBGColorSprite, pFriendBase.delegatee);
            NameLabel.text = TableManager.ParseUICode("Mail_UI_14") + " " + pFriendBase.nick;
        }
        else if (Data is EFMailBoxList.Ack.Inbox)
        {
            EFMailBoxList.Ack.Inbox pFriendBase = Data as EFMailBoxList.Ack.Inbox;
            ReceiverName = pFriendBase.nick;
            Singleton<GameManager>.instance.UIManager.SetAccountIcon(AccountImage, AccountBGColorSprite, pFriendBase.delegatee);
            NameLabel.text = TableManager.ParseUICode("Mail_UI_14") + " " + pFriendBase.nick;
        }
        else if (Data is ClanMember)
        {
            ClanMember pFriendBase = Data as ClanMember;
            ReceiverName = pFriendBase.nick;
            Singleton<GameManager>.instance.UIManager.SetAccountIcon(AccountImage, AccountBGColorSprite, pFriendBase.delegatee);
            NameLabel.text = TableManager.ParseUICode("Mail_UI_14") + " " + pFriendBase.nick;
        }
    }

    public void SelectSend()
    {
        // Null or empty input is ignored without feedback.
        if (string.IsNullOrEmpty(ContextInput.value))
        {
            return;
        }

        EFMsgBoxSend.Req req = new EFMsgBoxSend.Req();
        req.nick = ReceiverName;
        // Prohibited-word filtering with the mail rule set runs before encoding, so the request
        // carries the filtered text as UTF-8 bytes in Base64.
        req.context = TableManager.ParseProhibitByApply(ContextInput.value, (int)PROHIBIT_APPLY.PROHIBIT_APPLY_MAIL);

        // 인코딩
        byte[] encode_bytes = System.Text.Encoding.UTF8.GetBytes(req.context.ToCharArray());
        req.context = System.Convert.ToBase64String(encode_bytes);

        req.SetCallBack(ReceiveSendMail);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    /// <summary>
    /// The response body is unused; reaching this callback is treated as a successful send.
    /// </summary>
    void ReceiveSendMail(string data)
    {
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Mail_Send_OK");
        CloseClick();
    }

    public override void OnEscape()
    {
        base.OnEscape();
        CloseClick();
    }
}
