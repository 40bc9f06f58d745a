/*
 * Turns server chat, broadcast and notification packets into display strings, and formats dates,
 * time spans, guild labels, team averages and friend CP states for the UI. GetChatMessage picks a
 * branch by the exact runtime type of its argument, and GetItemBroadcastPlaceString supplies the
 * "where" part of item-acquisition broadcasts. The time helpers build text by joining numbers with
 * localized unit strings from TableManager.ParseUICode. Several helpers read shared state from
 * Singleton<GameManager>.instance: server time, the character list, event data and saved team
 * data. The multi-PVP helper filters owned characters by a team attribute mask, sorts them and
 * takes at most five assigned to the requested team.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RowDataContainer;
using WELVAVEX;
using static WELVAVEX.Opponent;
using static WELVAVEX.Account;
using static WELVAVEX.Event;
using TextInterpretor;
using UnityEngine;

public partial class Util
{
    #region 채팅 메시지 생성
    // 채팅 메시지 생성
    // @param Msg 메시지 데이터 
    public static string GetChatMessage(System.Object Msg)
    {
        #region 채널 입장 메시지
        // Branches compare Msg.GetType() with typeof for equality, so a subclass of a listed type
        // matches no branch and gets string.Empty. A null Msg throws NullReferenceException here.
        // A matched branch whose inner switch finds no case also falls through to the final return
        // string.Empty.
        if (Msg.GetType() == typeof(WELVAVEX.EFChannelMsgRecv))
        {
            WELVAVEX.EFChannelMsgRecv data = (WELVAVEX.EFChannelMsgRecv)Msg;
            switch (data.iMsgType)
            {
                // Types 1 and 2 return the raw message text. Any other type except 3 leaves the
                // switch and ends at the final string.Empty.
                case 1:
                    return data.msg;
                case 2:
                    return data.msg;
                case 3:
                    // Type 3 carries a replay share as Base64 text of UTF-8 JSON.
                    // Convert.FromBase64String throws FormatException on malformed input. The
                    // decoded info fills the replay-share template with both nicknames and a
                    // dungeon-type label.
                    byte[] staticPoolGUID = Convert.FromBase64String(data.msg);
                    string json = Encoding.UTF8.GetString(staticPoolGUID);
                    REPLAY_SHARE_INFO info = NJson.Decode<REPLAY_SHARE_INFO>(json);
                    return LDStringParser.Format(TableManager.ParseUICode("Replay_Share_UI_02", false), info.nick, info.opNick, GetDungeonTypeString(info.dungeonType));
            }
        }
        else if (Msg.GetType() == typeof(WELVAVEX.EFChannelJoin.Ack))
        {
            WELVAVEX.EFChannelJoin.Ack data = (WELVAVEX.EFChannelJoin.Ack)Msg;
            // The reason checks run before channelType, so a join that failed with reason 1 or 2
            // gets the error text whatever its channel type.
            if (data.reason == 1) return TableManager.ParseUICode("Chatting_UI_10");       // 이미 참가중인 채널
            else if (data.reason == 2) return TableManager.ParseUICode("Chatting_UI_11");  // 자리가 없음
            switch (data.channelType)
            {
                case 1:
                    // Channel type 1 puts the channel number data.idx into the template. Channel
                    // types other than 1 and 2 fall through to string.Empty.
                    return LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_7", false), data.idx);  // [D] 입장했습니다
                case 2:
                    return TableManager.ParseUICode("Chatting_UI_8");                                                 // RM 입장했습니다
            }
        }
        #endregion 채널 입장 메시지
        #region 아이템 획득 메시지
        else if (Msg.GetType() == typeof(EFHeartBeat.Notify))
        {
            EFHeartBeat.Notify data = (EFHeartBeat.Notify)Msg;
            // Currencies 21 and 8001 share the character-or-spirit path, which branches on
            // data.type and then on placeType. Currency 13 uses the spirit-table path. Any other
            // currency, and any unlisted type or placeType, reaches the final string.Empty.
            switch (data.currency)
            {
                case 21:
                case 8001:      // 캐릭터 or 정령
                    switch (data.type)
                    {
                        case 1:     // 조각
                            switch (data.placeType)
                            {
                                case 1: // 드롭
                                case 3: // 가챠
                                case 4: // 이벤트
                                case 5: // 빙고
                                    // The character is built from data.idx and data.grade. Its two
                                    // name parts go inside the grade color tag, closed by "[-]",
                                    // and the grade number is added as a separate argument.
                                    LDCharacterProperty charProp = new LDCharacterProperty((int)data.idx, data.grade);
                                    string color = Util.GetGradeColorTag(data.grade);
                                    // Place types 1, 3, 4 and 5 all reach this line.
                                    // GetItemBroadcastPlaceString turns placeType and placeValue
                                    // into the location text that fills the first template slot.
                                    string placeString = Util.GetItemBroadcastPlaceString(data.placeType, data.placeValue);

                                    return LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_17", false),
                                        placeString, color + charProp.ClassFirstName + " " + charProp.ClassName + "[-]",
                                        data.grade.ToString());
                            }
                            break;
                        case 2:     // 획득
                            switch (data.placeType)
                            {
                                case 0:     // 지급
                                    // Types 2 and 3 show text only for placeType 0, and each uses
                                    // its own template code. Other place types break out to the
                                    // final string.Empty.
                                    LDCharacterProperty charProp = new LDCharacterProperty((int)data.idx, data.grade);
                                    string color = Util.GetGradeColorTag(data.grade);
                                    return LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_18", false), color + charProp.ClassFirstName + " " + charProp.ClassName + "[-]", data.grade.ToString());
                            }
                            break;
                        case 3:     // 진화
                            switch (data.placeType)
                            {
                                case 0:     // 지급
                                    LDCharacterProperty charProp = new LDCharacterProperty((int)data.idx, data.grade);
                                    string color = Util.GetGradeColorTag(data.grade);
                                    return LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_19", false), color + charProp.ClassFirstName + " " + charProp.ClassName + "[-]", data.grade.ToString());
                            }
                            break;
                    }
                    break;
                case 13:    // 정령
                    switch (data.placeType)
                    {
                        case 1:     // 상점
                            // For the shop, placeValue is a goods category, and the name of its
                            // first row stands for the place. The message is built only when that
                            // category has at least one row and the spirit index resolves.
                            RowDataContainer.Goods.DataSegment[] goods = TableManager.GetGoodsByCategory((int)data.placeValue);
                            RowDataContainer.Spirit.DataSegment spirit = TableManager.GetSpiritByIndex(data.idx);
                            if(goods != null && goods.Length > 0 && spirit != null)
                            {
								return LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_21", false), goods[0].Name, Util.GetSpiritGradeLabel(spirit.Grade), spirit.Name);
                            }
                            break;
                        case 2:     // 던전
                            // For a dungeon, placeValue is a stage ID and its stage name fills the
                            // place slot. A stage or spirit that doesn't resolve gives
                            // string.Empty.
                            RowDataContainer.StageInfo.DataSegment stageInfo = TableManager.GetStageInfoByStageID(data.placeValue);
                            RowDataContainer.Spirit.DataSegment spirit2 = TableManager.GetSpiritByIndex(data.idx);
                            if (stageInfo != null && spirit2 != null)
                            {
								return LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_21", false), stageInfo.StageName, Util.GetSpiritGradeLabel(spirit2.Grade), spirit2.Name);
                            }
                            break;
                        case 3:     // 이벤트
                            RowDataContainer.Spirit.DataSegment spirit3 = TableManager.GetSpiritByIndex(data.idx);
                            if (spirit3 != null)
                            {
                                return LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_21", false), TableManager.ParseUICode("Common_UI_18"), Util.GetSpiritGradeLabel(spirit3.Grade), spirit3.Name);
                            }
                            break;
                        // Any other placeType treats placeValue as a currency ID and shows its
                        // currency name as the place. Every spirit branch uses the same template
                        // with the arguments place, grade label and spirit name.
                        default:
                            RowDataContainer.Spirit.DataSegment spirit4 = TableManager.GetSpiritByIndex(data.idx);
                            if (spirit4 != null)
                            {
                                return LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_21", false), GetCurrencyName((int)data.placeValue), Util.GetSpiritGradeLabel(spirit4.Grade), spirit4.Name);
                            }
                            break;
                    }
                    break;
            }
        }
        #endregion 아이템 획득 메시지
        #region 길드 채팅 메시지
        else if (Msg.GetType() == typeof(WELVAVEX.EFClanMsgList.Ack.Msg))
        {
            // 길드 채팅 메시지 리턴
            WELVAVEX.EFClanMsgList.Ack.Msg data = (WELVAVEX.EFClanMsgList.Ack.Msg)Msg;
            // Guild messages of type 3 are decoded like replay shares in the channel branch. Every
            // other type returns data.msg unchanged.
            switch (data.iMsgType)
            {
                case 3:
                    byte[] staticPoolGUID = Convert.FromBase64String(data.msg);
                    string json = Encoding.UTF8.GetString(staticPoolGUID);
                    REPLAY_SHARE_INFO info = NJson.Decode<REPLAY_SHARE_INFO>(json);
                    return LDStringParser.Format(TableManager.ParseUICode("Replay_Share_UI_02", false), info.nick, info.opNick, GetDungeonTypeString(info.dungeonType));
            }
            return data.msg;
        }
        #endregion 길드 채팅 메시지
        #region 이벤트 메시지
        else if (Msg.GetType() == typeof(WELVAVEX.Event.Item))
        {
            WELVAVEX.Event.Item data = (WELVAVEX.Event.Item)Msg;
            
            // The event description is resolved through the EventManager string table and wrapped
            // in a bracketed color tag that "[-]" closes.
            string eventString = Singleton<GameManager>.instance.EventManager.GetString(data.desc.EventDesc);
            return "[66FF33]" + eventString + "[-]";
        }
        else if (Msg.GetType() == typeof(WELVAVEX.AckBase.FNty))
        {
            WELVAVEX.AckBase.FNty data = (WELVAVEX.AckBase.FNty)Msg;
            // data.idx is read as a stage ID. If the stage is unknown the whole notification is
            // dropped as an empty string and no partial text is shown.
            RowDataContainer.StageInfo.DataSegment stageInfo = TableManager.GetStageInfoByStageID(data.idx);
            if (stageInfo == null)
            {
                return string.Empty;
            }
            string strFriendDungeonPush = LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_Push_1", false), data.nick, stageInfo.StageName);
            // The formatted friend-dungeon text is wrapped in its own color tag, the same way as
            // the event message.
            strFriendDungeonPush = "[24FCFF]" + strFriendDungeonPush + "[-]";
            return strFriendDungeonPush;
        }
        #endregion 이벤트 메시지
        return string.Empty;
    }

    // 아이템 획득 메시지에서 장소 정보 텍스트 루틴
    public static string GetItemBroadcastPlaceString(int placeType, long placeValue)
    {
        // Place types are 1, 3, 4 and 5. Any other value, or a lookup that returns null, gives
        // string.Empty, which the caller puts into its template without a check.
        switch (placeType)
        {
            case 1:  // 드롭
                // The cast keeps placeValue to the int range of category IDs. A non-null array is
                // read at index 0, and Format is called with no arguments, so only the name
                // template itself is processed.
                Goods.DataSegment[] dataSegment = TableManager.GetGoodsByCategory((int)placeValue);
                if (dataSegment != null)
                {
                    return LDStringParser.Format(dataSegment[0].Name);
                }
                break;
            case 3:  // 가챠
                return GetCurrencyName((int)placeValue);
            case 4:  // 이벤트
                // placeValue is used as the event key. The event's title text, not its
                // description, becomes the place text.
                WELVAVEX.Event.Item data = Singleton<GameManager>.instance.EventManager.GetEventItem(placeValue);
                if (data != null)
                {
                    return Singleton<GameManager>.instance.EventManager.GetString(data.title);
                }
                break;
            case 5: // 빙고
                return TableManager.ParseUICode("Bingo_Event_UI_01");
        }
        return string.Empty;
    }
    #endregion 채팅 메시지 생성
    #region 좌표/텍스트 표현
    // 해당 UI가 화면 안에 있는지 확인
    public static bool IsScreenInRect(Rect rc)
    {
        // The rect is tested against bounds centered on the screen middle, half the screen size
        // each way. All four limits are strict, so touching an edge counts as outside. Example: on
        // a 1080-wide screen, xMin must be greater than -540 and xMax less than 540.
        bool flagX1 = rc.xMin > -Screen.width/2f;
        bool flagX2 = rc.xMax < Screen.width/2f;
        bool flagY1 = rc.yMin > -Screen.height/2f;
        bool flagY2 = rc.yMax < Screen.height/2f;

        if (flagX1 && flagX2 && flagY1 && flagY2) return true;

        return false;
    }
    // "시:분:초" 텍스트 스트링으로 변환
    // @param HHMMSS 
    public static string ParseDateTimeHMS(string HHMMSS)
    {
        // HHMMSS format example. 124322(12시 43분 22초)
        string timeString = HHMMSS.Substring(0, 2) + TableManager.ParseUICode("VIP_UI_8") + HHMMSS.Substring(2, 2) + TableManager.ParseUICode("VIP_UI_9") + HHMMSS.Substring(4, 2) + TableManager.ParseUICode("VIP_UI_10");

        // The input must have at least six characters, or Substring throws
        // ArgumentOutOfRangeException. Two-digit pairs are copied as they are, so leading zeros
        // stay, e.g. "090500" gives 09, 05 and 00 with their unit strings.
        return timeString;
    }
    // "XX년 X월 X일" 텍스트 스트링으로 변환
    // @param dateTime 
    public static string ParseDateTimeYMD(DateTime dateTime)
    {
        // Year, month and day are written without padding, e.g. March 5 gives "3" and "5", each
        // followed by its localized unit.
        string dateText = dateTime.Year + TableManager.ParseUICode("Date_UI_1") + dateTime.Month + TableManager.ParseUICode("Date_UI_2") + dateTime.Day + TableManager.ParseUICode("Date_UI_3");

        return dateText;
    }
    public static string ParseDateTimeYMDHM(DateTime dateTime)
    {
        // Date_UI_8 receives six arguments. Hour, minute and second are padded to two digits,
        // while year, month and day are not.
        return LDStringParser.Format(TableManager.ParseUICode("Date_UI_8", false), dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour.ToString("00"), dateTime.Minute.ToString("00"), dateTime.Second.ToString("00"));
    }
    // "X일 X월 X일 시:분" 텍스트 스트링으로 변환
    // @param dateTime 
    public static string ParseDateTimeDHMS(DateTime dateTime)
    {
        // Hours and minutes are padded with "{0:00}", e.g. 9:05 gives "09:05". Seconds are not
        // shown.
        string dateText = dateTime.Day + TableManager.ParseUICode("Date_UI_3")
                          + " " + dateTime.Month + TableManager.ParseUICode("Date_UI_2")
                          + " " + dateTime.Day + TableManager.ParseUICode("Date_UI_3")
                          + " " + string.Format("{0:00}:{1:00}", dateTime.Hour, dateTime.Minute);
        return dateText;
    }
    // "X일 X시"로 텍스트 반환
    // @param  ts 
    public static string ParseDateTimeDH(TimeSpan ts)
    {
        // With at least one day, days and leftover hours are shown. Otherwise only hours are
        // shown, and minutes are dropped, so 0d 0h 45m gives "0" plus the hour unit.
        if (ts.Days > 0)
        {
            return ts.Days + TableManager.ParseUICode("Date_UI_3") + " " + ts.Hours + TableManager.ParseUICode("Date_UI_4");
        }
        else
        {
            return ts.Hours + TableManager.ParseUICode("Date_UI_4");
        }
    }
    // "X시 X분"로 텍스트 반환
    // @param  ts 
    public static string ParseDateTimeHM(TimeSpan ts)
    {
        // Same scheme one level down: hours and minutes when hours exist, otherwise minutes alone.
        // A span under a minute gives "0" plus the minute unit.
        if (ts.Hours > 0)
        {
            return ts.Hours + TableManager.ParseUICode("Date_UI_4") + " " + ts.Minutes + TableManager.ParseUICode("VIP_UI_9");
        }
        else
        {
            return ts.Minutes + TableManager.ParseUICode("VIP_UI_9");
        }
    }
    // 시:분:초로 텍스트 반환 
    public static string ParseDateTimeHMS_ByTotalSecond(double totalSecond)
    {
        TimeSpan ts = TimeSpan.FromSeconds(totalSecond);
        // Days are folded into hours so the hour field doesn't wrap at 24. Example: 90061 s is 1d
        // 1h 1m 1s, which gives "25", "01" and "01". Fractional seconds are cut off by the Seconds
        // component.
        return (ts.Days * 24 +ts.Hours).ToString("00") + TableManager.ParseUICode("Date_UI_4") + ts.Minutes.ToString("00") + TableManager.ParseUICode("VIP_UI_9") + ts.Seconds.ToString("00") + TableManager.ParseUICode("VIP_UI_10");
    }
    // 마지막 접속 경과 날짜 텍스트 변환 
    // @param  dateTime 
    public static string ParseDateTimeLastAccess(DateTime dateTime)
    {
        string result = string.Empty;

        // Elapsed time is server time minus the given moment, so the result depends on
        // NetdataManager's clock and not on the device clock.
        TimeSpan ts = Singleton<GameManager>.instance.NetdataManager.GetServerTime() - dateTime;
        // Thirty days or more collapses to one fixed string. Under that, only the largest nonzero
        // unit is shown. Example: 2d 5h gives "2" plus the day unit plus the Date_UI_5 suffix, and
        // 0d 0h 7m gives "7" plus the minute unit and suffix.
        if (ts.Days >= 30)
        {
            result += TableManager.ParseUICode("Date_UI_6");
        }
        else
        {
            if (ts.Days > 0)
            {
                result += ts.Days + TableManager.ParseUICode("Date_UI_3") + TableManager.ParseUICode("Date_UI_5");
            }
            else if (ts.Hours > 0)
            {
                result += ts.Hours + TableManager.ParseUICode("Date_UI_4") + TableManager.ParseUICode("Date_UI_5");
            }
            else
            {
                result += ts.Minutes + TableManager.ParseUICode("VIP_UI_9") + TableManager.ParseUICode("Date_UI_5");
            }
        }

        return result;
    }
	// 남은 시간 텍스트 변환
	// @param  ts 
	public static string ParseDateTimeRemain(TimeSpan ts)
    {
        string result = string.Empty;

        // Unlike the elapsed-time versions, each shown unit is raised by one, so partial units
        // round up. Example: 2d 5h gives 3 days, 0d 3h 10m gives 4 hours, and 20 seconds gives 1
        // minute.
        if (ts.Days >= 30)
        {
            result += TableManager.ParseUICode("Date_UI_6");
        }
        else
        {
            if (ts.Days > 0)
            {
                result += (ts.Days + 1) + TableManager.ParseUICode("Date_UI_3") + TableManager.ParseUICode("Date_UI_5");
            }
            else if (ts.Hours > 0)
            {
                result += (ts.Hours + 1) + TableManager.ParseUICode("Date_UI_4") + TableManager.ParseUICode("Date_UI_5");
            }
            else
            {
                result += (ts.Minutes + 1) + TableManager.ParseUICode("VIP_UI_9") + TableManager.ParseUICode("Date_UI_5");
            }
        }

        return result;
    }
    // 마지막 접속 경과 타임스팬 변환 
    // @param  ts 
    public static string ParseDateTimeLastAccess(TimeSpan ts)
    {
        string result = string.Empty;

        // Works like the DateTime overload above but takes a span the caller has already computed,
        // so no server time is read here.
        if (ts.Days >= 30)
        {
            result += TableManager.ParseUICode("Date_UI_6");
        }
        else
        {
            if (ts.Days > 0)
            {
                result += ts.Days + TableManager.ParseUICode("Date_UI_3") + TableManager.ParseUICode("Date_UI_5");
            }
            else if (ts.Hours > 0)
            {
                result += ts.Hours + TableManager.ParseUICode("Date_UI_4") + TableManager.ParseUICode("Date_UI_5");
            }
            else
            {
                result += ts.Minutes + TableManager.ParseUICode("VIP_UI_9") + TableManager.ParseUICode("Date_UI_5");
            }
        }

        return result;
    }

    // 이벤트 종료시 텍스트 변환 
    // @param  ts 
    public static string ParseDateTimeEnd(TimeSpan ts)
    {
        string result = string.Empty;

        // Only the word order depends on language. For English the Event_UI_05 label comes before
        // the number and unit, and for other languages after them. Example: 3d 4h in English gives
        // the label, then "3" and the day unit. The 30-day cutoff and the largest-unit choice
        // match the other helpers.
        if (GetLanguage() == LANGUAGE_TYPE.ENG)
        {
            if (ts.Days >= 30)
            {
                result += TableManager.ParseUICode("Event_UI_05") + TableManager.ParseUICode("Date_UI_6");
            }
            else
            {
                if (ts.Days > 0)
                {
                    result += TableManager.ParseUICode("Event_UI_05") + ts.Days + TableManager.ParseUICode("Date_UI_3");
                }
                else if (ts.Hours > 0)
                {
                    result += TableManager.ParseUICode("Event_UI_05") + ts.Hours + TableManager.ParseUICode("Date_UI_4");
                }
                else
                {
                    result += TableManager.ParseUICode("Event_UI_05") + ts.Minutes + TableManager.ParseUICode("VIP_UI_9");
                }
            }
        }
        else
        {
            if (ts.Days >= 30)
            {
                result += TableManager.ParseUICode("Date_UI_6") + TableManager.ParseUICode("Event_UI_05");
            }
            else
            {
                if (ts.Days > 0)
                {
                    result += ts.Days + TableManager.ParseUICode("Date_UI_3") + TableManager.ParseUICode("Event_UI_05");
                }
                else if (ts.Hours > 0)
                {
                    result += ts.Hours + TableManager.ParseUICode("Date_UI_4") + TableManager.ParseUICode("Event_UI_05");
                }
                else
                {
                    result += ts.Minutes + TableManager.ParseUICode("VIP_UI_9") + TableManager.ParseUICode("Event_UI_05");
                }
            }
        }

        return result;
    }

    // 이벤트 시작시 텍스트 변환 
    // @param  ts 
    public static string ParseDateTimeStart(TimeSpan ts)
    {
        string result = string.Empty;

        // Same layout as ParseDateTimeEnd, but with the Event_UI_18 label. Values are shown
        // without rounding up.
        if (GetLanguage() == LANGUAGE_TYPE.ENG)
        {
            if (ts.Days >= 30)
            {
                result += TableManager.ParseUICode("Event_UI_18") + TableManager.ParseUICode("Date_UI_6");
            }
            else
            {
                if (ts.Days > 0)
                {
					result += TableManager.ParseUICode("Event_UI_18") + (ts.Days) + TableManager.ParseUICode("Date_UI_3");
                }
                else if (ts.Hours > 0)
                {
					result += TableManager.ParseUICode("Event_UI_18") + (ts.Hours) + TableManager.ParseUICode("Date_UI_4");
				}
                else
                {
					result += TableManager.ParseUICode("Event_UI_18") + (ts.Minutes) + TableManager.ParseUICode("VIP_UI_9");
				}
            }
        }
        else
        {
            if (ts.Days >= 30)
            {				
				result += TableManager.ParseUICode("Date_UI_6") + TableManager.ParseUICode("Event_UI_18");
            }
            else
            {
                if (ts.Days > 0)
                {
					result += (ts.Days) + TableManager.ParseUICode("Date_UI_3") + TableManager.ParseUICode("Event_UI_18");
                }
                else if (ts.Hours > 0)
                {
					result += (ts.Hours) + TableManager.ParseUICode("Date_UI_4") + TableManager.ParseUICode("Event_UI_18");
                }
                else
                {
					result += (ts.Minutes) + TableManager.ParseUICode("VIP_UI_9") + TableManager.ParseUICode("Event_UI_18");
                }
            }
        }

        return result;
    }

    //종료 시간 까지 남은 시간 계산 
    public static string ParseRemainTime(DateTime dateTime)
    {
        // Only the Hours, Minutes and Seconds components are printed, so whole days don't appear:
        // 1d 3h 5m 0s remaining shows as "03:05:00". A past time gives a negative span and
        // negative fields.
        TimeSpan ts = dateTime - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
        return string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
    }

    public static string ParseRemainTime(TimeSpan timeSpan, REMAINTIME_LIMIT limitValue = REMAINTIME_LIMIT.LIMIT_MINUTE)
    {
        string result = string.Empty;

        // Parts are added from largest to smallest, and limitValue says where to stop. Zero parts
        // are skipped. Example with LIMIT_MINUTE: 1d 2h 30m 0s gives 1 plus day unit, 2 plus hour
        // unit and 30 plus minute unit, with no seconds.
        if (timeSpan.Days > 0)
        {
            result += timeSpan.Days + TableManager.ParseUICode("Date_UI_3");
        }

        if (limitValue == REMAINTIME_LIMIT.LIMIT_DAY)
        {
            // With LIMIT_DAY, a span under one day still shows "1" plus the day unit, so the text
            // is never empty.
            if(timeSpan.Days <= 0)
                result += "" + 1 + TableManager.ParseUICode("Date_UI_3");
            return result;
        }

        if (timeSpan.Hours > 0)
        {
            result += timeSpan.Hours + TableManager.ParseUICode("Date_UI_4");
        }
        if (limitValue == REMAINTIME_LIMIT.LIMIT_HOUR)
        {
            // With LIMIT_HOUR, the fallback of "1 hour" is used only when neither days nor hours
            // were added. So 2d 0h returns just the day part.
            if (string.IsNullOrEmpty(result))
                result += "" + 1 + TableManager.ParseUICode("Date_UI_4");
            return result;
        }

        if (timeSpan.Minutes > 0)
        {
            result += timeSpan.Minutes + TableManager.ParseUICode("VIP_UI_9");
        }

        if (timeSpan.Seconds > 0)
        {
            result += timeSpan.Seconds + TableManager.ParseUICode("VIP_UI_10");
        }

        // A span whose parts are all zero or negative shows "1" plus the minute unit rather than
        // an empty string.
        if (string.IsNullOrEmpty(result))
            result += "" + 1 + TableManager.ParseUICode("VIP_UI_9");

        return result;
    }

    public static string GetGuildGradeString(int grade)
    {
        // The int is cast to the clan member-grade enum. Only master, admin and normal have text,
        // and any other value gives string.Empty.
        switch ((WELVAVEX.Clan.eMemGrade)grade)
        {
            case WELVAVEX.Clan.eMemGrade.eGRD_MASTER:
                return TableManager.ParseUICode("Guild_UI_5");
            case WELVAVEX.Clan.eMemGrade.eGRD_ADMIN:
                return TableManager.ParseUICode("Guild_UI_6");
            case WELVAVEX.Clan.eMemGrade.eGRD_NORMAL:
                return	TableManager.ParseUICode("Guild_UI_7");
        }

        return string.Empty;
    }

    public static string GetGuildJoinTypeString(int type)
    {
        // Only join types 0 and 1 map to labels, and any other value gives string.Empty.
        switch (type)
        {
            case 0:
                return	TableManager.ParseUICode("Guild_UI_9");
            case 1:
                return TableManager.ParseUICode("Guild_UI_38");
        }

        return string.Empty;
    }

    public static float GetCharacterAverageLevel(List<WELVAVEX.Account.Team.Character> list)
    {
        float sum = 0;

        for (int i = 0; i < list.Count; i++)
        {
			// Team entries are resolved to owned characters through charGrp. Entries that don't
			// resolve add nothing to the sum but still count in the divisor. Example: three
			// entries with levels 10 and 20 found and one missing give 30/3 = 10.
			WELVAVEX.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(list[i].charGrp);

            if (character != null)
            {
                sum += character.level;
            }
        }

        // Float division with a list count of zero gives NaN rather than an exception.
        return sum / list.Count;
    }
    
    public static float GetCharacterAverageGrade(List<WELVAVEX.Account.Team.Character> list)
    {
		float sum = 0;

		for (int i = 0; i < list.Count; i++)
		{
			// Grade average with the same rule: characters that don't resolve add zero but still
			// count toward list.Count.
			WELVAVEX.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(list[i].charGrp);

			if(character != null)
			{
		        sum += character.grade;
	        }
        }

        return sum / list.Count;
    }
    public static float GetCharacterAverageLevel(List<WELVAVEX.Opponent.Character> list)
    {
        float sum = 0;

        for (int i = 0; i < list.Count; i++)
        {
            // Opponent entries carry their own level, so no lookup is needed and every entry adds
            // to the sum.
            sum += list[i].level;
        }

        return sum / list.Count;
    }

    public static float GetCharacterAverageGrade(List<WELVAVEX.Opponent.Character> list)
    {
        float sum = 0;

        for (int i = 0; i < list.Count; i++)
        {
            // Opponent grades come straight from the entries, and the result is the plain mean
            // over list.Count.
            sum += list[i].grade;
        }

        return sum / list.Count;
    }
    #endregion 좌표/텍스트 표현
    #region 친구 CP 보내기 상태
    // 친구 CP 보내기 상태
    public static FRIEND_CP_STATE GetFriendCPState(global::WELVAVEX.Friend friend)
    {
        // A friend is ready to send once sendDate is at or before server time, and ready to
        // receive when recvCnt is above zero. Both give SEND_AND_RECEIVE, one gives SEND or
        // RECEIVE, and neither leaves NONE. The branch order checks the combined case first.
        FRIEND_CP_STATE state = FRIEND_CP_STATE.NONE;
        if (friend.sendDate <= Singleton<GameManager>.instance.NetdataManager.GetServerTime() && friend.recvCnt > 0)
        {
            state = FRIEND_CP_STATE.SEND_AND_RECEIVE;
        }
        else if (friend.sendDate <= Singleton<GameManager>.instance.NetdataManager.GetServerTime())
        {
            state = FRIEND_CP_STATE.SEND;
        }
        else if (friend.recvCnt > 0)
        {
            state = FRIEND_CP_STATE.RECEIVE;
        }

        return state;
    }
    #endregion 친구 CP 보내기 상태
    #region 이펙트 로드
    // 이펙트 로드
    // @param attribute 캐릭터 속성 
    public static GameObject LoadAuraEffect(ATTRIBUTE attribute)
    {
        // Each attribute maps to its own pooled prefab path, and all of them spawn at (1000, 0,
        // 1000) with Euler rotation (1, 1, 1) degrees. An attribute with no case returns null, so
        // callers must check.
        switch (attribute)
        {
            case ATTRIBUTE.NONE:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_none", Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
            case ATTRIBUTE.FIRE:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_fire", Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
            case ATTRIBUTE.AQUA:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_water", Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
            case ATTRIBUTE.EARTH:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_earth", Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
            case ATTRIBUTE.WIND:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_wind", Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
            case ATTRIBUTE.LIGHT:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_light", Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
            case ATTRIBUTE.DARK:
                return LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_aura_start_dark", Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
        }

        return null;
    }
    #endregion 이펙트 로드
    #region 멀티 PVP 팀이 배정된 캐릭터 리스트
    // 멀티 PVP 팀이 배정된 캐릭터 리스트
    // @param TeamIndex 
    // @param TeamType 
    public static WELVAVEX.Character[] GetMultiPVPTeam(int TeamIndex, int TeamType = 0)
    {
        // The team's allowed attributes are a bitmask read from a fixed parameter whose name
        // contains the team index, e.g. TeamIndex 2 reads "TEAMPVP_TEAM2_ATTRIBUTE". The float
        // Value is cast to int before bit tests.
        int TeamAttribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + TeamIndex + "_ATTRIBUTE").Value; //1.0.0_팀 배틀[멀티_PVP]

        List<LDCharacterProperty> list = new List<LDCharacterProperty>();

        foreach (WELVAVEX.Character character in Singleton<GameManager>.instance.NetdataManager.GetCharacterList())
        {
            // Characters with grade 0 or below are skipped before any property object is built.
            if (character.grade <= 0) continue;

            LDCharacterProperty prop = new LDCharacterProperty(character.charGrp, character.grade, character.costume.id);
            int currAttr = Util.ToAttributeBit((ATTRIBUTE)prop.Attribute);

            // A character qualifies when its attribute bit is set in the mask. Example: a mask of
            // 5 (bits 1 and 4) accepts bit 4 and rejects bit 2.
            if ((TeamAttribute & currAttr) == currAttr)
            {
                list.Add(prop);
            }
        }

        // Sorting runs before selection, so the loop below takes qualifying characters in sorted
        // order.
        SortCharBattlePoints(list, true);

        List<WELVAVEX.Character> team = new List<WELVAVEX.Character>();

        // The loop stops after five characters are added or the candidates run out. Candidates
        // assigned to another team are skipped and don't count.
        for (int i = 0; i < list.Count && team.Count < 5; i++)
        {
            // 팀 타입에 따라 팀 번호 분기
            int gTeamIndex = 0;

            // TeamType 0 reads the defence-team assignment, and any other value reads the
            // attack-team assignment.
            if( TeamType == 0 )
            {
                gTeamIndex = Singleton<GameManager>.instance.NetdataManager.GetMultiPVPDeffenceTeamIndex(list[i].Evolution_Group_Index);
            }
            else
            {
                gTeamIndex = Singleton<GameManager>.instance.NetdataManager.GetMultiPVPAttackTeamIndex(list[i].Evolution_Group_Index);
            }
            if (gTeamIndex != TeamIndex) continue;

            // The character is fetched again by evolution group index and added as returned. The
            // array keeps the sorted order.
            WELVAVEX.Character charcter = Singleton<GameManager>.instance.NetdataManager.GetCharacter(list[i].Evolution_Group_Index);
            team.Add( charcter );
        }
        return team.ToArray();
    }
    #endregion 멀티 PVP 팀이 배정된 캐릭터 리스트

    public static bool teamClientDataVaildCheck(string dungeonID)
    {
        GameDataManager gm = Singleton<GameManager>.instance.GamedataManager;
        // Saved character IDs for the dungeon come from GamedataManager's player-prefs data. An
        // empty list counts as invalid and returns false.
        string[] idList = gm.GetSaveCharacterListPlayerPrefData(dungeonID);
        
        if(0 < idList.Length)
        {
            foreach(string id in idList)
            {
                // Each saved ID must parse as an int, or int.Parse throws FormatException, and it
                // must resolve to an owned character. The first missing one returns false. True
                // only when every ID resolves.
                WELVAVEX.Character tempChar = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(id));
                
                if(tempChar == null)
                    return false;
            }
            return true;
    	}
        return false;
    }
}
