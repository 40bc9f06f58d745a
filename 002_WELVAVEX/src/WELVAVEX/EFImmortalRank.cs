using JsonFx.Json;

namespace WELVAVEX
{
/// <summary>
/// Request and reply shapes for immortal-mode ranking, by count and by rate.
/// </summary>
public class EFImmortalRank
{
    public class Req : ReqBase     // LET BE CAREFUL!
    {
    }; // Req
    
    public class Ack : AckBase
    {
        /// <summary>
        /// Both members start as empty instances, so they are never null.
        /// </summary>
        public Data count = new Data();
        public Data rate = new Data();

        public class Data
        {
            public int idx;					// 현재 최고 스테이지.
            public int total;				// 전체 갯수.
            public int ranking;				// 랭킹.
        }; // Data
    }; // Ack
}; // EFImmortalRank
}
