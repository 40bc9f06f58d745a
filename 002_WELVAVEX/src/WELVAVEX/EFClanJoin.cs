/*
 * Req adds nothing to ReqClan; Ack returns a clanGid, a name and an int grade.
 */
namespace WELVAVEX
{
    public class EFClanJoin
    {
        public class Req : ReqClan
        {
        }
        public class Ack : AckBase
        {
            public long clanGid;
            public string name;
            public int grade;
        }
    }
}
