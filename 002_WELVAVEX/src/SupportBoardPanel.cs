/*
 * Shows one character's profile with a guestbook of posts that can be switched between a best list
 * and a paged recent list, and posts new messages. Init fills the profile from the table row
 * passed in and, when the player owns the character, from that owned data, then loads the best
 * list. Posting takes two requests: an auth key from the game server, then the write to the
 * guestbook server, whose reply reloads the recent list. Both list replies rebuild every row from
 * scratch, and curState records which list was last loaded so the scroll view resets only when the
 * list changes.
 */
using System;
using System.Collections.Generic;
using WELVAVEX;
using UnityEngine;

public class SupportBoardPanel : BasePanel
{
    public UILabel					CharacterName;
    public UISprite				Type;
    public UILabel					TypeValue;
    public UISprite				Attridute;
    public UILabel					AttriduteValue;
    public UISprite				Position;
    public UILabel					PositionValue;
    public UISprite				RangeType;
    public UILabel					RangeTypeValue;
    public UILabel					BattlePointLabel;
    public GameObject				Character3DRoot;
    public GameObject				Character3DPrefab;
    public GameObject				bestButtonBackground;
    public GameObject				latelyButtonBackground;
    public GameObject				listRoot;
    public GameObject				listItem;
    public UIPanel					bg;
    public UIInput					ChatInput;

    LDCharacterProperty charData;
    /// <summary>
    /// Recent posts accumulated across pages; cleared only when the recent list is opened afresh.
    /// </summary>
    List<GuestBook> latelyList = new List<GuestBook>();
    /// <summary>
    /// Passed to the trailing row: true once the recent list has no more pages, and always true for
    /// the best list.
    /// </summary>
    bool lastCheck = false;
    /// <summary>
    /// True when the reply belongs to a different list than the one shown before, so the scroll
    /// resets.
    /// </summary>
    bool scollRepositionCheck = false;

    public STATE curState = STATE.BEST;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        charData = (LDCharacterProperty)data.relayValue;

        // Placed one depth below the asset panel, so that panel must already be open.
        this.bg.depth = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<UIPanel>().depth - 1;

