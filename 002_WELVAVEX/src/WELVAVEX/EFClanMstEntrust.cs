/*
 * Req names a target through ReqClan; Ack returns the target and a long before value.
 */
namespace WELVAVEX
{
    public class EFClanMstEntrust
    {
        public class Req : ReqClan
        {
            public long target;
        }
        public class Ack : AckBase
        {
            public long target;
            public long before;
        }
    }
}
