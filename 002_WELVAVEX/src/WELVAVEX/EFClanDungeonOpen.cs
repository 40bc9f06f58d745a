/*
 * Req names one stageIdx through ReqClan; Ack returns a long points value.
 */
namespace WELVAVEX
{
    public class EFClanDungeonOpen
    {
        public class Req : ReqClan
        {
            public long stageIdx;
        }
        public class Ack : AckBase
        {
            public long points;
        }
    }
}
