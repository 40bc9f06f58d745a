using System.Collections.Generic;

using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Friend boss start; adds the owner and attempt number to GameStart.Req.
/// </summary>
public class EFFriendBossStart
{
    public class Req : GameStart.Req     // LET BE CAREFUL!
    {
        public long uid;    // 보스의 소유자 ID
        public int retry;   // 몇번째 시도인가.
    }; // Req

    public class Ack : GameStart.Ack
    {
	    public EFFriendBossList.Join join;// Join 정보.
        public Boss boss;                                  // 보스
        /// <summary>
        /// Not initialised; it can be null when nothing is spent.
        /// </summary>
        public List<Asset> cost;                           // 하루 첫 참가이면, Play 티켓 삭제
    
        /// <summary>
        /// Adds the current health to the common monster shape.
        /// </summary>
        public class Boss : GameStart.Ack.Monster
        {
            public long health;	                        // 체력.
        }; // Boss
    }; // Ack
}; // EFFriendBossStart
}
