/*
 * Req has no fields of its own; Ack returns a list of ClanSummary entries.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFRecommendClanGet
    {
        public class Req : ReqBase
        {
        }
        public class Ack : AckBase
        {
            public List<ClanSummary> clans = new List<ClanSummary>();
        }
    }
}
