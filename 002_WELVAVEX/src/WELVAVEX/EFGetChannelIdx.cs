/*
 * Req has no fields of its own; Ack returns idx as a string, not a number.
 */
namespace WELVAVEX
{
    public class EFGetChannelIdx
    {
        public class Req : ReqBase
        {
        }
        public class Ack : AckBase
        {
            public string idx;
        }
    }
}
