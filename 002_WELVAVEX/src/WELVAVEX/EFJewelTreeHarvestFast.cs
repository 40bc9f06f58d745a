/*
 * Ack has the same fields as EFJewelTreeHarvest.Ack and adds an int mileage and an Asset next to
 * the GameReward; Req names one idx.
 */
using System;

namespace WELVAVEX
{
    public class EFJewelTreeHarvestFast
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
            public int mileage;
            public Asset asset = new Asset();
            public GameReward rewards = new GameReward();
        }
    }
}
