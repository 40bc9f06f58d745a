/*
 * Req names a long target through ReqClan; Ack returns a long target.
 */
namespace WELVAVEX
{
    public class EFClanMemKickOut
    {
        public class Req : ReqClan
        {
            public long target;
        }
        public class Ack : AckBase
        {
            public long target;
        }
    }
}
