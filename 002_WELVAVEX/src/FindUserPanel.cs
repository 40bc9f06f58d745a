/*
 * Chooses a mail recipient from three tabs: friends, clan members, or a nickname search. A toggle
 * handler records its tab only when that toggle turns on, then calls UpdateType. UpdateType either
 * shows the search group or rebuilds the list grid with FindUserItem rows. The search tab sends a
 * nickname to the server and keeps the friend it returns. SelectWriteMail then opens the mail
 * panel for that friend.
 */
using UnityEngine;

public class FindUserPanel : BasePanel
{
    public enum FIND_TYPE
    {
        TYPE_MAIL
    }

    public enum TAB_TYPE
    {
        TAB_FRIEND,
        TAB_GUILD,
        TAB_FIND
    }


    public UILabel TitleLabel;
    public GameObject ListGroup;
    public UIScrollView ListScrollView;
    public UIGrid ListGrid;
    public GameObject UserObj;
    public UILabel EmptyLabel;
    public GameObject ETCFindGroup;
    public UIInput ETCNickInput;
    public UILabel ETCNickResultLabel;

    public UIToggle FriendToggle;
    public UIToggle GuildToggle;
    public UIToggle ETCToggle;

    private WELVAVEX.FriendBase FindedFriend = null;

    /// <summary>
    /// Starts on the search tab. SetType with TYPE_MAIL also turns on the search toggle, whose
    /// handler runs UpdateType.
    /// </summary>
    private TAB_TYPE curType = TAB_TYPE.TAB_FIND;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        FriendToggle.onChange.Add(new EventDelegate(new EventDelegate.Callback(SetFriendList)));
        GuildToggle.onChange.Add(new EventDelegate(new EventDelegate.Callback(SetGuildList)));
        ETCToggle.onChange.Add(new EventDelegate(new EventDelegate.Callback(SetETCList)));
        ETCNickInput.onSubmit.Add(new EventDelegate(new EventDelegate.Callback(OnSubmit)));
        FindedFriend = null;
    }

    private void SetFriendList()
    {
        // onChange fires when a toggle turns off as well as on. Only a change to on switches the
        // tab.
        if (true == FriendToggle.value)
        {
            curType = TAB_TYPE.TAB_FRIEND;
            UpdateType();
        }
    }

    private void SetGuildList()
    {
        if (true == GuildToggle.value)
        {
            curType = TAB_TYPE.TAB_GUILD;
            UpdateType();
        }
    }

    private void SetETCList()
    {
        if (true == ETCToggle.value)
        {
            curType = TAB_TYPE.TAB_FIND;
            UpdateType();
        }
    }

    public void SetType(FIND_TYPE newType)
    {
        switch (newType)
        {
            case FIND_TYPE.TYPE_MAIL:
                TitleLabel.text = TableManager.ParseUICode("Mail_UI_19");
                ETCToggle.Set(true);
                break;
        }
    }

    public void UpdateType()
    {
        switch (curType)
        {
            case TAB_TYPE.TAB_FIND:
                ListGroup.SetActive(false);
                ETCFindGroup.SetActive(true);
                ETCNickInput.defaultText = TableManager.ParseUICode("Mail_UI_25");
                ETCNickResultLabel.text = TableManager.ParseUICode("Mail_UI_26");
                break;

            case TAB_TYPE.TAB_FRIEND:
                ETCFindGroup.SetActive(false);
                ListGroup.SetActive(true);
                NGUITools.RemoveAllChild(ListGrid.gameObject);

                // The empty text is set first and cleared as soon as one row is added, so it stays
                // visible only when no row is listed.
                EmptyLabel.text = TableManager.ParseUICode("Mail_UI_34");
                foreach (var item in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
                {
                    GameObject oAddObj = NGUITools.AddChild(ListGrid.gameObject, UserObj);
                    oAddObj.GetComponent<FindUserItem>().SetUserInfo(item);
                    oAddObj.GetComponent<FindUserItem>().OnAction = OnAction;

                    EmptyLabel.text = string.Empty;
                }

                ListScrollView.ResetPosition();
                ListGrid.repositionNow = true;
                break;

            case TAB_TYPE.TAB_GUILD:
                ETCFindGroup.SetActive(false);
                ListGroup.SetActive(true);
                NGUITools.RemoveAllChild(ListGrid.gameObject);

                EmptyLabel.text = TableManager.ParseUICode("Mail_UI_35");
                // When a clan is loaded with a nonzero gid, every member except the player is
                // listed. If every member is skipped, the Mail_UI_36 text remains. When no clan is
                // loaded, a clan-info request is sent only if the joined clan's gid is nonzero and
                // its grade is below 9.
                if (Singleton<GameManager>.instance.NetdataManager.GetClan() != null && Singleton<GameManager>.instance.NetdataManager.GetClan().gid != 0)
                {
                    EmptyLabel.text = TableManager.ParseUICode("Mail_UI_36");
                    foreach (var item in Singleton<GameManager>.instance.NetdataManager.GetClan().members.Values)
                    {
                        if (item.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID())
                            continue;

                        GameObject oAddObj = NGUITools.AddChild(ListGrid.gameObject, UserObj);
                        oAddObj.GetComponent<FindUserItem>().SetUserInfo(item);
                        oAddObj.GetComponent<FindUserItem>().OnAction = OnAction;

                        EmptyLabel.text = string.Empty;
                    }
                }
                else if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0
                    && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade < 9)
                {
                    WELVAVEX.EFClanInfoGet.Req req = new WELVAVEX.EFClanInfoGet.Req();
                    req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                    req.SetCallBack(GetClanInfoAck);
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                }

                ListScrollView.ResetPosition();
                ListGrid.repositionNow = true;
                break;
        }
    }

    private void GetClanInfoAck(string data)
    {
        WELVAVEX.EFClanInfoGet.Ack info = NJson.Decode<WELVAVEX.EFClanInfoGet.Ack>(data);
        // The reply is stored whatever it holds. A redraw happens only for a nonzero gid, and it
        // then takes the loaded-clan branch instead of sending another request.
        Singleton<GameManager>.instance.NetdataManager.SetClan(info.clan);

        if (info.clan != null && info.clan.gid != 0)
            UpdateType();
    }

    /// <summary>
    /// Given to every row as its OnAction. It does nothing.
    /// </summary>
    private void OnAction()
    {
    }

    private void OnSubmit()
    {
        // Input longer than USER_MAX_NAME_LEN is cut to that length; with a limit of 12, a
        // 15-character name keeps its first 12 characters. Only names of two or more characters
        // are sent.
        if (ETCNickInput.value.Length > (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value)
        {
            ETCNickInput.value = ETCNickInput.value.Substring(0, (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value);
        }

        if (!string.IsNullOrEmpty(ETCNickInput.value) && ETCNickInput.value.Length >= 2)
        {
            WELVAVEX.EFFriendFind.Req req = new WELVAVEX.EFFriendFind.Req();
            req.nick = ETCNickInput.value;
            req.SetCallBack(ReceiveFindResult);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }
    }

    private void ReceiveFindResult(string data)
    {
        WELVAVEX.EFFriendFind.Ack ack = NJson.Decode<WELVAVEX.EFFriendFind.Ack>(data);
        // bFlag 0 clears any earlier result and shows the Mail_UI_28 text. Any other value stores
        // the returned friend without changing the label.
        if (ack.bFlag == 0)
        {
            FindedFriend = null;
            ETCNickResultLabel.text = TableManager.ParseUICode("Mail_UI_28");
        }
        else
        {
            FindedFriend = ack.friend;
        }
    }

    public void SelectWriteMail()
    {
        // Checks run in order: empty input, input equal to the player's own nickname, then whether
        // a search result exists. The receiver is the friend from the last search result, not the
        // text currently in the input.
        if (string.IsNullOrEmpty(ETCNickInput.value))
        {
            ETCNickResultLabel.text = TableManager.ParseUICode("Mail_UI_27");
            return;
        }
        else if (ETCNickInput.value == Singleton<GameManager>.instance.NetdataManager.GetNickName())
        {
            ETCNickResultLabel.text = TableManager.ParseUICode("Mail_UI_29");
            return;
        }

        if (FindedFriend != null && ETCNickInput.value != null)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIL_WRITE_PANEL)
                .GetComponent<MailWritePanel>().SetReceiver(FindedFriend);

            CloseClick();
        }
        else if (FindedFriend == null)
        {
            ETCNickResultLabel.text = TableManager.ParseUICode("Mail_UI_28");
            return;
        }
    }

    public override void OnEscape()
    {
        base.OnEscape();

        CloseClick();
    }
}
