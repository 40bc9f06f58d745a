/*
 * Req adds nothing to ReqClan; Ack returns a grade and a ClanSummary.
 */
namespace WELVAVEX
{
    public class EFClanSummaryGet
    {
        public class Req : ReqClan
        {
        }
        public class Ack : AckBase
        {
            public int grade;
            public ClanSummary clan = new ClanSummary();
        }
    }
}
