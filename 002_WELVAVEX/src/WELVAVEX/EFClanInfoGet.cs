/*
 * Req adds nothing to ReqClan; Ack returns a full Clan.
 */
namespace WELVAVEX
{
    public class EFClanInfoGet
    {
        public class Req : ReqClan
        {
        }
        public class Ack : AckBase
        {
            public Clan clan = new Clan();
        }
    }
}
