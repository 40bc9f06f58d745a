/*
 * Req sends rankType, subKey and a long key; Ack returns rankType, subKey, total, ranking and a
 * long value.
 */
namespace WELVAVEX
{
    public class EFGameRankData
    {
        public class Req : ReqBase
        {
            public int rankType;
            public int subKey;
            public long key;
        }
        public class Ack : AckBase
        {
            public int rankType;
            public int subKey;
            public int total;
            public int ranking;
            public long value;
        }
    }
}
