/*
 * Ack has the same board, reward list and clear-reward fields as EFBingoInfo.Ack but no energy
 * field; Req has no fields of its own.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFBingoReset
    {
        public class Req : ReqBase
        {
        }
        public class Ack : AckBase
        {
            public List<List<EFBingoInfo.Item>> boardList = new List<List<EFBingoInfo.Item>>();
            public List<EFBingoInfo.Item> rewardList = new List<EFBingoInfo.Item>();
            public long clearReward;
            public int clearRewardType;
            public int clearRewardCount;
        }
    }
}
