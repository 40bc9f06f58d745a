/*
 * Mail-list row matching the guild row except for its read-panel tag: SetMail fills the sender,
 * date, account icon and new badge, and SelectRead opens the read panel tagged "Mail" and hides
 * the badge.
 */
using UnityEngine;

public class MailItem : MonoBehaviour
{
	public UISprite AccountBGColorSprite;
	public UISprite AccountImage;
    public UILabel ReceiveDateLabel;
    public UILabel SenderLabel;
    public UILabel ReadButtonLabel;
    public GameObject NewGroup;

    WELVAVEX.EFMailBoxList.Ack.Inbox mailinfo;

	void Awake()
	{
		ReadButtonLabel.text = TableManager.ParseUICode("Mail_UI_9");
	}

	public void SetMail(WELVAVEX.EFMailBoxList.Ack.Inbox NewMailInfo)
	{
		mailinfo = NewMailInfo;

        SenderLabel.text = TableManager.ParseUICode("Mail_UI_32") + mailinfo.nick;
		ReceiveDateLabel.text =TableManager.ParseUICode("Mail_UI_31") +  Util.ParseDateTimeYMD(mailinfo.date);
		
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(AccountImage,AccountBGColorSprite,mailinfo.delegatee);
		
		// The badge shows only while the state equals MAIL_STATE_NEW.
		NewGroup.SetActive(NewMailInfo.state==(int)WELVAVEX.MAIL_STATE.MAIL_STATE_NEW);
	}
	
	public void SelectRead()
	{
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIL_READ_PANEL).GetComponent<MailReadPanel>().SetMailInfo(mailinfo,"Mail");
		NewGroup.SetActive(false);
	}
}
