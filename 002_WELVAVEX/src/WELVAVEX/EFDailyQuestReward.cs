/*
 * Req sends a list of idx values; Ack returns an idxList, a GameReward and a nested VIP holding an
 * int points and an int grade.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFDailyQuestReward
    {
        public class Req : ReqBase
        {
            public List<int> idxList = new List<int>();
        }
        public class Ack : AckBase
        {
            public List<int> idxList = new List<int>();
            public GameReward reward = new GameReward();
            public VIP vip = new VIP();

            public class VIP
            {
                public int points;
                public int grade;
            }
        }
    }
}
