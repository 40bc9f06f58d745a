/*
 * Req names an idx; Ack returns idx, type, level, count, enable, a DateTime date and an Asset.
 */
using System;

namespace WELVAVEX
{
    public class EFJewelTreeBuy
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
            public int enable;
            public DateTime date;
            public Asset asset = new Asset();
        }
    }
}
