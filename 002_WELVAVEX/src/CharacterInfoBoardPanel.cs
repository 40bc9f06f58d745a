/*
 * Runs a character's guestbook board with two tabs. The best tab loads a single list, while the
 * latest tab pages through posts by sequence number and appends each page to latelyList. Every
 * list change clears listRoot and rebuilds one row per entry plus a trailer row. Posting takes two
 * round trips: a key from the game server, then the write to the guestbook server, after which the
 * latest tab reloads from the start. Server replies set curState, lastCheck and
 * scollRepositionCheck, which SetBookList reads.
 */
using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;

public class CharacterInfoBoardPanel : BasePanel
{

    /// <summary>
    /// MAX is not a tab; it only sizes the tabButton array.
    /// </summary>
    public enum STATE
    {
        BEST,
        LATELY,
        MAX
    }

    public GameObject     listRoot;
    public GameObject     listItem;
    public UIToggle[]     tabButton = new UIToggle[(int)STATE.MAX];

    public UIInput chatInput;

    private List<GuestBook> bestList = new List<GuestBook>();
    private List<GuestBook> latelyList = new List<GuestBook>();

    public STATE curState;
    private LDCharacterProperty charData = null;
    /// <summary>
    /// True when no further page exists; SetBookList passes it to the trailer row to choose between
    /// the last and more labels.
    /// </summary>
    private bool lastCheck;
    /// <summary>
    /// True when a reply switched the active tab, so SetBookList scrolls back to the top.
    /// </summary>
    private bool scollRepositionCheck;

