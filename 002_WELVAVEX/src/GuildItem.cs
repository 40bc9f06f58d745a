/*
 * Guild mail-list row: SetMail fills the sender and date labels, the account icon and the new-mail
 * badge from an inbox entry, and SelectRead opens the read panel tagged "GuildMail". SetMail must
 * run before SelectRead, which passes the stored entry.
 */
using UnityEngine;

public class GuildItem : MonoBehaviour
{
	public UISprite AccountBGColorSprite;
	public UISprite AccountImage;
    public UILabel ReceiveDateLabel;
    public UILabel SenderLabel;
    public UILabel ReadButtonLabel;
    public GameObject NewGroup;

    WELVAVEX.EFMailBoxList.Ack.Inbox mailinfo;
	public RowDataContainer.GDungeon_JustReward.DataSegment guildData;

	private void Awake()
	{
		ReadButtonLabel.text = TableManager.ParseUICode("Mail_UI_9");
	}

	public void SetMail(WELVAVEX.EFMailBoxList.Ack.Inbox NewMailInfo)
    {
        mailinfo = NewMailInfo;

        SenderLabel.text = TableManager.ParseUICode("Mail_UI_32") + mailinfo.nick;
        ReceiveDateLabel.text = TableManager.ParseUICode("Mail_UI_31") + Util.ParseDateTimeYMD(mailinfo.date);
        
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(AccountImage, AccountBGColorSprite, mailinfo.delegatee);

        // The badge shows only while the state equals MAIL_STATE_NEW.
        NewGroup.SetActive(NewMailInfo.state == (int)WELVAVEX.MAIL_STATE.MAIL_STATE_NEW);
    }

    public void SelectRead()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIL_READ_PANEL).GetComponent<MailReadPanel>().SetMailInfo(mailinfo,"GuildMail");
        // Only this row's badge is hidden here.
        NewGroup.SetActive(false);
    }
}
