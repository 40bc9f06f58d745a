/*
 * Req names a string key; Ack returns the long values iMax and iNow and one User per entry in
 * joins, each with a nick, a delegatee and an int damage.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFBossSummary
    {
        public class Req : ReqBase
        {
            public string key;
        }
        public class Ack : AckBase
        {
            public long iMax;
            public long iNow;
            public List<User> joins = new List<User>();

            public class User
            {
                public string nick;
                public Account.Delegatee delegatee = new Account.Delegatee();
                public int damage;
            }
        }
    }
}
