/*
 * Req sends an int guide; Ack returns an Account.Guide, which stays null unless assigned.
 */
namespace WELVAVEX
{
    public class EFGuideSetStep
    {
        public class Req : ReqBase
        {
            public int guide;
        }
        public class Ack : AckBase
        {
            public Account.Guide guide;
        }
    }
}
