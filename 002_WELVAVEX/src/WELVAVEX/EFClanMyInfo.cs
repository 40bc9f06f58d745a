/*
 * Req adds nothing to ReqClan; Ack returns an Account.JoinClan.
 */
namespace WELVAVEX
{
    public class EFClanMyInfo
    {
        public class Req : ReqClan
        {
        }
        public class Ack : AckBase
        {
            public Account.JoinClan joinClan = new Account.JoinClan();
        }
    }
}
