/*
 * Extends the EFGameSkip messages: Req adds clanGid, and Ack adds health, last, best, ranking and
 * joinNum.
 */
namespace WELVAVEX
{
    // 클랜 던전 스킵
    public class EFClanDungeonSkip
    {
        public class Req : EFGameSkip.Req
        {
            public long clanGid;
        }
        public class Ack : EFGameSkip.Ack
        {
            public long health;
            public int  last;
            public int  best;
            public int  ranking;
            public int joinNum;
        }

    }
}
