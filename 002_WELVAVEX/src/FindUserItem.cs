/*
 * One row in a list for choosing a mail recipient. SetUserInfo accepts either a friend or a clan
 * member and shows its nickname, account icon and last access time. The button opens the mail
 * write panel with the stored object as receiver, then invokes OnAction if one is set.
 */
using UnityEngine;
using System;

public class FindUserItem : MonoBehaviour
{
    public UISprite BGImg;
    public UISprite UserIcon;
    public UILabel NameLabel;
    public UILabel DateLabel;
    public UILabel ButtonLabel;

    public Action OnAction;

    private object Data;

    public void SetUserInfo(object NewData)
    {
        Data = NewData;

        ButtonLabel.text = TableManager.ParseUICode("Mail_UI_23");
        // For any other type, name, icon and date stay unchanged, though the button label is still
        // set.
        if (Data is WELVAVEX.Friend)
        {
            WELVAVEX.Friend oFriend = Data as WELVAVEX.Friend;
            NameLabel.text = oFriend.nick;
            Singleton<GameManager>.instance.UIManager.SetAccountIcon(UserIcon, BGImg, oFriend.delegatee);
            DateLabel.text = Util.ParseDateTimeLastAccess(oFriend.accessTime);
        }
        else if (Data is WELVAVEX.ClanMember)
        {
            WELVAVEX.ClanMember oMember = Data as WELVAVEX.ClanMember;
            NameLabel.text = oMember.nick;
            Singleton<GameManager>.instance.UIManager.SetAccountIcon(UserIcon, BGImg, oMember.delegatee);
            DateLabel.text = Util.ParseDateTimeLastAccess(oMember.lastAccess);
        }
    }

    public void SelectButton()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIL_WRITE_PANEL)
            .GetComponent<MailWritePanel>().SetReceiver(Data);

        if (OnAction != null)
            OnAction();
    }
}
