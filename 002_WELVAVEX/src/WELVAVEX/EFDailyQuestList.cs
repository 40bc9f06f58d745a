/*
 * Ack holds quests as raw strings in _dailyQuests, together with resetDate and maxCount. The
 * dailyQuests property turns each string into a DailyQuest, keeping the same order.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFDailyQuestList
    {
        public class Req : ReqBase
        {
            public int bEntire;
        }
        public class Ack : AckBase
        {
            public List<string> _dailyQuests = new List<string>();

            public System.DateTime resetDate;
            public int              maxCount;

            public List<DailyQuest> dailyQuests
            {
                get
                {
                    // A new list is built on every read, with no caching, so each read parses
                    // every string again; edits made to a returned list are not kept.
                    List<DailyQuest> dailyQuestList = new List<DailyQuest>();

                    foreach (string data in _dailyQuests)
                    {
                        dailyQuestList.Add(new DailyQuest(data));
                    }

                    return dailyQuestList;
                }
            }
        }
    }
}
