/*
 * Req names a long uid; Ack adds no fields.
 */
namespace WELVAVEX
{
    public class EFFriendAdd
    {
        public class Req : ReqBase
        {
            public long uid;
        }
        public class Ack : AckBase
        {
        }
    }
}
