/*
 * Ack has the same fields as EFJewelTreeBuy.Ack except enable, and a GameReward takes the place of
 * the Asset.
 */
using System;

namespace WELVAVEX
{
    public class EFJewelTreeHarvest
    {
        public class Req : ReqBase
        {
            public int idx;
        }
        public class Ack : AckBase
        {
            public int idx;
            public int type;
            public int level;
            public int count;
            public DateTime date;
            public GameReward rewards = new GameReward();
        }
    }
}
