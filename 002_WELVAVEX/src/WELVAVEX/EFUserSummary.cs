/*
 * Req names a uid and Ack returns a UserSummary; the outer nick field belongs to an EFUserSummary
 * instance, not to Req or Ack.
 */
namespace WELVAVEX
{
    public class EFUserSummary
    {
        public string nick;

        public class Req : ReqBase
        {
            public long uid;
        }
        public class Ack : AckBase
        {
            public UserSummary summary = new UserSummary();
        }
    }
}
