/*
 * Req sends an entrustUid and a grade through ReqClan; Ack adds no fields.
 */
namespace WELVAVEX
{
    public class EFClanOut
    {
        public class Req : ReqClan
        {
            public long entrustUid;
            public int grade;
        }
        public class Ack : AckBase
        {

        }
    }
}
