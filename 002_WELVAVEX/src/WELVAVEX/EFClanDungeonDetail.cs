/*
 * Req names one stageIdx through ReqClan; Ack returns that stage's state, health, openDate, last
 * and joinNum, plus a string-keyed dictionary of long scores.
 */
using System;
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFClanDungeonDetail
    {
        public class Req : ReqClan
        {
            public long stageIdx;
        }
        public class Ack : AckBase
        {
            public long     stageIdx;
            public int      state;            
            public long     health;
            public DateTime openDate;
            public long     last;
            public int      joinNum;
            public Dictionary<string, long> scores = new Dictionary<string, long>();
        }
    }
}
