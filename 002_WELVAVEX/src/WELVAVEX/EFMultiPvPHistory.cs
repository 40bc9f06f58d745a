using System;
using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX {
/// <summary>
/// Request and reply shapes for multi-team PvP history, split into defense and attack lists.
/// </summary>
public class EFMultiPvPHistory {

	public class Req : ReqBase {	                // LET BE CAREFUL!
    }; // Req

    public class Ack : AckBase {
		public GameReward rewards = new GameReward();                               // 보상
		public List<Result> defHistory = new List<Result>();
		public List<Result> atkHistory = new List<Result>();

	}; // Ack
	
	public class Result
	{
		public int type;								// 결과 History 타입
		/// <summary>
		/// Pass this, with type, to EFMultiPvPHistoryStats.
		/// </summary>
		public string historyKey;						// 대표 결과 - 전투기록정보 Key
		public long opUid;								// 상대 아이디
	    public string opNick;							// 상대편 닉네임
	    public int opLevel;								// 상대편 레벨값
	    public DateTime joinDate;					    // 전투개시 시간
	    public int bWin;								// 전투결과 승리/패배에 대한 대표 결과
	    public int points;								// 획득 포인트
        public Account.Delegatee delegatee = new Account.Delegatee();    // 파티원 선정
    };
};

}