        WELVAVEX.Character characterInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charData.Evolution_Group_Index);

        GameObject char3d = NGUITools.AddChild(this.Character3DRoot, this.Character3DPrefab);
        Common_3dCharacter charScript = char3d.GetComponent<Common_3dCharacter>();
        // An unowned or grade-0 character is shown at its table start grade with no costume;
        // otherwise the owned grade and costume are used.
        charScript.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, charData.Evolution_Group_Index, ((characterInfo != null && characterInfo.grade != 0)? characterInfo.grade : charData.Start_Grade), (characterInfo != null) ? characterInfo.costume.id : 0);

        if(characterInfo == null || characterInfo.grade == 0) CharacterName.text = Util.GetCharacterName(charData) + " " + TableManager.ParseUICode("Acc_Level_Up_3", true) + "1";
        else CharacterName.text = Util.GetCharacterName(charData) + " " + TableManager.ParseUICode("Acc_Level_Up_3", true) + characterInfo.level.ToString();

        this.Type.spriteName			= Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)charData.Hero);
        this.TypeValue.text				= Util.GetCharacterTypeString((CHARACTER_TYPE)charData.Hero);

        Singleton<GameManager>.instance.UIManager.SetIcon(this.Attridute, Util.GetAttributeIconName((ATTRIBUTE)charData.Attribute));
        this.AttriduteValue.text		= Util.GetAttriduteString((ATTRIBUTE)charData.Attribute, false);

        this.Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)charData.Position);
        this.PositionValue.text			= Util.GetPositionString((CHARACTER_POSITION)charData.Position);

        Singleton<GameManager>.instance.UIManager.SetIcon(this.RangeType, Util.GetCharacterRangeTypeSpriteName(charData.TypeID));
        this.RangeTypeValue.text		= Util.GetCharacterRangeTypeString(charData.TypeID);

        // Without owned data the battle point comes from a temporary character at start grade,
        // level 1 and item advance 1, matching the level 1 shown in the name.
        if(characterInfo == null || characterInfo.grade == 0)
        {
            WELVAVEX.Character temp = new WELVAVEX.Character();
            temp.charGrp = charData.Evolution_Group_Index;
            temp.grade = charData.Start_Grade;
            temp.level = 1;
            temp.itemAdvance = 1;
            LDPawnStatInfo tempStatInfo = CharacterGenerator.GenerateStatInfo(charData, temp, 0);

            this.BattlePointLabel.text = String.Concat(TableManager.ParseUICode("Battle_Point_2", true), ": " , Util.GetCharacterStatStrength(temp, charData, tempStatInfo).ToString());
        }
        else
        {
            LDPawnStatInfo tempStatInfo = CharacterGenerator.GenerateStatInfo(charData, characterInfo, 0);
            this.BattlePointLabel.text = String.Concat(TableManager.ParseUICode("Battle_Point_2", true), ": ", Util.GetCharacterStatStrength(characterInfo, charData, tempStatInfo).ToString());
        }

        SelectBestTap();
    }

    void Update()
    {
        // Enter on either part of the keyboard posts the input, polled every frame.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            MessageWrite();
        }
    }
    public void OnSubmit()
    {
        // Caps the message at 150 characters.
        if (this.ChatInput.value.Length > 150)
        {
            this.ChatInput.value = this.ChatInput.value.Substring(0, 150);
        }
    }
    public void CheckInput()
    {
    }
    public void MessageWrite()
    {
        // The message needs at least two characters; shorter input shows the error popup instead
        // of sending.
        if (this.ChatInput.value != string.Empty && this.ChatInput.value.Length > 1)
        {
            this.GetKey();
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
        // The key from the first request authorises the write.
        SendGuestBookWrite(ack.authKey);
    }
    void SendGuestBookWrite(string key)
    {
        EFGuestBookWrite.Req req = new EFGuestBookWrite.Req();
        req.authKey = key;
        req.nick = Singleton<GameManager>.instance.NetdataManager.GetNickName();
        req.charGrp = this.charData.Evolution_Group_Index;
        req.level = Singleton<GameManager>.instance.NetdataManager.GetAccLevel();
        // The text passes through the chat prohibited-word filter before sending.
        req.context = TableManager.ParseProhibitByApply(this.ChatInput.value, PROHIBIT.PROHIBIT_CHAT);
        req.SetCallBack(SendGuestBookWriteAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, req);
        // The input is cleared as soon as the request is sent, without waiting for its reply.
        ChatInput.value = string.Empty;
    }
    void SendGuestBookWriteAck(string data)
    {
        // Setting BEST first makes the recent-list reply see a list change, so the scroll resets.
        this.curState = STATE.BEST;
        SelectLatelyTap();
    }

    void SetBookList(List<GuestBook> bookList)
    {
        // The loop runs one step past the end: the extra row is the trailing item set from
        // lastCheck, so an empty list still shows one row.
        for (int i = 0; i <= bookList.Count; ++i)
        {
            GameObject child = NGUITools.AddChild(this.listRoot, this.listItem);
            if (i == bookList.Count)
            {
                child.GetComponent<SupportBoardListItem>().SetEmpty(lastCheck);
            }
            else
            {
                child.GetComponent<SupportBoardListItem>().Set(bookList[i], this.charData.Evolution_Group_Index);
            }
        }

        listRoot.GetComponent<UITable>().Reposition();

        // The scroll position is kept when paging within the same list.
        if(scollRepositionCheck)
        {
            listRoot.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    public void DelecteBook(long seqNo)
    {
        // Returns right after Remove, since continuing a foreach over a modified List throws; an
        // unknown seqNo changes nothing. Only the recent list is searched.
        foreach (GuestBook book in latelyList)
        {
            if (book.seqNo == seqNo)
            {
                latelyList.Remove(book);
                if (this.listRoot.transform.childCount > 0) NGUITools.RemoveAllChild(this.listRoot);
                SetBookList(latelyList);
                return;
            }
        }
    }

    public void MoreBook()
    {
        // The last loaded post's seqNo is the paging cursor; an empty latelyList throws here.
        SelectLatelyTap(latelyList[latelyList.Count-1].seqNo);
    }
    
    public void SelectBestTap()
    {
        if (this.listRoot.transform.childCount > 0) NGUITools.RemoveAllChild(this.listRoot);
        bestButtonBackground.SetActive(true);
        latelyButtonBackground.SetActive(false);
        EFGuestBookBestList.Req req = new EFGuestBookBestList.Req();
        req.charGrp = this.charData.Evolution_Group_Index;
        req.SetCallBack(GuestBookBestListAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, req);
    }
    void GuestBookBestListAck(string data)
    {
        EFGuestBookBestList.Ack ack = NJson.Decode<EFGuestBookBestList.Ack>(data);
        // The best list has no paging, so its trailing row always shows the end state.
        this.scollRepositionCheck = this.curState != STATE.BEST;
        this.lastCheck = true;
        this.curState = STATE.BEST;
        SetBookList(ack.best);
    }

    public void SelectLatelyTap(Int64 seqNo = 0)
    {
        if(this.listRoot.transform.childCount > 0) NGUITools.RemoveAllChild(this.listRoot);

        // seqNo 0 starts the recent list over and switches the tab highlight; any other value
        // keeps the loaded posts and fetches another page from that seqNo.
        if (seqNo == 0)
        {
            latelyList.Clear();
            lastCheck = false;
            bestButtonBackground.SetActive(false);
            latelyButtonBackground.SetActive(true);
        }

        EFGuestBookList.Req req = new EFGuestBookList.Req();
        req.charGrp = this.charData.Evolution_Group_Index;
        req.seqNo = seqNo;
        // Page size comes from the BBS_NEW_VIEW fixed parameter.
        req.count = (int)TableManager.GetFixCByParameter("BBS_NEW_VIEW").Value;
        req.SetCallBack(GuestBookListAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, req);
    }
    void GuestBookListAck(string data)
    {
        EFGuestBookList.Ack ack = NJson.Decode<EFGuestBookList.Ack>(data);
        // A short page means no more posts. With a page size of 10, a reply of 7 sets lastCheck,
        // while 10 leaves it false so more can load.
        if (ack.books.Count == 0 || ack.books.Count < (int)TableManager.GetFixCByParameter("BBS_NEW_VIEW").Value)
        {
            this.lastCheck = true;
        }

        this.scollRepositionCheck = this.curState != STATE.LATELY;
        this.curState = STATE.LATELY;
        // New posts are appended and the whole accumulated list is rebuilt.
        latelyList.AddRange(ack.books.ToArray());
        SetBookList(latelyList);
    }

    public override void OnEscape()
    {
        CloseClick();
    }

    /// <summary>
    /// Which list was last loaded into listRoot.
    /// </summary>
    public enum STATE
    {
        BEST,
        LATELY,
    }
}
