/*
 * One row of a character's guestbook list, working in one of two modes. Set shows a posted message
 * with level, nick, text and like count, while SetEmpty turns the row into a trailing more or last
 * row. Buttons on a message row send user-summary, delete and recommend requests. Delete and more
 * results go back to CharacterInfoBoardPanel, which rebuilds the whole list. charGrp names the
 * board the message belongs to and is sent with delete and recommend requests.
 */
using UnityEngine;
using WELVAVEX;

public class CharacterInfoBoardListItem : BaseUIObject
{
    public UILabel levelLabel;
    public UILabel nickLabel;
    public UILabel descLabel;
    public UILabel recommandCountLabel;

    public GameObject bestIcon;

    public GameObject deleteButton;
    public GameObject messageRoot;
    public GameObject moreRoot;
    public GameObject lastRoot;

    /// <summary>
    /// This holds the message shown by the row and is only assigned by Set, so the message buttons
    /// depend on Set having run.
    /// </summary>
    private GuestBook bookData;
    private int charGrp;

    /// <summary>
    /// Hides all three root groups so that each mode can switch on just its own group.
    /// </summary>
    public void GameObjectInit()
    {
        messageRoot.SetActive(false);
        moreRoot.SetActive(false);
        lastRoot.SetActive(false);
    }

    public void Set(GuestBook _bookData, int _charGrp)
    {
        bookData = _bookData;
        charGrp = _charGrp;
        GameObjectInit();
        messageRoot.SetActive(true);
        levelLabel.text = TableManager.ParseUICode("Acc_Level_Up_3",true)+ bookData.level.ToString();
        nickLabel.text = bookData.nick;
        descLabel.text = bookData.context;
        recommandCountLabel.text = bookData.recommend.ToString();
        // The best icon needs strictly more likes than BBS_BEST_LIKE; a count equal to the
        // threshold does not qualify.
        bestIcon.SetActive((bookData.recommend > TableManager.GetFixCByParameter("BBS_BEST_LIKE").Value));
        // Only the author, matched by account UID, sees the delete button.
        deleteButton.SetActive(_bookData.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID());
    }

    public void SetEmpty(bool checkLast = false)
    {
        GameObjectInit();
        // Exactly one of the two trailer groups is shown: last when checkLast is true, more
        // otherwise.
        moreRoot.SetActive(!checkLast);
        lastRoot.SetActive(checkLast);
        if (checkLast)
        {
            lastRoot.transform.FindChild("ContentLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("BBS_UI_07",true);
        }
        else
        {
            moreRoot.transform.FindChild("ContentLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("BBS_UI_06",true);
        }
    }

    /// <summary>
    /// 닉네임 선택
    /// </summary>
    public void SelectNick()
    {
        // Clicking your own nickname does nothing.
        if(bookData.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID() )
        {
            return;
        }

        EFUserSummary.Req req = new EFUserSummary.Req();
        req.uid = bookData.uid;
        req.SetCallBack(UserSummaryAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }
    void UserSummaryAck(string data)
    {
        EFUserSummary.Ack ack = NJson.Decode<EFUserSummary.Ack>(data);


        // The popup's callback hides the board panel.
        Singleton<GameManager>.instance.PopupManager.ShowUserVisitAndFreind(ack.summary.delegatee,ack.summary.nick, ack.summary.uid, () =>
        {
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_INFO_BOARD_PANEL);
        });
    }

    /// <summary>
    /// 더 보기
    /// </summary>
    public void SelectMore()
    {
        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_BOARD_PANEL).GetComponent<CharacterInfoBoardPanel>().MoreBook();
    }

    /// <summary>
    /// 삭제
    /// </summary>
    public void SelectDelete()
    {
        // The delete request is only sent after the player confirms the message popup.
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Bbs_Info_Delete", () =>
        {
                EFGuestBookDel.Req req = new EFGuestBookDel.Req();
                req.charGrp = charGrp;
                req.seqNo = bookData.seqNo;
                req.SetCallBack(DelecteAck);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, req);
        },true);
    }
    void DelecteAck(string data)
    {
        EFGuestBookDel.Ack ack = NJson.Decode<EFGuestBookDel.Ack>(data);

        // The seqNo echoed by the server tells the panel which entry to drop before it rebuilds
        // the list.
        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_BOARD_PANEL).GetComponent<CharacterInfoBoardPanel>().DelecteBook(ack.seqNo);
    }

    /// <summary>
    /// 추천
    /// </summary>
    public void SelectRecommand()
    {
        //자신의 메시지는 추천 할 수 없습니다.
        if(bookData.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID() )
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Bbs_Self_Like");
            return;
        }

        EFGuestBookRecommend.Req req = new EFGuestBookRecommend.Req();
        req.charGrp = charGrp;
        req.seqNo = bookData.seqNo;
        req.SetCallBack(RecommandAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, req);
    }
    void RecommandAck(string data)
    {
        EFGuestBookRecommend.Ack ack = NJson.Decode<EFGuestBookRecommend.Ack>(data);

        // The count comes from the server's reply rather than a local increment. The icon is
        // switched on once the threshold is passed, and this handler never turns it off.
        bookData.recommend = ack.recommend;
        recommandCountLabel.text = bookData.recommend.ToString();
        if (bookData.recommend > TableManager.GetFixCByParameter("BBS_BEST_LIKE").Value)
        {
            bestIcon.SetActive(true);
        }
    }
}
