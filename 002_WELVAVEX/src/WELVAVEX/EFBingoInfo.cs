/*
 * Defines the bingo board result and the Item and BingoEnergy shapes that the other EFBingo
 * messages reuse. Ack carries the board, a reward list, the clear reward's value, type and count,
 * and the energy.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
    public class EFBingoInfo
    {
        public class Req : ReqBase
        {
        }
        public class Ack : AckBase
        {
            /// <summary>
            /// Each inner list is a list of Item; EFBingoReset.Ack uses the same nested shape.
            /// </summary>
            public List<List<Item>> boardList = new List<List<Item>>();
            public List<Item> rewardList = new List<Item>();
            public long clearReward;
            public int clearRewardType;
            public int clearRewardCount;
            public BingoEnergy energy = new BingoEnergy();
        }
        public class Item
        {
            // Reward types are currency codes.
            public const int REWARD_TYPE_MATERIAL = (int)CURRENCY_TYPE.ITEM;
            public const int REWARD_TYPE_SOULSTONE = (int)Const.Currency.SOULSTONE;

            public int type;
            public long value;
            public int count;
            public int enable;
        }
        public class BingoEnergy
        {
            public int energy;
            public int remain;
        }
    }
}
