using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for the scouting list.
/// </summary>
public class EFSanctumList
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
        /// <summary>
        /// 0 refreshes from battle results; 1 spends a refresh ticket.
        /// </summary>
        public int reset;                                               // 갱신 타입 (0이면 전투 결과를 토대로 갱신, 1이면 갱신권 소모해서 갱신)
    }; // Req
    
    /// <summary>
    /// Per-opponent result shared by the scouting end, skip and list replies.
    /// </summary>
    public class opInfo
    {
        public long uid;                                                // 대상
        public string nick;                                             // 닉네임
        public int level;                                               // 레벨
        public int bWin;                                                // 전투결과 승리/패배
        public string historyKey;                                       // 조회할 Key
        public int reward;                                              // 재도전 보상
        public Account.Delegatee delegatee = new Account.Delegatee();   // 파티원 선정
    }; // opInfo

    public class Ack : AckBase
    {
        /// <summary>
        /// Zero when no slot has a challenge left.
        /// </summary>
        public int pos;                                                 // 도전 기회가 남은 포지션. 모든 슬롯이 false면 0
        public EFPvPBattleList.Member opponent = new EFPvPBattleList.Member();     // 정찰 대상.
        /// <summary>
        /// Keyed by string, as JSON object keys are.
        /// </summary>
        public Dictionary<string, opInfo> listInfo = new Dictionary<string, opInfo>();

		public Account.TimeGenAsset sanctumTicket = new Account.TimeGenAsset();                // 남은 기회.
        public Asset asset = new Asset();
    }; // Ack
}; // EFSanctumList
}
