/*
 * Keeps the client's chat state: it joins a normal chat channel and, when the player is in a clan,
 * a clan channel, sends chat text, and gathers incoming chat, join results, broadcast notices and
 * locally built gain notices into four lists. Init registers the network handlers. A join ack goes
 * through EFChannelJoin, and for a clan channel that handler asks for a message key, whose ack
 * then requests the clan message list. Received chat, successful join acks and notices all pass
 * through SetMessageList, which picks lists by type and fields and raises "RecvMessage",
 * "UpdateNotice" and "UpdateChat" for the UI. The last normal channel and last typed text are kept
 * in PlayerPrefs under keys prefixed with the account UID, and clanMsgId holds the newest clan
 * message so later batches skip what was already added.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using WELVAVEX;

public class ChatManager
{
    public enum ADD_MESSAGE_TYPE
    {
        GAIN,
        EVOLUTION,
    }

    /// <summary>
    /// Consts in a struct so they can serve as case labels against a notify's int placeType;
    /// SetMessageList shows GAIN broadcasts only for SHOP, MAIL, EVENT and BINGO, and EVOLUTION or
    /// SUMMON broadcasts only for NONE.
    /// </summary>
    public struct ItemBroadcastPlaceType
    {
        public const int NONE = 0;
        public const int SHOP = 1;
        public const int DUNGEON = 2;
        public const int MAIL = 3;
        public const int EVENT = 4;
        public const int BINGO = 5;
        public const int DAILY = 6;
        public const int SALE_SHOP = 7;
        public const int WEEKLY_GACHA = 8;
        public const int ACHIEVEMENT = 9;
    }
    /// <summary>
    /// Matched against a notify's type; GainCharacterNotice picks SUMMON when the grade equals the
    /// start grade and EVOLUTION otherwise.
    /// </summary>
    public struct ItemBroadcastType
    {
        public const int GAIN = 1;
        public const int EVOLUTION = 2;
        public const int SUMMON = 3;
    }

    /// <summary>
    /// NONE matches the reason value 0, which EFChannelJoin treats as a successful join.
    /// </summary>
    public enum JOIN_ERROR_REASON
    {
        NONE = 0,
        OVER_CHANNEL_NUM = 1,
        CHANNEL_EXCEEDED = 2,
    }

    public struct MESSAGE_TYPE
    {
        public const int USER = 1;
        public const int ADD_MESSAGE = 2;
    }

    /// <summary>
    /// Set only from a successful normal-channel join ack, parsed from its string idx.
    /// </summary>
    public long ChannelID;
    /// <summary>
    /// Zero means no clan channel is recorded; SendGuildChannelJoin sends a clan join whenever the
    /// clan gid differs from this value, and the out notify and GuildChannelOut reset it to zero.
    /// </summary>
    public long GuildChannelID;
    /// <summary>
    /// Holds objects because entries are several unrelated ack and notify types, so readers must
    /// test each entry's type; every branch of SetMessageList that adds anything adds to this list,
    /// while the other three hold subsets.
    /// </summary>
    public List<object> messageAllList = new List<object>();
    public List<object> messageNormalList = new List<object>();
    public List<object> messageClanList = new List<object>();
    public List<object> messageSystemList = new List<object>();
    /// <summary>
    /// 1 selects the normal-channel branch and 2 the clan branch of SendEFChannelMessage(string);
    /// any other value sends nothing.
    /// </summary>
    public int SendChatType = 1;

    /// <summary>
    /// Highest clan msgId added so far; a clan list entry whose msgId is not above it is skipped.
    /// </summary>
    private long clanMsgId;
    /// <summary>
    /// Raised when a clan message arrives while the chat panel is not open; nothing in this class
    /// clears it.
    /// </summary>
    public bool newGuildChat;

    private int MAX_MSG_COUNT = 100;

    /// <summary>
    /// Registers the ack handlers with EventListener by delegate, so it has to run before
    /// ConnectChannel for the join ack to reach EFChannelJoin.
    /// </summary>
    public void Init()
    {
        EventListener.RegistEvent((EventListener.OneParameterFunc)EFChannelOutNotify);
        EventListener.RegistEvent((EventListener.OneParameterFunc)EFChannelMsgRecv);
        EventListener.RegistEvent((EventListener.OneParameterFunc)EFChannelJoin);
        EventListener.RegistEvent((EventListener.OneParameterFunc)EFClanMsgKey);
        EventListener.RegistEvent((EventListener.OneParameterFunc)EFClanMsgList);
    }

    public void SetSendChatType(int chatType)
    {
        SendChatType = chatType;
    }

    public void SetLastUserChatChanel(string channelIdx)
    {
        // Prefixing the key with the account UID keeps a separate saved channel for each account
        // on the same device.
        PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "LastUserChanelInfo", channelIdx);
    }

    public string GetLastUserChatChanel()
    {
        // "-1" is returned when nothing was saved, which ConnectChannel reads as no recorded
        // channel.
        return PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "LastUserChanelInfo", "-1");
    }

    public void SetLastChatMsg(string LastMsg)
    {
        PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "LastChatMsg", LastMsg);
    }

    public string GetLastChatMsg()
    {
        return PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "LastChatMsg", string.Empty);
    }

    /// <summary>
    /// With a saved channel it rejoins that one; otherwise it asks the game server for a channel
    /// index and GetChannel joins it. EFChannelJoin passes false after a failed normal join so the
    /// rejected saved channel is not tried again.
    /// </summary>
    public void ConnectChannel(bool bCheckRecordChannel = true)
    {   
        if (bCheckRecordChannel && GetLastUserChatChanel() != "-1")
        {
            SendEFChangeChannel(GetLastUserChatChanel());
        }
        else
        {
            WELVAVEX.EFGetChannelIdx.Req req = new WELVAVEX.EFGetChannelIdx.Req();
            req.SetCallBack(GetChannel);

            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
    }

    void GetChannel(string data)
    {
        // The index from the ack is passed on unchanged as the channel to join.
        WELVAVEX.EFGetChannelIdx.Ack ack = NJson.Decode<WELVAVEX.EFGetChannelIdx.Ack>(data);
        SendEFChangeChannel(ack.idx);
    }

    /// <summary>
    /// Sends a normal-channel join (type 1) and then tries the clan join; both acks come back
    /// through EFChannelJoin.
    /// </summary>
    public void SendEFChangeChannel(string ChannelID)
    {
        WELVAVEX.EFChannelJoin.Req req = new WELVAVEX.EFChannelJoin.Req();
        req.channelType = 1;
        req.idx = ChannelID;

        Singleton<GameManager>.instance.NetworkManager.SendWeb(req);

        SendGuildChannelJoin();
    }

    /// <summary>
    /// Both clauses need a nonzero clan gid and a grade other than 9 or 0; since a nonzero gid
    /// always differs from a zero GuildChannelID, the test reduces to gid != GuildChannelID.
    /// Example: gid 500 with GuildChannelID 0 sends a join, while GuildChannelID 500 sends none.
    /// </summary>
    public void SendGuildChannelJoin()
    {
        //클랜 채널 Join
        if ((Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 9 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 0 && GuildChannelID == 0) ||
            (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 9 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 0 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != GuildChannelID))
        {
            WELVAVEX.EFChannelJoin.Req req = new WELVAVEX.EFChannelJoin.Req();
            req.channelType = 2;
            req.idx = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid.ToString();

            Singleton<GameManager>.instance.NetworkManager.SendWeb(req);
        }
    }

    public void EFChannelJoin(object data)
    {
        WELVAVEX.EFChannelJoin.Ack ack = NJson.Decode<WELVAVEX.EFChannelJoin.Ack>(data.ToString());
        // Any nonzero reason means the join failed; the lists are not touched and, for a normal
        // channel, a fresh channel is requested.
        if (ack.reason != 0)
        {
            if (ack.channelType == 1)
                ConnectChannel(false);
            return;
        }

        // The join ack itself becomes a list entry, so the UI can show the join as a chat line.
        SetMessageList(ack);

        // Saving the ID both in memory and in PlayerPrefs lets the next ConnectChannel rejoin the
        // same channel; long.Parse throws if idx is not numeric.
        if (ack.idx != null && ack.channelType == 1 && ack.reason == 0)
        {
            ChannelID = long.Parse(ack.idx);
            SetLastUserChatChanel(ack.idx);
        }
        else if (ack.channelType == 2 && ack.reason == 0)
        {
            // The key request's ack arrives in EFClanMsgKey, which fetches the clan's stored
            // messages.
            WELVAVEX.EFClanMsgKey.Req req = new WELVAVEX.EFClanMsgKey.Req();
            req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
            Singleton<GameManager>.instance.NetworkManager.SendWeb(req);
        }

        // Raised after the lists and ChannelID are updated, so listeners read the new state.
        EventListener.TriggerEvent("RecvMessage");
        EventListener.TriggerEvent("SetChannelID");
    }

    public void EFClanMsgKey(object data)
    {
        WELVAVEX.EFClanMsgKey.Ack ack = NJson.Decode<WELVAVEX.EFClanMsgKey.Ack>(data.ToString());

        // A zero msgId means there is nothing to fetch, so no list request is sent.
        if (ack.msgId != 0)
        {
            EFClanMsgList(ack.msgId);
        }
    }

    /// <summary>
    /// Overload that sends the request; a call with a long binds here, while the object overload is
    /// the registered handler for the reply.
    /// </summary>
    public void EFClanMsgList(long msgId)
    {
        WELVAVEX.EFClanMsgList.Req req = new WELVAVEX.EFClanMsgList.Req();
        req.msgId = msgId;
        req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
        Singleton<GameManager>.instance.NetworkManager.SendWeb(req);
    }

    /// <summary>
    /// Hands the decoded batch to SetMessageList, which reverses it and drops messages already
    /// added.
    /// </summary>
    public void EFClanMsgList(object data)
    {
        WELVAVEX.EFClanMsgList.Ack ack = NJson.Decode<WELVAVEX.EFClanMsgList.Ack>(data.ToString());

        SetMessageList(ack);
    }

    /// <summary>
    /// Sends the text as given, with no splitting or Base64 encoding, unlike the one-argument
    /// overload.
    /// </summary>
    public void SendEFChannelMessage(string msg, int type)
    {
        WELVAVEX.EFChannelMessage.Req req = new WELVAVEX.EFChannelMessage.Req();
        req.channelType = type;
        req.msg = msg;
        req.iMsgType = 1;
        Singleton<GameManager>.instance.NetworkManager.SendWeb(req);
    }
    
    /// <summary>
    /// Splits text longer than the table's CHAT_LENGTH and sends the head at once, then calls
    /// itself on the rest. Example: with CHAT_LENGTH 50, a 120-character normal message goes out in
    /// three requests of 50, 50 and 20 characters. Lengths count UTF-16 chars, not bytes.
    /// </summary>
    public void SendEFChannelMessage(string msg)
    {
        string first = string.Empty;
        string second = string.Empty;

        switch (SendChatType)
        {
            case 1:
                if (msg.Length > ((int)TableManager.GetFixCByParameter("CHAT_LENGTH").Value))
                {
                    first = msg.Substring(0, ((int)TableManager.GetFixCByParameter("CHAT_LENGTH").Value));
                    second = msg.Remove(0, ((int)TableManager.GetFixCByParameter("CHAT_LENGTH").Value));
                }
                else
                {
                    first = msg;
                }

                EFChannelMessage.Req req1 = new EFChannelMessage.Req();
                req1.channelType = SendChatType;

                // The text is UTF-8 encoded and then Base64 encoded before being put on the
                // request.
                byte[] sendByte = System.Text.Encoding.UTF8.GetBytes(first.ToCharArray());
                req1.msg = System.Convert.ToBase64String(sendByte);

                Singleton<GameManager>.instance.NetworkManager.SendWeb(req1);
                break;
            case 2:
                // The clan limit is 7 less because the "(HH:mm)" suffix added below, such as
                // "(09:05)", is exactly 7 characters; with CHAT_LENGTH 50 each clan piece is at
                // most 43 characters before the suffix.
                if (msg.Length > ((int)TableManager.GetFixCByParameter("CHAT_LENGTH").Value) - 7)
                {
                    first = msg.Substring(0, ((int)TableManager.GetFixCByParameter("CHAT_LENGTH").Value) - 7);
                    second = msg.Remove(0, ((int)TableManager.GetFixCByParameter("CHAT_LENGTH").Value) - 7);
                }
                else
                {
                    first = msg;
                }

                //채팅 시간 넣기
                System.DateTime time = Singleton<GameManager>.instance.NetdataManager.GetLocalTime();
                // Added after splitting, so every piece carries its own timestamp.
                first += string.Format("({0:00}:{1:00})", time.Hour, time.Minute);

                EFClanChannelMsg.Req req2 = new EFClanChannelMsg.Req();
                // Clan messages go by clan gid instead of channel type.
                req2.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;

                byte[] sendByte2 = System.Text.Encoding.UTF8.GetBytes(first.ToCharArray());
                req2.msg = System.Convert.ToBase64String(sendByte2);

                Singleton<GameManager>.instance.NetworkManager.SendWeb(req2);
                break;
        }
        
        // The remainder is sent only after the head, so the requests keep the text's order; each
        // recursion uses the same SendChatType and cuts one more piece.
        if (!string.IsNullOrEmpty(second))
            SendEFChannelMessage(second);
    }

    public void EFChannelMsgRecv(object data)
    {
        WELVAVEX.EFChannelMsgRecv ack = NJson.Decode<WELVAVEX.EFChannelMsgRecv>(data.ToString());

        // Handler for live channel messages.
        SetMessageList(ack);        
    }


    /// <summary>
    /// The message is sorted into the lists by its runtime type and fields. Each list drops its
    /// oldest entries first until it is below MAX_MSG_COUNT; a batch may still pass the cap until
    /// the next call trims it back.
    /// </summary>
    public void SetMessageList(object ack)
    {
        // Trimming comes before adding: with MAX_MSG_COUNT 100, a list of 100 drops its first
        // entry to reach 99, and one add brings it back to 100.
        while (messageAllList.Count >= MAX_MSG_COUNT)
        {
            messageAllList.Remove(messageAllList[0]);
        }
        while (messageNormalList.Count >= MAX_MSG_COUNT)
        {
            messageNormalList.Remove(messageNormalList[0]);
        }
        while (messageClanList.Count >= MAX_MSG_COUNT)
        {
            messageClanList.Remove(messageClanList[0]);
        }

        // Exact type comparison, so a subclass of any of these types matches no branch and is
        // dropped.
        if (ack.GetType() == typeof(WELVAVEX.EFChannelMsgRecv))
        {
            WELVAVEX.EFChannelMsgRecv tAck = (WELVAVEX.EFChannelMsgRecv)ack;

            // Message types 1 and 3 are routed by channel type; type 2 goes only to the all list,
            // whatever its channel.
            switch (tAck.iMsgType)
            {
                case 1://사용자 채팅                   
                case 3:
                    switch (tAck.channelType)
                    {
                        case 1:
                            messageAllList.Add(tAck);
                            messageNormalList.Add(tAck);
                            EventListener.TriggerEvent("RecvMessage");
                            EventListener.TriggerEvent("UpdateNotice", tAck);
                            EventListener.TriggerEvent("UpdateChat", tAck);                           
                            break;
                        case 2:
                            messageAllList.Add(tAck);
                            messageClanList.Add(tAck);
                            // Recording the id here makes a later clan list fetch skip this
                            // message.
                            clanMsgId = tAck.msgId;
                            EventListener.TriggerEvent("RecvMessage");
                            EventListener.TriggerEvent("UpdateNotice", tAck);
                            EventListener.TriggerEvent("UpdateChat", tAck);
                            // No open chat panel means the player has not seen the message, so the
                            // flag and "UpdateChatInfo" signal an unread clan message.
                            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHAT_PANEL) == null)
                            {
                                newGuildChat = true;
                                EventListener.TriggerEvent("UpdateChatInfo");
                            }
                            break;
                    }
                    break;
                case 2:
                    messageAllList.Add(tAck);
                    EventListener.TriggerEvent("RecvMessage");
                    EventListener.TriggerEvent("UpdateNotice", tAck);
                    EventListener.TriggerEvent("UpdateChat", tAck);
                        break;
            }

        }
        else if (ack.GetType() == typeof(WELVAVEX.EFChannelJoin.Ack))
        {
            WELVAVEX.EFChannelJoin.Ack tAck = (WELVAVEX.EFChannelJoin.Ack)ack;

            // Adds the join ack as an entry when it succeeded or carries a positive reason.
            if (tAck.result == "success" || tAck.reason > 0)
            {
                switch (tAck.channelType)
                {
                    case 1:
                        messageAllList.Add(tAck);
                        messageNormalList.Add(tAck);
                        EventListener.TriggerEvent("RecvMessage");
                        EventListener.TriggerEvent("UpdateNotice", tAck);
                        EventListener.TriggerEvent("UpdateChat", tAck);
                        break;
                    case 2:
                        messageAllList.Add(tAck);
                        messageClanList.Add(tAck);
                        EventListener.TriggerEvent("RecvMessage");
                        EventListener.TriggerEvent("UpdateNotice", tAck);
                        EventListener.TriggerEvent("UpdateChat", tAck);
                        break;
                }
            }
        }
        else if (ack.GetType() == typeof(WELVAVEX.EFHeartBeat.Ack))
        {
            WELVAVEX.EFHeartBeat.Ack tAck = (WELVAVEX.EFHeartBeat.Ack)ack;

            foreach (WELVAVEX.EFHeartBeat.Notify nty in tAck.notifys)
            {
                // Skips the player's own broadcasts; GainCharacterNotice sets uid to -1 so its
                // locally built notices are not skipped here as the player's own.
                if (nty.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID())
                {
                    continue;
                }

                // Currencies 21 and 8001 share the item filter below, 13 is added without further
                // checks, and any other currency is dropped.
                switch (nty.currency)
                {
                    case 21:
                    case 8001:
                        //공지사항 : 장비 획득, 장비 진화, 소환
                        switch (nty.type)
                        {
                            case ItemBroadcastType.GAIN:
                                switch (nty.placeType)
                                {
                                    // GAIN notices from any place not listed here, DUNGEON among
                                    // them, are dropped.
                                    case ItemBroadcastPlaceType.SHOP:
                                    case ItemBroadcastPlaceType.MAIL:
                                    case ItemBroadcastPlaceType.EVENT:
                                    case ItemBroadcastPlaceType.BINGO:
                                        messageAllList.Add(nty);
                                        messageSystemList.Add(nty);
                                        EventListener.TriggerEvent("RecvMessage");
                                        EventListener.TriggerEvent("UpdateNotice", nty);
                                        EventListener.TriggerEvent("UpdateChat", nty);
                                        break;
                                }
                                break;
                            case ItemBroadcastType.EVOLUTION:
                                switch (nty.placeType)
                                {
                                    case ItemBroadcastPlaceType.NONE:
                                        messageAllList.Add(nty);
                                        messageSystemList.Add(nty);
                                        EventListener.TriggerEvent("RecvMessage");
                                        EventListener.TriggerEvent("UpdateNotice", nty);
                                        EventListener.TriggerEvent("UpdateChat", nty);
                                        break;
                                }
                                break;
                            case ItemBroadcastType.SUMMON:
                                switch (nty.placeType)
                                {
                                    case ItemBroadcastPlaceType.NONE:
                                        {                                            
                                            messageAllList.Add(nty);
                                            messageSystemList.Add(nty);
                                            EventListener.TriggerEvent("RecvMessage");
                                            EventListener.TriggerEvent("UpdateNotice", nty);
                                            EventListener.TriggerEvent("UpdateChat", nty);
                                        }
                                        break;
                                }
                                break;
                        }
                        break;
                    case 13:
                        messageAllList.Add(nty);
                        messageSystemList.Add(nty);
                        EventListener.TriggerEvent("RecvMessage");
                        EventListener.TriggerEvent("UpdateNotice", nty);
                        EventListener.TriggerEvent("UpdateChat", nty);
                        break;
                }
            }
        }
        else if(ack.GetType() == typeof(WELVAVEX.EFClanMsgList.Ack))
        {
            WELVAVEX.EFClanMsgList.Ack tAck = (WELVAVEX.EFClanMsgList.Ack)ack;

            // Reverse changes the ack's list in place. The skip test then lets a message through
            // only if its msgId is above every one already added. Example: clanMsgId 10 and
            // reversed ids [9, 11, 12] add 11 and 12 and leave clanMsgId at 12.
            tAck.messages.Reverse();

            foreach (var msg in tAck.messages)
            {
                if (clanMsgId >= msg.msgId)
                    continue;

                messageAllList.Add(msg);
                messageClanList.Add(msg);
                clanMsgId = msg.msgId;
                EventListener.TriggerEvent("RecvMessage");
                EventListener.TriggerEvent("UpdateNotice", msg);
                EventListener.TriggerEvent("UpdateChat", msg);
            }
        }
        else if(ack.GetType() == typeof(WELVAVEX.Event.Item))//장비 수령 완료 공지
        {
            // Equipment-received and friend-added notices go to all four lists, so they show in
            // every chat tab.
            messageAllList.Add(ack);
            messageNormalList.Add(ack);
            messageClanList.Add(ack);
            messageSystemList.Add(ack);
            EventListener.TriggerEvent("RecvMessage");
            EventListener.TriggerEvent("UpdateNotice", ack);
            EventListener.TriggerEvent("UpdateChat", ack);
        }
        else if (ack.GetType() == typeof(WELVAVEX.AckBase.FNty))//친구 추가 공지
        {
            messageAllList.Add(ack);
            messageNormalList.Add(ack);
            messageClanList.Add(ack);
            messageSystemList.Add(ack);
            EventListener.TriggerEvent("RecvMessage");
            EventListener.TriggerEvent("UpdateNotice", ack);
            EventListener.TriggerEvent("UpdateChat", ack);
        }
    }
    
    void EFChannelOutNotify(object Parma)
    {
        // Decoding runs as a coroutine on GameManager, so the reset happens after this method
        // returns.
        Singleton<GameManager>.instance.StartCoroutine(NJson.LateDecode<WELVAVEX.EFChannelOutNotify>(Parma.ToString(), (WELVAVEX.EFChannelOutNotify ack) =>
        {
            if (ack.channelType == 2)            
            {
                // Clearing the ID lets the next SendGuildChannelJoin join the clan channel again.
                GuildChannelID = 0;
            }
        }));
    }

    public void GuildChannelOut()
    {
        GuildChannelID = 0;
    }

    public void Clear()
    {
        EventListener.RemoveEvent((EventListener.OneParameterFunc)EFChannelOutNotify);
        EventListener.RemoveEvent((EventListener.OneParameterFunc)EFChannelMsgRecv);
        EventListener.RemoveEvent((EventListener.OneParameterFunc)EFChannelJoin);
    }

    /// <summary>
    /// Builds a heartbeat ack locally with one GAIN notify per qualifying character and passes it
    /// through SetMessageList, so the same filters apply: it shows only when placeType is SHOP,
    /// MAIL, EVENT or BINGO. A null list returns at once, and a list with no qualifying character
    /// adds nothing.
    /// </summary>
    public void GainCharacterNotice(List<int> charList, int placeType, int placeValue)
    {
        if (charList == null)
        {
            return;
        }
        
        WELVAVEX.EFHeartBeat.Ack ack = new EFHeartBeat.Ack();

        foreach (int charGroupIdx in charList)
        {
            RowDataContainer.Char_List.DataSegment charInfo = TableManager.GetChar_ListByCharGroupIndex(charGroupIdx);
            if (charInfo == null)
            {
                continue;
            }
            else
            {
                if (charInfo.ObtainNotice == 0)
                {
                    continue;
                }

                // Characters whose start grade is below NOTICE_CHAR_GET are skipped. Example: with
                // a threshold of 5, start grade 4 is skipped and 5 is kept.
                if (TableManager.GetFixCByParameter("NOTICE_CHAR_GET").Value > charInfo.Start_Grade)
                {
                    continue;
                }

                EFHeartBeat.Notify nty = new EFHeartBeat.Notify();
                nty.currency = 21;
                nty.type = ChatManager.ItemBroadcastType.GAIN;
                nty.uid = -1;
                nty.nick = Singleton<GameManager>.instance.NetdataManager.GetNickName();
                nty.placeType = (int)placeType;
                nty.placeValue = placeValue;
                nty.idx = charGroupIdx;
                nty.grade = charInfo.Start_Grade;
                ack.notifys.Add(nty);
            }
        }

        SetMessageList(ack);
    }

	/// <summary>
	/// Announces a single character at the given grade: a grade equal to the start grade is a
	/// summon checked against NOTICE_CHAR_GET, and a higher grade is an evolution checked against
	/// NOTICE_CHAR_EVO. Example: start grade 3 with grade 3 and NOTICE_CHAR_GET 4 returns, and
	/// grade 5 with NOTICE_CHAR_EVO 5 posts an EVOLUTION notice.
	/// </summary>
	public void GainCharacterNotice(int charGID, int grade)
    {
        WELVAVEX.EFHeartBeat.Ack ack = new EFHeartBeat.Ack();
        RowDataContainer.Char_List.DataSegment charInfo = TableManager.GetChar_ListByCharGroupIndex(charGID);
        if (charInfo == null)
        {
            return;
        }

        if (charInfo.ObtainNotice == 0)
        {
            return;
        }

        if (charInfo.Start_Grade == grade &&
           TableManager.GetFixCByParameter("NOTICE_CHAR_GET").Value > grade)
        {
            return;
        }

        if (charInfo.Start_Grade < grade &&
           TableManager.GetFixCByParameter("NOTICE_CHAR_EVO").Value > grade)
        {
            return;
        }

        EFHeartBeat.Notify nty = new EFHeartBeat.Notify();
        nty.currency = 21;
        if (charInfo.Start_Grade == grade)
            nty.type = ChatManager.ItemBroadcastType.SUMMON;
        else
            nty.type = ChatManager.ItemBroadcastType.EVOLUTION;
        nty.uid = -1;
        nty.nick = Singleton<GameManager>.instance.NetdataManager.GetNickName();
        // NONE is the one place that SetMessageList accepts for EVOLUTION and SUMMON notices.
        nty.placeType = ChatManager.ItemBroadcastPlaceType.NONE;
        nty.placeValue = 0;
        nty.idx = charGID;
        nty.grade = grade;

        ack.notifys.Add(nty);

        SetMessageList(ack);
    }

    /// <summary>
    /// Continues only for SHOP, DUNGEON or MAIL places or the two placeValue codes listed, and
    /// returns early when the account holds no spirit with this gid.
    /// </summary>
    public void GainSpiritNotice(long gid, int placeType, int placeValue)
    {
        if (placeType == ItemBroadcastPlaceType.SHOP || 
            placeType == ItemBroadcastPlaceType.DUNGEON || 
            placeType == ItemBroadcastPlaceType.MAIL || 
            placeValue == 34 || 
            placeValue == 35)
        {
            WELVAVEX.EFHeartBeat.Ack ack = new EFHeartBeat.Ack();
            WELVAVEX.Spirit spirit = Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(gid);
            if (spirit == null)
            {
                return;
            }

            SetMessageList(ack);
        }
    }
}
