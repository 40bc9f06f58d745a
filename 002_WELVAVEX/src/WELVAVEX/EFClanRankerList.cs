/*
 * Ack returns the subKey, a First record and one Item per ranker entry. First holds a clan's gid,
 * name, level, joinNum and a master Item. Each Item holds a uid, nick, level, delegatee, joinClan,
 * score and team.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFClanRankerList
    {
        public class Req : ReqBase
        {
            public int rankType;
            public int subKey;
        }
        public class Ack : AckBase
        {
            public int subKey;
            public First first = new First();
            public List<Item> ranker = new List<Item>();
        }
        public class First
        {
            public long gid;
            public string name;
            public int level;
            public int joinNum;
            /// <summary>
            /// Unlike the other object fields here, master has no initializer, so it stays null
            /// unless assigned.
            /// </summary>
            public Item master;
        }
        public class Item
        {
            public long uid;
            public string nick;
            public int level;
            public Account.Delegatee delegatee = new Account.Delegatee();
            public Account.JoinClan joinClan = new Account.JoinClan();
            public long score;
            public Account.Team team = new Account.Team();
        }
    }
}
