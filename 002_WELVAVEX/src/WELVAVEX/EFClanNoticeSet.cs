/*
 * Req sends a notice string through ReqClan; Ack adds no fields.
 */
namespace WELVAVEX
{
    public class EFClanNoticeSet
    {
        public class Req : ReqClan
        {
            public string notice;
        }
        public class Ack : AckBase
        {
            
        }
    }
}
