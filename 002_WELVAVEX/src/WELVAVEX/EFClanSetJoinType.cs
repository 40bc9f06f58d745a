/*
 * Req sends a joinType through ReqClan; Ack returns a joinType.
 */
namespace WELVAVEX
{
    public class EFClanSetJoinType
    {
        public class Req : ReqClan
        {
            public int joinType;
        }
        public class Ack : AckBase
        {
            public int joinType;
        }
    }
}
