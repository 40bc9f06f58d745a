/*
 * Req names an int guide; Ack returns the guide, a GameReward and a string-keyed map of
 * Account.Limit.Count entries.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFGuideFullSkip
    {
        public class Req : ReqBase
        {
            public int guide;
        }
        public class Ack : AckBase
        {
            public int guide;
            public GameReward rewards = new GameReward();
            public Dictionary<string, Account.Limit.Count> limits = new Dictionary<string, Account.Limit.Count>();
        }
    }
}
