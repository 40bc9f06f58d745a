/*
 * Req sends an idx and a value; Ack returns an int value.
 */
namespace WELVAVEX
{
    public class EFQuestUpdate
    {
        public class Req : ReqBase
        {
            public int idx;
            public int value;
        }
        public class Ack : AckBase
        {
            public int value;
        }
    }
}
