/*
 * Req sends a target and an int flag through ReqClan; Ack returns a flag and a ClanMember that its
 * constructor creates, so member starts non-null.
 */
namespace WELVAVEX
{
    public class EFClanApprove
    {
        public class Req : ReqClan
        {
            public long target;
            public int flag;
        }
        public class Ack : AckBase
        {
            public int flag;
            public ClanMember member;

            public Ack()
            {
                member = new ClanMember();
            }
        }
    }
}
