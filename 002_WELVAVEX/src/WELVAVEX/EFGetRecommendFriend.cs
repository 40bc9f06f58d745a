/*
 * Req sends a level; Ack returns one Data per entry in iList, each with a uid, nick, level,
 * delegatee, clan and accessTime. accessTime starts as default(DateTime), which is
 * DateTime.MinValue, until it is assigned.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFGetRecommendFriend
    {
        public class Req : ReqBase
        {
            public int level;
        }
        public class Ack : AckBase
        {
            public class Data
            {
                public long uid;
                public string nick;
                public int level;
                public Account.Delegatee delegatee = new Account.Delegatee();
                public ClanBase clan = new ClanBase();
                public System.DateTime accessTime = new System.DateTime();
            }
            public List<Data> iList = new List<Data>();
        }
    }
}
