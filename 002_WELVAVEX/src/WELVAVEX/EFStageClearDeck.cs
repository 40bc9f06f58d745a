using System;
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for the friend decks offered for a stage.
/// </summary>
public class EFStageClearDeck
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        public long stageIdx;
    }; // Req
    
    public class Ack : AckBase
    {
        public DateTime ttl;
        public List<Item> list = new List<Item>();
    }; // Ack
    
	/// <summary>
	/// One friend entry; the nested objects start as empty instances, so they are never null.
	/// </summary>
	public class Item
	{
		/// <summary>
		/// This key, not uid, is what GameStart expects later.
		/// </summary>
		public long key;							// LET BE CAREFUL : GameStart에서 사용할 Key
		public long uid;							// Friend 유아이디
		public string nick;							// Friend 닉네임
	    public int level;							// Friend Level
	    public int stars;							// 별 갯수
		public Account.Delegatee delegatee = new Account.Delegatee();    // 파티원 선정
		public Account.JoinClan joinClan = new Account.JoinClan(); // Clan 정보
		public Account.Team team = new Account.Team();
	}; // Item
}; // EFStageClearDeck
}
