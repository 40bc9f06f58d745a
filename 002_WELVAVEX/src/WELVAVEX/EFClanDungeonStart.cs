/*
 * Extends the GameStart messages: Req adds clanGid, and Ack adds joinNum and a Boss with a long
 * health; boss stays null unless assigned.
 */
namespace WELVAVEX
{
    public class EFClanDungeonStart
    {
        public class Req : GameStart.Req
        {
            public long clanGid;
        }
        public class Ack : GameStart.Ack
        {
            public int joinNum;
            public Boss boss;

            public class Boss : GameStart.Ack.Monster
            {
                public long health;
            }
        }
    }
}
