using System;
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Request and reply shapes for the multi-team PvP match list.
/// </summary>
public class EFMultiPvPBattleList {

    public class Req : ReqBase {		            // LET BE CAREFUL
	    /// <summary>
	    /// 0 refreshes, 1 loads.
	    /// </summary>
	    public int type;							    // 요청 타입 0 : 갱신 / 1 : LOAD			
	}; // Req
	
	public class Ack : AckBase {
        /// <summary>
        /// 0 keep, 1 refreshed, 2 first entry.
        /// </summary>
        public int flag;                            // 0 : 유지 / 1 : 갱신 / 2: 첫진입
	    public DateTime next;							// 갱신 시간
        public int type;							    // 요청에 대한 타입 0 : 갱신 / 1 : LOAD	
        /// <summary>
        /// Kept apart from the other PvP points and needed for the champion calculation.
        /// </summary>
        public int points;                          // MultiPvP Point (다른 PvP와 별도의 point 따로 존재 ) champion을 계산할때 사용하기때문에 필요.

        public Asset asset = new Asset();            // Refresh 비용.
        public List<Member> members = new List<Member>();			// 매칭 된 사용자 리스트

	    public class Member {
		    public long uid;							// 대상 IDX 
		    public string nick;                         // 닉네임
            public int level;							// 레벨
            public int points;						    // PvP Point
		    public int ranking;						    // 랭킹
		    public int teamBP;					        // 파티원들의 전투력
		    public ClanBase clan = new ClanBase();
		    public Account.Delegatee delegatee = new Account.Delegatee();   // 파티원 선정
		    /// <summary>
		    /// One opponent team per string key.
		    /// </summary>
		    public Dictionary<string, Opponent> teams = new Dictionary<string, Opponent>();
             }; // Member
    }; // Ack
}
}
