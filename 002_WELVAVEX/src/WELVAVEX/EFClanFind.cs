/*
 * Req looks a clan up by a name string; Ack returns one ClanSummary.
 */
namespace WELVAVEX
{
    public class EFClanFind
    {
        public class Req : ReqBase
        {
            public string name;
        }
        public class Ack : AckBase
        {
            public ClanSummary clan = new ClanSummary();
        }
    }
}
