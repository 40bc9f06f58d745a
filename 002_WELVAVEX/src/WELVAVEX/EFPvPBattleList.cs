using System;
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Request and reply shapes for the single-team PvP match list.
/// </summary>
public class EFPvPBattleList {

    public class Req : ReqBase {		            // LET BE CAREFUL
	    public int type;							    // 요청 타입 0 : 갱신 / 1 : LOAD			
	}; // Req
	
	public class Ack : AckBase {
        /// <summary>
        /// 0 keep, 1 needs update.
        /// </summary>
        public int flag;                            // 0 : 유지 / 1 : needUpdate
	    public DateTime next;							// 갱신 시간
        public int type;							    // 요청에 대한 타입 0 : 갱신 / 1 : LOAD	
        public int points;                          // PvP Point

        public Asset asset = new Asset();               // Refresh 비용
        public List<Member> members = new List<Member>();			// 매칭 된 사용자 리스트
    }; // Ack

    /// <summary>
    /// One matched user; EFSanctumList reuses it for the scouting target.
    /// </summary>
    public class Member {
        public long uid;							// 대상 IDX 
        public string nick;                         // 닉네임
        public int level;							// 레벨
        public int points;						    // PvP Point
        public int ranking;						    // 랭킹
        public int teamBP;					        // 파티원들의 전투력
        public ClanBase clan = new ClanBase();
        public Account.Delegatee delegatee = new Account.Delegatee();   // 파티원 선정
        public Opponent teams = new Opponent();
    }; // Member
}
}
