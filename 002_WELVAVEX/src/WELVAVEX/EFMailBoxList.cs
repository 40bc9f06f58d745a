using System;
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Request and reply shapes for mailbox paging.
/// </summary>
public class EFMailBoxList {

    public class Req : ReqBase {
        public int category;                // 받을 카테고리
        /// <summary>
        /// Starts at 1.
        /// </summary>
        public int startIdx;                // 1 ~ Max, Added all in 2013/09/04
        public int count;                   // 받을 Count (Except all in)
    }; // Req

	public class Ack : AckBase {
        public int total;                              // 전체 메일 갯수.
        public int unReadCnt;                          // 읽지 않은 메일 갯수.
	    public List<Inbox> items = new List<Inbox>();      // 메일 본문.

        public class Inbox
        {
            public long idx;
	        /// <summary>
	        /// 0 message, 1 gift, 2 clan application, 3 clan refusal.
	        /// </summary>
	        public int category;				            // 메일 타입 0 : 메세지 박스, 1 : 선물 보관함, 2 : 클랜 메일(신청), 3 : 클랜 메일(거절)
	        public int state;					            // 읽음 여부
		    public Account.Delegatee delegatee = new Account.Delegatee();   // 파티원 선정
	        /// <summary>
	        /// Zero when the sender is the operator; nick and context follow the same rule.
	        /// </summary>
	        public long fromUid;				            // 보낸사람 (0 : 운영자)
	        public string nick;					            // 보낸사람 (0 : 운영자) 닉네임
	        public string context;				            // 내용(0 : 운영자 혹은 Client에 정의되어있는 메세지)
	        public DateTime date;				            // 보낸 날짜
	        /// <summary>
	        /// Not initialised, so it can be null when a mail has no reward.
	        /// </summary>
	        public List<Item> items;							// 보상

	        public class Item {
		        public int type;							    // 메일 보상 Type (Character 등등)
		        public int value;							    // 메일 보상 ID(고유 번호)
		        public int count;							    // 메일 수령 수량
	        }; // Item
        }; // Inbox

        /// <summary>
        /// A message code with arguments to fill into it.
        /// </summary>
        public class Msg
        {
            public string code;  // Message
	        public List<Item> argv = new List<Item>();		// 내용에 대입할 Argv
	        public class Item
	        {
		        public int type;							// 메시지 Type (0 : 캐릭터 0 : 몬스터)
		        public string key;							// 메시지 ID(고유 번호)
	        }; // Item
        }; // Msg
	}; // Ack
}
}
