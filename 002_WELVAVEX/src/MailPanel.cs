/*
 * Drives a three-tab mailbox screen (mail, gift, guild) built on NGUI. Each tab toggle's validator
 * calls RefreshView, which tears down the previous tab's rows when the tab changes and then either
 * asks MailManager for fresh data or reuses its cached list. The matching Set*List callback copies
 * the result into the shared MailList, sorts it, builds ten recycled row objects on first use, and
 * lets the EFUIWrapContent bind rows by index through the OnInitialize* handlers. An event
 * registered in Init and removed in Hide re-runs RefreshView for the current tab. bRefreshScroll
 * carries a one-shot request to reset the scroll position into the next list update.
 */
using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;
using TextInterpretor;

public class MailPanel : BasePanel {
    /// <summary>
    /// Tab selectors; TYPE_MAIL is 0, so a freshly created panel's CurType already equals it.
    /// </summary>
    public enum MAILPANEL_VIEW_TYPE {
        TYPE_MAIL = 0,
        TYPE_GIFT,
        TYPE_GUILD,
    }
    /// <summary>
    /// Bulk-delete targets passed as ints to MailManager.AllMailDelete; in this class only
    /// DELETE_GUILD is sent.
    /// </summary>
    public enum MAIL_DELETE {
        DELETE_NONE = 0,
        DELETE_MAIL,
        DELETE_GIFT,
        DELETE_GUILD,
    }

    public UIToggle MailTap;
    public UIToggle GiftTap;
    public UIToggle GuildTap;

    /// <summary>
    /// Tab shown last; RefreshView compares it with the requested tab to decide whether to reset
    /// the scroll views. It starts as TYPE_MAIL, so opening on the mail tab skips that reset.
    /// </summary>
    MAILPANEL_VIEW_TYPE CurType;

    // MailItem Object
    public GameObject MailItemObj;
    // GiftItem Object
    public GameObject GifteItemObj;
    // GuildItem Object
    public GameObject GuildItemObj;

    public GameObject EmptyMailItemObj;
    public GameObject EmptyGiftItemObj;

    public UIScrollView mailscrollView;
    public UIScrollView giftscrollView;
    public UIScrollView guildscrollView;
    public EFUIWrapContent mailWrapContent;
    public EFUIWrapContent giftWrapContent;
    public EFUIWrapContent guildWrapContent;
    public UIScrollBar scrollBar;
    public UILabel DescLabel;

    public GameObject AllReceiveButton;
    public GameObject WriteButton;
    public GameObject AllDeleteButton;

    public UnityEngine.GameObject mailEmptyLabel;
    public UnityEngine.GameObject giftEmptyLabel;
    public UnityEngine.GameObject guildEmptyLabel;

    Dictionary<long, GameObject> MailDic = new Dictionary<long, GameObject>();
    Dictionary<long, GameObject> GiftDic = new Dictionary<long, GameObject>();
    Dictionary<long, GameObject> GuildDic = new Dictionary<long, GameObject>();
    /// <summary>
    /// Single list backing whichever tab is visible; each Set*List replaces its contents and every
    /// OnInitialize* handler indexes into it, so it has to hold the active tab's data.
    /// </summary>
    List<EFMailBoxList.Ack.Inbox> MailList = new List<EFMailBoxList.Ack.Inbox>();

    /// <summary>
    /// One-shot flag set by a tab change, SelectAllReceive or SelectAllGuildMailDelete; a Set*List
    /// call whose item count changed consumes it to reset scroll position and clipping.
    /// </summary>
    private bool bRefreshScroll = false;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // All three action buttons start hidden; each Set*List shows the ones its tab uses.
        AllReceiveButton.SetActive(false);
        WriteButton.SetActive(false);
        AllDeleteButton.SetActive(false);

        // NGUI asks a toggle's validator before changing state; these handlers return true, so the
        // switch is never blocked, and the refresh runs as a side effect when the tab turns on.
        MailTap.validator = SelectMailTap;
        GiftTap.validator = SelectGiftTap;
        GuildTap.validator = SelectGuildTap;

        WriteButton.transform.FindChild("Label").GetComponent<UILabel>().width = 160;

