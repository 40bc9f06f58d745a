/*
 * Ack returns rankType, subKey, the DateTime values ttl and endDate, and one Item per ranker
 * entry. Each Item has the same fields that EFTopRankerList.ImmortalRank parses out of text, plus
 * a team, but here they arrive as ready fields rather than one comma-separated string.
 */
using System;
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFImmortalRankerList
    {
        public class Req : ReqBase
        {
            public int rankType;
            public int subKey;
        }
        public class Ack : AckBase
        {
            public int rankType;
            public int subKey;
            public DateTime ttl;
            public DateTime endDate;
            public List<Item> ranker = new List<Item>();
        }
        public class Item
        {
            public long uid;
            public long ranking;
            public string nick;
            public int level;
            public Account.Delegatee delegatee = new Account.Delegatee();
            public int maxLvl;
            public int lapTime;
            public ClanBase clan = new ClanBase();
            public Account.Team team = new Account.Team();
        }
    }
}
