using System;
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for listing friend boss raids.
/// </summary>
public class EFFriendBossList
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
    }; // Req

    public class Ack : AckBase
    {
        public List<Boss> iList = new List<Boss>();
    }; // Ack

	public class Boss
	{
		/// <summary>
		/// Not initialised, so it can be null when the reply omits it.
		/// </summary>
		public Owner owner;	        // 소유자 정보
		/// <summary>
		/// The row index of the raid; the monster index is zero here.
		/// </summary>
		public long idx;            // Row Idx, Monster Idx = 0;
		public DateTime ttl;	// TTL, 비운 시간
		public long max;            // 최대체력
	    public long health;         // 현재체력
	    /// <summary>
	    /// Keyed by string, as JSON object keys are; not initialised, so it can be null.
	    /// </summary>
	    public Dictionary<string, Join> joins;
	}; // Boss
	
	public class Owner
	{
		public long uid;
		public string nick;
		public Account.Delegatee delegatee;
	}; // Owner
	
	public class Join
	{
		public long uid;
		public string nick;
		public Account.Delegatee delegatee;
		public int level;
		public long max;                // 공격력
		public int num;                 // 공격횟수
	}; // Join
}; // EFFriendBossList
}
