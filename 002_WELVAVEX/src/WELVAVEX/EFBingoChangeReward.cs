/*
 * Req has no fields of its own; Ack returns a reward list of EFBingoInfo.Item, the clear reward's
 * value, type and count, and an Asset.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFBingoChangeReward
    {
        public class Req : ReqBase
        {
        }
        public class Ack : AckBase
        {
            public List<EFBingoInfo.Item> rewardList = new List<EFBingoInfo.Item>();
            public long clearReward;
            public int clearRewardType;
            public int clearRewardCount;
            public Asset asset = new Asset();
        }
    }
}
