/*
 * Req derives from ReqBase, not ReqClan, and sends name, intro and joinType; Ack returns name,
 * clanGid and remain.
 */
namespace WELVAVEX
{
    public class EFClanOpen
    {
        public class Req : ReqBase
        {
            public string name;
            public string intro;
            public int joinType;
        }
        public class Ack : AckBase
        {
            public string name;
            public long clanGid;
            public int remain;
        }
    }
}