        // Paired with RemoveEvent in Hide; the handler expects a boxed bool as its argument.
        EventListener.RegistEvent(RefreshMailList);
    }

    /// <summary>
    /// Puts a "new" badge on each tab that has unread items and removes it otherwise, using the
    /// same scale and offset for all three tabs.
    /// </summary>
    void NewMailCheck()
    {
        if (Singleton<GameManager>.instance.MailManager.NewMailCount((int)MAIL_TYPE.TYPE_MAIL) > 0)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(MailTap.gameObject, 0.8f, -70, 20);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(MailTap.gameObject);
        }

        if (Singleton<GameManager>.instance.MailManager.NewMailCount((int)MAIL_TYPE.TYPE_GIFT) > 0)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(GiftTap.gameObject, 0.8f, -70, 20);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(GiftTap.gameObject);
        }

        if (Singleton<GameManager>.instance.MailManager.NewMailCount((int)MAIL_TYPE.TYPE_GUILD) > 0)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(GuildTap.gameObject, 0.8f, -70, 20);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(GuildTap.gameObject);
        }
    }


    /// <summary>
    /// Refreshes the current tab; the argument must be a bool or the cast throws. True requests
    /// data through CheckMailInfo, false redraws from MailManager's cached lists.
    /// </summary>
    void RefreshMailList(object bRefreshReq)
    {
        RefreshView(CurType, (bool)bRefreshReq);
    }

    bool SelectMailTap(bool bState)
    {
        if (bState)
        {
            RefreshView(MAILPANEL_VIEW_TYPE.TYPE_MAIL);
        }

        return true;
    }

    bool SelectGiftTap(bool bState)
    {
        if (bState)
        {
            RefreshView(MAILPANEL_VIEW_TYPE.TYPE_GIFT);
        }

        return true;
    }

    bool SelectGuildTap(bool bState)
    {
        if (bState)
        {
            RefreshView(MAILPANEL_VIEW_TYPE.TYPE_GUILD);
        }

        return true;
    }

    /// <summary>
    /// bRefreshReq defaults to true, so tab clicks go through CheckMailInfo.
    /// </summary>
    void RefreshView(MAILPANEL_VIEW_TYPE NewType, bool bRefreshReq = true)
    {
        bRefreshScroll = false;
        // On a tab change: drop cached rows, remove any SpringPanel still moving a scroll view,
        // hide all three views and destroy their pooled rows, so the next Set*List rebuilds its
        // ten rows from scratch.
        if (CurType != NewType)
        {
            MailDic.Clear();
            GiftDic.Clear();
            GuildDic.Clear();
            MailList.Clear();

            if (mailscrollView.GetComponent<SpringPanel>() != null)
            {
                Destroy(mailscrollView.GetComponent<SpringPanel>());
            }

            mailscrollView.gameObject.SetActive(false);

            if (giftscrollView.GetComponent<SpringPanel>() != null)
            {
                Destroy(giftscrollView.GetComponent<SpringPanel>());
            }

            giftscrollView.gameObject.SetActive(false);

            if (guildscrollView.GetComponent<SpringPanel>() != null)
            {
                Destroy(guildscrollView.GetComponent<SpringPanel>());
            }

            guildscrollView.gameObject.SetActive(false);

            scrollBar.barSize = 1f;

            NGUITools.RemoveAllChild(mailWrapContent.gameObject);
            NGUITools.RemoveAllChild(giftWrapContent.gameObject);
            NGUITools.RemoveAllChild(guildWrapContent.gameObject);

            bRefreshScroll = true;
        }

        CurType = NewType;

        mailEmptyLabel.SetActive(false);
        giftEmptyLabel.SetActive(false);
        guildEmptyLabel.SetActive(false);

        // CheckMailInfo takes the mail, gift and guild callbacks in that argument order; each tab
        // puts its own callback in its slot and null in the earlier ones.
        switch(NewType)
        {
            case MAILPANEL_VIEW_TYPE.TYPE_MAIL:
                if (bRefreshReq)
                {
                    Singleton<GameManager>.instance.MailManager.CheckMailInfo(SetMailList);
                }
                else
                {
                    SetMailList(Singleton<GameManager>.instance.MailManager.MailList.ToArray());    
                }
                // The mail and guild tabs share the same description code.
                DescLabel.text = TableManager.ParseUICode("Mail_UI_10");
                break;
            case MAILPANEL_VIEW_TYPE.TYPE_GIFT:
                if (bRefreshReq)
                {
                    Singleton<GameManager>.instance.MailManager.CheckMailInfo(null, SetGiftList);
                }
                else
                {
                    SetGiftList(Singleton<GameManager>.instance.MailManager.GiftList.ToArray());
                }
                DescLabel.text = TableManager.ParseUICode("Mail_UI_4");
                break;
            case MAILPANEL_VIEW_TYPE.TYPE_GUILD:
                if (bRefreshReq)
                {
                    Singleton<GameManager>.instance.MailManager.CheckMailInfo(null, null, SetGuildMailList);
                }
                else
                {
                    SetGuildMailList(Singleton<GameManager>.instance.MailManager.GuildList.ToArray());
                }
                DescLabel.text = TableManager.ParseUICode("Mail_UI_10");
                break;
            default :
                break;
        }
    }

    /// <summary>
    /// Draws the mail tab from ResultArray, which replaces MailList; RefreshView calls it either
    /// through CheckMailInfo or directly with MailManager's cached list.
    /// </summary>
    void SetMailList(EFMailBoxList.Ack.Inbox[] ResultArray)
    {
        NewMailCheck();
        mailscrollView.gameObject.SetActive(true);

		scrollBar.barSize = 1f;

        // Previous count, compared below to decide whether the wrap content needs UpdateChildren.
        int ListCount = MailList.Count;
        MailList.Clear();
        MailList.AddRange(ResultArray);

        // Unopened (TYPE_READY) mail comes first, then newest date first within each group; for
        // example, ready mails dated 5 and 9 and a non-ready one dated 12 sort as 9, 5, 12.
        MailList.Sort(delegate(EFMailBoxList.Ack.Inbox x, EFMailBoxList.Ack.Inbox y)
            {
                if (x.state == (int)MAIL_VIEW.TYPE_READY && y.state != (int)MAIL_VIEW.TYPE_READY)
                {
                    return -1;
                }
                if (x.state != (int)MAIL_VIEW.TYPE_READY && y.state == (int)MAIL_VIEW.TYPE_READY)
                {
                    return 1;
                }

                if (x.date > y.date)
                {
                    return -1;
                }
                else if (x.date < y.date)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            );

        if (MailList.Count > 0)
        {
            // Ten row objects are created only when the content has no children, which is the case
            // after a tab change removed them; later refreshes reuse the rows and just rebind
            // data.
            if (mailWrapContent.transform.childCount <= 0)
            {
                for (int i = 0; i < 10; ++i)
                {
                    NGUITools.AddChild(mailWrapContent.gameObject, MailItemObj);
                }

                mailWrapContent.SortBasedOnScrollMovement();
                // Rows are filled later, when WrapContent runs, through this callback.
                mailWrapContent.onInitializeItem = OnInitializeMailItem;
            }
        }
        else
        {
            mailEmptyLabel.SetActive(true);
            guildEmptyLabel.SetActive(false);
            giftEmptyLabel.SetActive(false);
        }

        // Only the mail tab offers writing; it has no bulk actions.
        WriteButton.SetActive(true);
        AllReceiveButton.SetActive(false);
        AllDeleteButton.SetActive(false);

        bool bResetClipping = false;
        // Bounds the wrap content to MailList.Count entries.
        mailWrapContent.SetMinMaxIndex(MailList.Count);
        // Rows are repositioned only when the count changed; a scroll reset also needs
        // bRefreshScroll, and bResetClipping then skips the visibility check below.
        if (ListCount != MailList.Count)
        {                        
            mailWrapContent.UpdateChildren();
            if (bRefreshScroll)
            {
                mailscrollView.ResetPosition();
                mailWrapContent.ResetClipping();
                bRefreshScroll = false;
                bResetClipping = true;
            }
        }

        if( MailList.Count > 0 )
        {
            mailWrapContent.WrapContent();
        }

        // Clipping 계산
        if (!bResetClipping && mailWrapContent.transform.childCount > 0)
        {
            // Counts active rows that the panel reports as visible; if one or none are visible,
            // clipping is reset.
            int iChildrenCount = 0;
            for(int i = 0; i < mailWrapContent.transform.childCount; i++)
            {
                if (mailWrapContent.transform.GetChild(i).gameObject.activeSelf
                    && mailscrollView.GetComponent<UIPanel>().IsVisible(mailWrapContent.transform.GetChild(i).position))
                {
                    iChildrenCount++;
                }
            }

            if (iChildrenCount <= 1)
            {
                mailWrapContent.ResetClipping();
            }
        }
    }

    /// <summary>
    /// Same flow as SetMailList for the guild tab, except that there is no write button and the
    /// delete-all button appears when the list is non-empty; rows come from GuildItemObj and are
    /// bound by OnInitializeGuildMailItem.
    /// </summary>
    void SetGuildMailList(EFMailBoxList.Ack.Inbox[] ResultArray)
    {
        NewMailCheck();
        guildscrollView.gameObject.SetActive(true);

        scrollBar.barSize = 1f;

        int ListCount = MailList.Count;
        MailList.Clear();
        MailList.AddRange(ResultArray);

        WriteButton.SetActive(false);
        AllReceiveButton.SetActive(false);
        AllDeleteButton.SetActive(false);

        // Same order as the mail tab: TYPE_READY first, then newest first.
        MailList.Sort(delegate(EFMailBoxList.Ack.Inbox x, EFMailBoxList.Ack.Inbox y)
            {
                if (x.state == (int)MAIL_VIEW.TYPE_READY && y.state != (int)MAIL_VIEW.TYPE_READY)
                {
                    return -1;
                }
                if (x.state != (int)MAIL_VIEW.TYPE_READY && y.state == (int)MAIL_VIEW.TYPE_READY)
                {
                    return 1;
                }

                if (x.date > y.date)
                {
                    return -1;
                }
                else if (x.date < y.date)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            );

        if (MailList.Count > 0)
        {
            if (guildWrapContent.transform.childCount <= 0)
            {
                for (int i = 0; i < 10; ++i)
                {
                    NGUITools.AddChild(guildWrapContent.gameObject, GuildItemObj);
                }

                guildWrapContent.SortBasedOnScrollMovement();
                guildWrapContent.onInitializeItem = OnInitializeGuildMailItem;
            }

            AllDeleteButton.SetActive(true);
        }
        else
        {
            guildEmptyLabel.SetActive(true);
            mailEmptyLabel.SetActive(false);
            giftEmptyLabel.SetActive(false);
        }
		
		bool bResetClipping = false;

        guildWrapContent.SetMinMaxIndex(MailList.Count);
        if (ListCount != MailList.Count)
        {                                    
            guildWrapContent.UpdateChildren();
            if (bRefreshScroll)
            {
                guildscrollView.ResetPosition();
                guildWrapContent.ResetClipping();
                bRefreshScroll = false;
                bResetClipping = true;
            }
        }

        if (MailList.Count > 0)
        {
            guildWrapContent.WrapContent();
        }

        // Clipping 계산
        if (!bResetClipping && guildWrapContent.transform.childCount > 0)
        {
            int iChildrenCount = 0;
            for (int i = 0; i < guildWrapContent.transform.childCount; i++)
            {
                if (guildWrapContent.transform.GetChild(i).gameObject.activeSelf
                    && guildscrollView.GetComponent<UIPanel>().IsVisible(guildWrapContent.transform.GetChild(i).position))
                {
                    iChildrenCount++;
                }
            }

            if (iChildrenCount <= 1)
            {
                guildWrapContent.ResetClipping();
            }
        }
    }

    /// <summary>
    /// realIndex may be negative, and its absolute value indexes MailList, so -3 binds MailList[3].
    /// Rows past the end are hidden; for example, realIndex 7 with 5 entries hides the row.
    /// </summary>
    public void OnInitializeMailItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (MailList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);
            go.GetComponent<MailItem>().SetMail(MailList[Mathf.Abs(realIndex)]);
        }
        else
        {
            go.SetActive(false);
        }
    }

    public void OnInitializeGuildMailItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (MailList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);
            go.GetComponent<GuildItem>().SetMail(MailList[Mathf.Abs(realIndex)]);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Gift tab version: it sorts only when the list is non-empty, uses SortGiftItem, and shows the
    /// receive-all button instead of delete-all.
    /// </summary>
    void SetGiftList(EFMailBoxList.Ack.Inbox[] ResultArray)
    {
        NewMailCheck();
        giftscrollView.gameObject.SetActive(true);

		scrollBar.barSize = 1f;

        int ListCount = MailList.Count;
        MailList.Clear();
        MailList.AddRange(ResultArray);

        WriteButton.SetActive(false);
        AllReceiveButton.SetActive(false);
        AllDeleteButton.SetActive(false);

        if (MailList.Count > 0)
        {
            MailList.Sort(SortGiftItem);

            if (giftWrapContent.transform.childCount <= 0)
            {
                for (int i = 0; i < 10; ++i)
                {
                    NGUITools.AddChild(giftWrapContent.gameObject, GifteItemObj);
                }

                giftWrapContent.SortBasedOnScrollMovement();
                giftWrapContent.onInitializeItem = OnInitializeGiftItem;
            }

            AllReceiveButton.SetActive(true);
        }
        else
        {
            giftEmptyLabel.SetActive(true);
            guildEmptyLabel.SetActive(false);
            mailEmptyLabel.SetActive(false);
        }
		
		bool bResetClipping = false;

        giftWrapContent.SetMinMaxIndex(MailList.Count);
        if (ListCount != MailList.Count)
        {                                    
            giftWrapContent.UpdateChildren();
            if (bRefreshScroll)
            {
                giftscrollView.ResetPosition();
                giftWrapContent.ResetClipping();
                bRefreshScroll = false;
                bResetClipping = true;
            }
        }

        if( MailList.Count > 0 )
        {
            giftWrapContent.WrapContent();
        }

        // Clipping 계산
        if (!bResetClipping && giftWrapContent.transform.childCount > 0)
        {
            int iChildrenCount = 0;
            for (int i = 0; i < giftWrapContent.transform.childCount; i++)
            {
                if (giftWrapContent.transform.GetChild(i).gameObject.activeSelf
                    && giftscrollView.GetComponent<UIPanel>().IsVisible(giftWrapContent.transform.GetChild(i).position))
                {
                    iChildrenCount++;
                }
            }

            if (iChildrenCount <= 1)
            {
                giftWrapContent.ResetClipping();
            }
        }
    }

    public void OnInitializeGiftItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (MailList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);
            go.GetComponent<GiftItem>().SetGift(MailList[Mathf.Abs(realIndex)]);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Claims every gift through MailManager; the flag asks the next list update whose count
    /// changed to reset the scroll.
    /// </summary>
    public void SelectAllReceive()
    {
        bRefreshScroll = true;
        Singleton<GameManager>.instance.MailManager.RewardAllGift();
    }

    /// <summary>
    /// Opens the user search panel in its mail mode.
    /// </summary>
    public void SelectWriteMail()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FIND_USER_PANEL).GetComponent<FindUserPanel>().SetType(FindUserPanel.FIND_TYPE.TYPE_MAIL);
    }

    /// <summary>
    /// Unregisters the event added in Init so the hidden panel stops refreshing.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        EventListener.RemoveEvent(RefreshMailList);
    }

    /// <summary>
    /// Ascending date, so the oldest gift comes first, opposite to the mail and guild order; for
    /// example, dates 9 and 5 sort as 5, 9.
    /// </summary>
    int SortGiftItem(EFMailBoxList.Ack.Inbox a, EFMailBoxList.Ack.Inbox b)
    {
        if (a.date < b.date)
        {
            return -1;
        }
        else if (a.date > b.date)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// MailManager deletes only inside the confirmation popup's callback, while the flag is set
    /// before the question is asked, whatever the answer.
    /// </summary>
    public void SelectAllGuildMailDelete()
    {
        // 메세지
        bRefreshScroll = true;

        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Message_All_Delete", () =>
            {
                Singleton<GameManager>.instance.MailManager.AllMailDelete((int)MAIL_DELETE.DELETE_GUILD);
            }
        );
        
    }
}
