/*
 * Req searches by a nick string; Ack returns an int bFlag and one FriendBase.
 */
namespace WELVAVEX
{
    public class EFFriendFind
    {
        public class Req : ReqBase
        {
            public string nick;
        }
        public class Ack : AckBase
        {
            public int bFlag;
            public FriendBase friend = new FriendBase();
        }
    }
}
