using System;

using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Request and reply shapes for accepting one reward of a gift mail.
/// </summary>
public class EFGiftBoxAccept {

    public class Req : ReqBase {
        public long idx;                // 메일로 수신하는 선물 Idx
        /// <summary>
        /// Zero-based index into that mail's items.
        /// </summary>
        public int rewardIdx;           // 0부터 Item 갯수에 대한 Index
	}; // Req
    
	public class Ack : AckBase {
	    /// <summary>
	    /// The mail idx removed from the inbox.
	    /// </summary>
	    public long idx;                // Inbox 삭제된 메세지 idx.
	    public GameReward rewards = new GameReward();            // Ex) 캐릭터 Item[0].value = TID
	}; // Ack
}
}