    ///// <summary>
    ///// 초기화
    ///// </summary>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // relayValue must be the LDCharacterProperty, and its Evolution_Group_Index selects the
        // board in every request.
        charData = (LDCharacterProperty)data.relayValue;
        SelectBestTap();
    }

    void Update()
    {
        // Enter or keypad Enter posts the message; with empty input this shows the error popup.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            MessageWrite();
        }
    }

    public void OnSubmit()
    {
        // Caps the input at 150 characters.
        if (chatInput.value.Length > 150)
        {
            chatInput.value = chatInput.value.Substring(0, 150);
        }
    }

    public void CheckInput()
    {
    }


    /// <summary>
    /// 메시지 쓰기
    /// </summary>
    public void MessageWrite()
    {
        // Requires at least two characters, so an empty or one-character message only produces the
        // error popup.
        if (chatInput.value != string.Empty && chatInput.value.Length > 1)
        {

            if (chatInput.value.Length > 150)
            {
                chatInput.value = chatInput.value.Substring(0, 150);
            }

            GetKey();
        }
        else
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Bbs_Text_Error");
        }
    }
    void GetKey()
    {
        EFGuestBookGetKey.Req req = new EFGuestBookGetKey.Req();
        req.SetCallBack(GetKeyAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    void GetKeyAck(string data)
    {
        EFGuestBookGetKey.Ack ack = NJson.Decode<EFGuestBookGetKey.Ack>(data);

        // The key from the game server authorizes the write on the guestbook server.
        SendGuestBookWrite(ack.authKey);
    }
    void SendGuestBookWrite(string key)
    {
        EFGuestBookWrite.Req req = new EFGuestBookWrite.Req();
        req.authKey = key;
        req.nick = Singleton<GameManager>.instance.NetdataManager.GetNickName();
        req.charGrp = charData.Evolution_Group_Index;
        req.level = Singleton<GameManager>.instance.NetdataManager.GetAccLevel();
        // The text passes through the prohibited-word filter before it is sent.
        req.context = TableManager.ParseProhibitByApply(chatInput.value, 4);
        req.SetCallBack(SendGuestBookWriteAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, req);

        // The input is cleared as soon as the request goes out, before any reply arrives.
        chatInput.value = string.Empty;
    }
    void SendGuestBookWriteAck(string data)
    {

        // Setting the state to BEST first makes the following list reply see a tab change, so the
        // rebuilt latest list is scrolled to the top.
        curState = STATE.BEST;
        tabButton[(int)curState].value = true;

        SelectLatelyTap();
    }

    void SetBookList(List <GuestBook> bookList)
    {
        // The loop runs Count+1 times, and its final pass (i == Count) adds the trailer row. For
        // example, 3 entries produce 4 rows: three named by seqNo and the trailer named -1.
        for (int i = 0; i <= bookList.Count; i++)
        {
            GameObject go = NGUITools.AddChild(listRoot, listItem);

            if (i == bookList.Count)
            {
                go.GetComponent<CharacterInfoBoardListItem>().SetEmpty(lastCheck);
                go.name = ((long)-1).ToString();
            }
            else
            {
                go.GetComponent<CharacterInfoBoardListItem>().Set(bookList[i], charData.Evolution_Group_Index);
                go.name = bookList[i].seqNo.ToString();
            }
        }

        // Reposition lays out the rows once they have all been added.
        listRoot.GetComponent<UITable>().Reposition();

        if(scollRepositionCheck)
        {
            listRoot.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// 방명록 삭제
    /// </summary>
    public void DelecteBook(long seqNo)
    {
        // Only the list of the current tab is searched, so an unknown seqNo changes nothing.
        if(curState == STATE.BEST)
        {
            foreach (GuestBook book in bestList)
            {
                if (book.seqNo == seqNo)
                {
                    // Returning right after Remove ends the foreach before it reads the changed
                    // list again.
                    bestList.Remove(book);

                    if (listRoot.transform.childCount > 0)
                    {
                        NGUITools.RemoveAllChild(listRoot);
                    }

                    SetBookList(bestList);

                    return;
                }
            }
        }
        else
        {
            foreach (GuestBook book in latelyList)
            {
                if (book.seqNo == seqNo)
                {
                    latelyList.Remove(book);

                    if (listRoot.transform.childCount > 0)
                    {
                        NGUITools.RemoveAllChild(listRoot);
                    }

                    SetBookList(latelyList);

                    return;
                }
            }
        }
    }

    /// <summary>
    /// 더 보기
    /// </summary>
    public void MoreBook()
    {
        // Uses the seqNo of the last loaded entry as the cursor for the next page. The more row
        // appears only while lastCheck is false.
        SelectLatelyTap(latelyList[latelyList.Count-1].seqNo);
    }

    /// <summary>
    /// 방명록 베스트 리스트
    /// </summary>
    public void SelectBestTap()
    {
        if (listRoot.transform.childCount > 0)
        {
            NGUITools.RemoveAllChild(listRoot);
        }

        EFGuestBookBestList.Req req = new EFGuestBookBestList.Req();
        req.charGrp = charData.Evolution_Group_Index;
        req.SetCallBack(GuestBookBestListAck);

        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, req);
    }
    void GuestBookBestListAck(string data)
    {
        EFGuestBookBestList.Ack ack = NJson.Decode<EFGuestBookBestList.Ack>(data);
        // The best reply is not paged here, so lastCheck is forced true and its trailer reads as
        // the last row.
        scollRepositionCheck = (curState != STATE.BEST);
        lastCheck = true;
        curState = STATE.BEST;
        tabButton[(int)curState].value = true;
        bestList = ack.best;
        SetBookList(ack.best);
    }
    /// <summary>
    /// 방명록 최신 리스트
    /// </summary>
    public void SelectLatelyTap(long seqNo = 0)
    {

        if (listRoot.transform.childCount > 0)
        {
            NGUITools.RemoveAllChild(listRoot);
        }

        // seqNo 0 means a fresh load: earlier pages are dropped and paging restarts.
        if (seqNo == 0)
        {
            latelyList.Clear();
            lastCheck = false;
        }


        EFGuestBookList.Req req = new EFGuestBookList.Req();
        req.charGrp = charData.Evolution_Group_Index;
        req.seqNo = seqNo;
        req.count = (int)TableManager.GetFixCByParameter("BBS_NEW_VIEW").Value;
        req.SetCallBack(GuestBookListAck);

        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, req);
    }
    void GuestBookListAck(string data)
    {
        EFGuestBookList.Ack ack = NJson.Decode<EFGuestBookList.Ack>(data);
        
        // A page shorter than BBS_NEW_VIEW ends paging. For example, with a page size of 20, a
        // reply of 7 entries sets lastCheck and the trailer shows the last label.
        if(ack.books.Count == 0  || ack.books.Count < (int)TableManager.GetFixCByParameter("BBS_NEW_VIEW").Value)
        {
            lastCheck = true;
        }

        scollRepositionCheck = (curState != STATE.LATELY);
        curState = STATE.LATELY;

        tabButton[(int)curState].value = true;

        // The new page is appended, and the whole accumulated list is then rebuilt.
        latelyList.AddRange(ack.books.ToArray());

        SetBookList(latelyList);

    }

    public override void OnEscape()
    {
        CloseClick();
    }
}
