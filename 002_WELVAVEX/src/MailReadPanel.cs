/*
 * Shows one received mail and handles its buttons. SetMailInfo fills the sender icon, name and
 * body, marks unread mail through MailManager.ReadMail, and picks buttons from the caller's
 * category string. Reply, delete and quick-move each close the panel after acting.
 */
using UnityEngine;
using WELVAVEX;
using TextInterpretor;
using System.Collections.Generic;

public class MailReadPanel : BasePanel {
    private EFMailBoxList.Ack.Inbox mailInfo;

    public UISprite AccountBGColorSprite;
    public UISprite AccountImage;
    public UILabel NameLabel;
    public UILabel ContextLabel;

    public GameObject SendButton;
    public GameObject GuildQuickMoveButton;
    string Category;

    public void SetMailInfo(EFMailBoxList.Ack.Inbox NewMailInfo, string category)
    {
        mailInfo = NewMailInfo;
        Category = category;

        Singleton<GameManager>.instance.UIManager.SetAccountIcon(AccountImage, AccountBGColorSprite, mailInfo.delegatee);
        NameLabel.text = TableManager.ParseUICode("Mail_UI_11") + " " + mailInfo.nick;
        // The body goes through Util.EncodingBase64; MailWritePanel Base64-encodes the text it
        // sends.
        ContextLabel.text = Util.EncodingBase64(mailInfo.context);

        // ReadMail's callback re-enters SetMailInfo through UpdateMailInfo with the manager's copy
        // of the same mail.
        if (mailInfo.state != (int)MAIL_BTN_TAG.TYPE_READ)
        {
            Singleton<GameManager>.instance.MailManager.ReadMail(mailInfo.category, mailInfo.idx, UpdateMailInfo);
        }

        SendButton.SetActive(false);
        GuildQuickMoveButton.SetActive(false);

        // Both buttons start hidden: "Mail" shows reply only for mail sent by a user, "GuildMail"
        // shows the guild shortcut, and any other string shows neither.
        if (category == "Mail")
        {
            SendButton.SetActive(NewMailInfo.category == (int)MSGBOX_CATEGORY.TYPE_USER);
        }
        else if (category == "GuildMail")
        {
            GuildQuickMoveButton.SetActive(true);
        }

        // System mail holds JSON made of a UI code plus arguments. TYPE_NONE keys go in as they
        // are, TYPE_STRING keys are looked up as UI codes, other types are dropped, and the
        // formatted result replaces the body set above.
        if (NewMailInfo.category == (int)MSGBOX_CATEGORY.TYPE_SYSTEM)
        {
            EFMailBoxList.Ack.Msg jObject = NJson.Decode<EFMailBoxList.Ack.Msg>(mailInfo.context);
            List<object> contexts = new List<object>();
            for (int i = 0; i < jObject.argv.Count; i++)
            {
                switch (jObject.argv[i].type)
                { 
                    case (int)CSVConverter.TYPE.TYPE_NONE:
                        contexts.Add(jObject.argv[i].key);
                        break;
                    
                    case (int)CSVConverter.TYPE.TYPE_STRING:
                        contexts.Add(TableManager.ParseUICode(jObject.argv[i].key));
                        break;

                    default :
                        break;
                }
            }

            ContextLabel.text = LDStringParser.Format(TableManager.ParseUICode(jObject.code), contexts.ToArray());
        }
    }

    void UpdateMailInfo()
    {
        // Keeps the original category string so the button choice stays the same.
        SetMailInfo(Singleton<GameManager>.instance.MailManager.GetMail(mailInfo.category, mailInfo.idx), Category);
    }

    public void SelectReply()
    {
        // Passes the mail itself, so MailWritePanel takes the sender's nick and icon as the
        // receiver.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIL_WRITE_PANEL).GetComponent<MailWritePanel>().SetReceiver(mailInfo);
        CloseClick();
    }

    public void SelectDelete()
    {
        Singleton<GameManager>.instance.MailManager.DeleteMail(mailInfo.idx, DeleteCallBack, Category);
    }

    public void SelectQuickMove()
    {
        string strGoLink = ((int)QUICK_DIRECTION_UI.UI_GUILD).ToString();
        Singleton<GameManager>.instance.UIManager.QuickMove(QUICK_DIRECTION_TYPE.TYPE_UI, strGoLink);
        CloseClick();
    }

    void DeleteCallBack()
    {
        CloseClick();
    }

    public override void OnEscape()
    {
        base.OnEscape();
        CloseClick();
    }
}
